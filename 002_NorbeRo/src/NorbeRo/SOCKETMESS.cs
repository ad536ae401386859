namespace NorbeRo
{
    /// <summary>
    /// A message waiting in CUDPorTCPsocket's send queue: its bytes and where they go.
    /// </summary>
    public class SOCKETMESS_TO_SEND
    {
        public byte[] m_messUserData;
        public IPENDPOINT m_destEndPoint;
    }

    /// <summary>
    /// A whole message taken off a socket: a UDP datagram or a reassembled TCP message, with
    /// the endpoint it came from.
    /// </summary>
    public class RECEIVED_SOCKETMESS
    {
        public byte[] m_messUserData;
        public IPENDPOINT m_EndPointOfSenderAccordingToRecvFrom;

        public RECEIVED_SOCKETMESS() { }
    }
}
