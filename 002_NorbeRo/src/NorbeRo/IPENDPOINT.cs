using System.Net;

namespace NorbeRo
{
    /// <summary>
    /// An IPv4 address kept in its dotted form, e.g. "127.0.0.1".
    /// </summary>
    public class IPADDRESS
    {
        private string m_dottedIp;

        public IPADDRESS(string dottedIp)
        {
            m_dottedIp = dottedIp;
        }

        public string GetAsString()
        {
            return m_dottedIp;
        }
    }

    /// <summary>
    /// An address and port. It is a class, so "no endpoint" is null; the parameterless
    /// constructor gives an empty one (no address, port -99).
    /// </summary>
    public class IPENDPOINT
    {
        public IPADDRESS m_IPaddress = null;
        public int m_port = Globals.iNOTSET;

        public IPENDPOINT() { }

        public IPENDPOINT(IPENDPOINT src)
        {
            // IPADDRESS cannot be changed, so the copy may share it
            m_IPaddress = src.m_IPaddress;
            m_port = src.m_port;
        }

        public IPENDPOINT(IPADDRESS ip, int port)
        {
            m_IPaddress = ip;
            m_port = port;
        }

        /// <summary>
        /// From the endpoint ReceiveFrom or a socket gives, which is an IPEndPoint.
        /// </summary>
        public IPENDPOINT(EndPoint ep)
        {
            IPEndPoint ipEP = (IPEndPoint)ep;
            m_IPaddress = new IPADDRESS(ipEP.Address.ToString());
            m_port = ipEP.Port;
        }

        /// <summary>
        /// "address:port", e.g. "127.0.0.1:5000".
        /// </summary>
        public string GetAsString()
        {
            return m_IPaddress.GetAsString() + ":" + m_port;
        }

        public IPEndPoint GetAsIPEndPoint()
        {
            return new IPEndPoint(IPAddress.Parse(m_IPaddress.GetAsString()), m_port);
        }
    }
}
