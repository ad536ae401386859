/*
 * Wraps one blocking IPv4 socket (UDP, TCP client or TCP server) and a background worker thread
 * that moves data between the socket and two locked queues. Callers construct it, then call
 * InitUDPsocket_andStartSocketThread to create, bind or connect the socket and start the worker.
 * After that they add outgoing messages with AddMessageToSocketSendQueue and take incoming ones
 * with CollectAllReceivedMessages. On each pass the worker reads all pending input, reassembling
 * TCP messages from fragments with 24-byte headers, sends everything queued, then sleeps 10 ms.
 * STUN queries on the same socket find its public endpoint, and Destroy stops the worker, closes
 * the socket and clears both queues.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

using System.Net.Sockets;

using LumiSoft.Net.STUN.Client;



namespace NorbeRo
{
    /// <summary>
    /// The worker thread and caller threads both use this object; in the code shown, the only locks
    /// are on m_ReceivedQueue and m_SendQueue.
    /// </summary>
    public class CUDPorTCPsocket
    {
        /// <summary>
        /// Values for m_socketProtocol; CreateConnectedSocket fails for any other value.
        /// </summary>
        public const int SOCKETPROTOCOL_UDP = 0;
        public const int SOCKETPROTOCOL_TCP = 1;
        /// <summary>
        /// Values for m_tcpClientServerType; it only changes behaviour when the protocol is TCP.
        /// </summary>
        public const int TCP_CLIENTSERVER_TYPE_server = 0;
        public const int TCP_CLIENTSERVER_TYPE_client = 1;

        /// <summary>
        /// 65535 minus the 8-byte UDP header and the 20-byte IPv4 header; SendUDPmessageToDest
        /// refuses messages of this length or more.
        /// </summary>
        public const int MAX_UDP_FRAGMENT_LENGTH = 65507;
        /// <summary>
        /// Sizes m_TCPreceiverBuff; SendTCPmessageToDest refuses messages of this length or more,
        /// so any message this class sends fits in the receiver's buffer.
        /// </summary>
        public const int MAX_TCP_MESSAGE_SIZE = 10485760; // 10MB


        // each TCP fragment of up to 'TCPMESSAGE_FRAGMENT_SIZE' data bytes is preceded by this header:
        //
        //      s32 iStartTCPmessageIdentifier;  = TCPMESSAGE_START_MESS_IDENTIFIER
        //      s32 messageID;           - a number given to this one message (used so that fragments can be reassembled)
        //      s32 fragmentID;          - starting at 0
        //      s32 numFragmentsTotal;
        //      s32 fragmentByteCount;
        //      s32 totalBytesToSend;
        //
        //      then data
        // 
        public const int TCPMESSAGE_FRAGMENT_SIZE = 4024;
        /// <summary>
        /// ReceiveAllTCPmessages skips any header whose first int differs from this value.
        /// </summary>
        public const int TCPMESSAGE_START_MESS_IDENTIFIER = 12356;

        /// <summary>
        /// Replaced by the accepted connection once a TCP server accepts a client, and set to null
        /// by ShutDownSocket.
        /// </summary>
        public Socket m_socket = null;

        protected Thread m_socketWorkerThread = null;
        /// <summary>
        /// Set by TerminateSocketThread; the worker loop, the receive loops and the send loop check
        /// it between steps. It is volatile so the worker sees the change.
        /// </summary>
        public volatile bool m_bEndSocketThreadNow = false;
		/// <summary>
		/// True from StartSocketWorkerThread until the worker exits or ShutDownSocket runs;
		/// TerminateSocketThread polls it.
		/// </summary>
		public volatile bool m_bThreadRunning = false;
        public int          m_socketProtocol = -99;
        public int          m_tcpClientServerType = -99;
        /// <summary>
        /// Port bound for UDP and for a TCP server; a TCP client does not bind it, but it still
        /// appears in log lines.
        /// </summary>
        public int          m_port = -99;

		public IPENDPOINT m_LocalEndPoint = null;
		public IPENDPOINT m_PublicEndPoint = null;

        /// <summary>
        /// Net type reported by the last successful STUN query; it stays UdpBlocked until one
        /// succeeds.
        /// </summary>
        public STUN_NetType m_publicEPnetType = STUN_NetType.UdpBlocked;

		/// <summary>
		/// Server that a TCP client connects to; if it is null for a TCP client, Connect throws and
		/// CreateConnectedSocket returns false.
		/// </summary>
		public IPENDPOINT m_TCPclientDestServerEndPoint = null;  
		public IPENDPOINT m_symmetricTestSocket_DestEP = null;

		public bool m_socketIsCreated = false;
		public bool m_socketIsFullCone = false;
        /// <summary>
        /// Set by ShutDownSocket on every call, including a normal shutdown from
        /// TerminateSocketThread.
        /// </summary>
        public bool m_bSocketFailure = false;
        /// <summary>
        /// Set only after the socket has been created and the worker started.
        /// </summary>
        public bool m_bSocketInitialised = false;

		/// <summary>
		/// Makes FlushInitialIncomingMessages discard pending input once per object.
		/// </summary>
		protected bool m_bInitialIncomingMessagesBeenFlushed = false;

		protected CLoggingBase m_pLogger;

		// incoming messages
        private CPtrList<RECEIVED_SOCKETMESS> m_ReceivedQueue = new CPtrList<RECEIVED_SOCKETMESS>();


		/// <summary>
		/// Makes Destroy run its steps once, whether it is called by a caller or by the finalizer.
		/// </summary>
		private bool m_bDestroyAlreadyCalled = false;

		// for TCP
        private byte[] m_TCPreceiverBuff = new byte[MAX_TCP_MESSAGE_SIZE];

        /// <summary>
        /// -99 means no TCP message is being assembled. Fragment 0 fills these fields; completion
        /// or an out-of-sequence fragment resets the ID to -99.
        /// </summary>
        private int m_currentlyReceiving_messageID = -99;
        private int m_currentlyReceiving_bytesReceivedSoFar = -99;
        private int m_currentlyReceiving_totalBytesExpected = -99;
        private int m_currentlyReceiving_NumFragmentsExpected = -99;
        private int m_currentlyReceiving_latestFragmentNumber = -99;
        private IPENDPOINT m_currentlyReceiving_senderEndPoint = null;
      


   		// outgoing Messages to send
		private CPtrList<SOCKETMESS_TO_SEND> m_SendQueue = new CPtrList<SOCKETMESS_TO_SEND>();


		// for TCP
		private byte[]	m_TCPsendBuffer = new byte[TCPMESSAGE_FRAGMENT_SIZE + 24]; 
		/// <summary>
		/// Last TCP message ID handed out; GetNextUniqueSendTCPmessageID advances it.
		/// </summary>
		private int		m_lastIDval = 0;


        /// <summary>
        /// Windows multimedia timer call; the worker uses it on winforms to set the timer
        /// resolution to 5 ms, so its 10 ms sleeps are timed more finely.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
        public static extern uint timeBeginPeriod(uint uMilliseconds);

  
        private void WriteLog(string str, params object[] args)
        {
            WriteLog(TextColour.black, str, args);
        }
        /// <summary>
        /// Formats only when arguments are passed, so text containing braces but no args is logged
        /// as it stands instead of going through string.Format.
        /// </summary>
        private void WriteLog(TextColour colourCode, string str, params object[] args)
        {
            if (m_pLogger != null)
                m_pLogger.WriteLog(colourCode, (args != null && args.Length > 0) ? string.Format(str, args) : str);
        } 




        /// <summary>
        /// Only stores settings; no socket exists until InitUDPsocket_andStartSocketThread runs.
        /// </summary>
        public CUDPorTCPsocket(int protocol, int tcpClientServerType, IPENDPOINT TCPclientDestServerEndPoint, int listenPort, CLoggingBase logger)
        {
		    m_socketProtocol    = protocol;
		    m_tcpClientServerType  = tcpClientServerType;

		    if (TCPclientDestServerEndPoint != null)
			    m_TCPclientDestServerEndPoint = new IPENDPOINT( TCPclientDestServerEndPoint);
    		
		    m_port			    = listenPort;

		    m_pLogger			= logger;
        }
		/// <summary>
		/// Runs on the finalizer thread and can block there for up to about 5 seconds inside
		/// TerminateSocketThread.
		/// </summary>
		~CUDPorTCPsocket()
		{
			Destroy();
		}

		/// <summary>
		/// Used for both protocols, because CreateConnectedSocket chooses by m_socketProtocol. On
		/// failure the worker is not started and m_bSocketInitialised stays false.
		/// </summary>
		public bool InitUDPsocket_andStartSocketThread()
		{
			// set the socket up
			if (CreateConnectedSocket())
			    WriteLog(TextColour.black, "socket bound - ok");
            else
            {
			    WriteLog(TextColour.red, "failed to bind socket");
			        return false;
            }
            StartSocketWorkerThread();

            m_bSocketInitialised = true;

		    return true;
		}

		/// <summary>
		/// Needs a created socket. GetNextStunServerName also fills the server list that
		/// GetPublicEPfromStunServers walks, so it must run first. A null socket yields an empty
		/// endpoint and false; a failed lookup yields null and false.
		/// </summary>
		public bool UseSTUNserver_toGetOurPublicEP( out IPENDPOINT ourPublicEP)
        {
			STUN_NetType    routerType = STUN_NetType.UdpBlocked;

			string			stunServerString = GetNextStunServerName();

            if (m_socket == null)
            {
				ourPublicEP = new IPENDPOINT();
				return false;
            }

            IPENDPOINT pubEP = GetPublicEPfromStunServers(m_socket, ref routerType, stunServerString);


			if ( pubEP != null)
            {
				// On success the endpoint is stored for GetEndpointsText, and the net type is kept
				// in m_publicEPnetType.
				m_PublicEndPoint = new IPENDPOINT( pubEP);
				WriteLog(TextColour.black, "successfully discovered our public EP from STUN server. " + m_PublicEndPoint.GetAsString() );

				m_publicEPnetType = routerType;

				ourPublicEP = new IPENDPOINT(pubEP.m_IPaddress, pubEP.m_port);
				return true;
            }
            else
            {
				WriteLog(TextColour.red,  "failed to discover our public EP from STUN server." );
				ourPublicEP = null;
				return false;
            }
        }
		/// <summary>
		/// Starts the worker only while m_socketWorkerThread is null. m_bThreadRunning is set
		/// before Start, so a TerminateSocketThread that runs before the thread body still waits
		/// for it.
		/// </summary>
		public void StartSocketWorkerThread()
        {
			if (m_socketWorkerThread == null)
            {
				m_bEndSocketThreadNow = false;

				m_bThreadRunning = true;
				m_socketWorkerThread = new Thread( new ThreadStart( DoSocketSendAndReceiving) );
				m_socketWorkerThread.Start();
            }
        }
		/// <summary>
		/// Stops the worker before clearing the queues, so the worker does not add to or send from
		/// them while they are emptied, unless it outlives the 5-second wait.
		/// </summary>
		public void Destroy()
        {
			if ( !m_bDestroyAlreadyCalled)
			{
				m_bDestroyAlreadyCalled = true;

				TerminateSocketThread();

				DeleteReceivedMessageList();

				EmptySendQueue();
			}
        }

		/// <summary>
		/// Polls every 50 ms for up to 5000 ms, which is at most 100 checks; the do-while sleeps at
		/// least once even if the thread has already ended. The socket is closed either way, which
		/// makes a blocked Receive in the worker fail.
		/// </summary>
		public void TerminateSocketThread()
        {
			WriteLog(TextColour.blue, "terminating socket thread (port {0})", m_port);

			m_bEndSocketThreadNow = true;

			// give thread a reasonable time to die
			int count = 0;
			do 
			{
				Thread.Sleep( 50);

				count += 50;

			} while ( (count < 5000) && m_bThreadRunning);

			if ( m_bThreadRunning)
				WriteLog(TextColour.red, "socket thread did not die");
			else
				WriteLog(TextColour.blue, "socket thread terminated");

			ShutDownSocket();
			}
        protected static bool IsIP4address(IPAddress ip)
        {
			if (ip.ToString().Split('.').Length == 4) return true; return false;
        }

		protected IPAddress GetLocalIPfromIParray(IPAddress[] localIPs)
        {
			if (localIPs.Length < 1) return null;

			for (int i = 0; i < localIPs.Length; i++)
            {
				IPAddress ip = localIPs[i];

				string ipStr = ip.ToString();

				if (ipStr.Length >= 7)
				{  
					if ( String.Equals( "192.168", ipStr.Substring(0, 7) ) )
						return ip;

					if ( String.Equals( "10.0", ipStr.Substring(0, 4) ) )
						return ip;

					if ( String.Equals( "10.1", ipStr.Substring(0, 4) ) )
						return ip;
				}
			}
			//
			// 192 IP Not Found just do what you must!!
			// 
			for (int i = 0; i < localIPs.Length; i++)
            {
				IPAddress ip = localIPs[i];

				if (IsIP4address( ip)) return ip;
			}
			return null;
        }

		/// <summary>
		/// A single address is returned as it is; otherwise the first "192.168" address, or else
		/// the first entry. The list must not be empty, since AddressList[0] would then throw
		/// IndexOutOfRangeException.
		/// </summary>
		protected IPAddress GetLocal192ipAddress(ref IPHostEntry ipHostInfo)
        {
			if (ipHostInfo.AddressList.Length == 1)
				return ipHostInfo.AddressList[0];

			for (int i=0; i<ipHostInfo.AddressList.Length; i++)
			{
				IPAddress ip = ipHostInfo.AddressList[i];
				string ipStr = ip.ToString();
                if (ipStr.Length >= 7 && String.Equals("192.168", ipStr.Substring(0, 7)) )
				    return ip;
			}

			return ipHostInfo.AddressList[0];
        }

		/// <summary>
		/// Returns false when the host name lookup throws a SocketException or when
		/// GetLocalIPfromIParray finds no usable address. On success m_LocalEndPoint holds the
		/// chosen IP with m_port, which the bind in CreateConnectedSocket uses.
		/// </summary>
		private bool GetAndStoreLocalEndpoint()
        {
			string hostName = "hostname";
            try
            {
				hostName = Dns.GetHostName();
            }        
            catch (SocketException e)
            {
				WriteLog(TextColour.red, "error: " + e.Source);
				WriteLog(TextColour.red, "error: " + e.Message);
				return false;
			}

			IPAddress[] adressArr = Dns.GetHostAddresses(hostName);

			IPAddress localIP = GetLocalIPfromIParray( adressArr);

            if (localIP == null)
            {
				WriteLog(TextColour.red, "no local IP");
				return false;
            }

			IPADDRESS ipAddr = new IPADDRESS(localIP.ToString() );

			WriteLog(TextColour.blue, "local socket IP: " + localIP.ToString() + string.Format(", port: {0}", m_port));

            new IPEndPoint(localIP, m_port);

			m_LocalEndPoint = new IPENDPOINT(ipAddr, m_port);

			return true;
        }

        /// <summary>
        /// Steps run in order: store the local endpoint, create the socket type, set options, then
        /// bind (UDP and TCP server), listen (TCP server) or connect (TCP client). Each failure
        /// after creation closes the socket through ShutDownSocket and returns false.
        /// </summary>
        protected bool CreateConnectedSocket()
        {
            // make local endpoint
            if (!GetAndStoreLocalEndpoint())
                return false;



            // Create a socket with the required protocol type
            if (m_socketProtocol == CUDPorTCPsocket.SOCKETPROTOCOL_UDP)
            {
                WriteLog(TextColour.blue, "Creating UDP socket");
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            }
            else if (m_socketProtocol == CUDPorTCPsocket.SOCKETPROTOCOL_TCP)
            {
                WriteLog(TextColour.blue, "Creating TCP socket");
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
            else
            {
                WriteLog(TextColour.red, "No protocol (UDP / TCP) has been specified");
                return false;
            }


            // set various socket options ?

            m_socket.ExclusiveAddressUse = false;


            if (m_socketProtocol == CUDPorTCPsocket.SOCKETPROTOCOL_TCP)
            {
                // KeepAlive probes idle connections; DontLinger lets Close return without waiting
                // for unsent data.
                m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
            }

            // Blocking mode: the receive loops avoid stalling by checking Available first, but
            // ReceiveTCPbytes still waits for the rest of a fragment.
            m_socket.Blocking = true;


            // UDP sockets and TCP servers bind to the local endpoint; a TCP server then listens. A
            // TCP client instead connects to m_TCPclientDestServerEndPoint, which must then be non-null.
            if (m_socketProtocol == CUDPorTCPsocket.SOCKETPROTOCOL_UDP || m_tcpClientServerType == CUDPorTCPsocket.TCP_CLIENTSERVER_TYPE_server)
            {
                // bind the created socket to the given send port

                // Bind the socket

                try
                {
                    WriteLog(TextColour.blue, "binding");

                    m_socket.Bind((EndPoint)m_LocalEndPoint.GetAsIPEndPoint());

                    WriteLog(TextColour.blue, "socket bound to port {0}", m_port);

                    m_socketIsCreated = true;

                    // UDP is finished once bound; a TCP server falls through to Listen.
                    if (m_socketProtocol == CUDPorTCPsocket.SOCKETPROTOCOL_UDP)
                        return true;
                }
                catch
                {
                    // A bind failure, for example when the port is already taken, logs the port
                    // and IP and closes the socket.
                    string mess = string.Format("cannot bind to port {0}, m_port", m_port) + " IP: " + m_LocalEndPoint.m_IPaddress.GetAsString();

                    WriteLog(TextColour.red, mess);
                    ShutDownSocket();
                    return false;
                }
            }
            {
                // Reached only by a bound TCP server or by a TCP client, because UDP has already
                // returned.
                if (m_socketProtocol == CUDPorTCPsocket.SOCKETPROTOCOL_TCP)
                {
                    if (m_tcpClientServerType == CUDPorTCPsocket.TCP_CLIENTSERVER_TYPE_server)
                    {
                        try
                        {
                            // Backlog of 1: ReceiveAllTCPmessages accepts one client and then
                            // closes this listener.
                            m_socket.Listen(1);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(TextColour.red, "Failed to listen on socket. " + ex.ToString());
                            ShutDownSocket();
                            return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Blocks until the connection succeeds or fails; a refused or
                            // unreachable server is logged and makes the method return false.
                            m_socket.Connect((EndPoint)m_TCPclientDestServerEndPoint.GetAsIPEndPoint());
                        }
                        catch (Exception ex)
                        {
                            WriteLog(TextColour.red, "Failed to connect to server. " + ex.ToString());
                            ShutDownSocket();
                            return false;
                        }
                    }
                }
                return true;
            }
        }


        /// <summary>
        /// Worker thread body: each pass receives all pending input for the protocol, sends every
        /// queued message, then sleeps 10 ms until m_bEndSocketThreadNow is set.
        /// </summary>
        public void DoSocketSendAndReceiving()
        {
            if (Globals.m_platformType == Globals.PLATFORM_TYPE.winforms)
                timeBeginPeriod(5);

            try
            {
                // we now have a valid socket, so continue to receive all messages sent to it until asked to stop
                while (!m_bEndSocketThreadNow)
                {
                    // An exception in one pass, such as ReceiveTCPbytes finding the peer closed,
                    // is logged and the loop continues after the sleep.
                    try 
                    {
                        bool bStillMoreToSend = false;

                        do
                        {
                            if (m_socketProtocol == SOCKETPROTOCOL_TCP)
                                ReceiveAllTCPmessages();
                            else
                                if (m_socketProtocol == SOCKETPROTOCOL_UDP)
                                ReceiveAllUDPmessages();


                            // Sending comes after receiving in every pass, so queued output waits
                            // at most one receive phase plus the 10 ms sleep.
                            SendQueuedMessagesToDestination();


                        } while (bStillMoreToSend && !m_bEndSocketThreadNow);

                    }
                    catch
                    {
                        WriteLog(TextColour.blue, "socket send/receive exception");
                    }

                    Thread.Sleep(10);

                }   // while not end thread

            }
            catch
            {
                WriteLog(TextColour.blue, "ServerSocket receive-messages udp exception");
            }

            // Cleared on every exit path, including the outer catch, so TerminateSocketThread
            // stops waiting.
            m_bThreadRunning = false;
        }



        /// <summary>
        /// Shutdown is called only on a connected socket; Close is always called on a non-null
        /// socket. Both flags are set even on a normal stop, so m_bSocketFailure is also true after
        /// TerminateSocketThread.
        /// </summary>
        protected void ShutDownSocket()
        {
            try
            {
                WriteLog(TextColour.blue, "closing socket");

                if (m_socket != null)
                {
                    if (m_socket.Connected)
                        m_socket.Shutdown(SocketShutdown.Both);

                    m_socket.Close();
                    m_socket = null;
                }


                m_bThreadRunning = false;
                m_bSocketFailure = true;
            }

            catch (Exception ex)
            {
                WriteLog(TextColour.blue, "exception shutting down socket.  " + ex.ToString());
            }
        }


        /// <summary>
        /// Produces "local-EP: &lt;ep&gt;  public: &lt;ep&gt;, &lt;net type&gt;", with "unknown" in
        /// place of any endpoint not yet known.
        /// </summary>
        public string GetEndpointsText()
        {
		string returnStr = "local-EP: ";
		if (m_LocalEndPoint == null)
			returnStr += "unknown";
		else
			returnStr += m_LocalEndPoint.GetAsString();

		returnStr += "  public: ";
		if (m_PublicEndPoint == null)
			returnStr += "unknown";
		else
        {
			returnStr += m_PublicEndPoint.GetAsString();
			returnStr += ", " + m_publicEPnetType.ToString();
        }
		 return returnStr;
        }

        /// <summary>
        /// Reads one datagram per ReceiveFrom call, queuing each datagram with its sender, until
        /// Available reports nothing left or a stop is requested.
        /// </summary>
        protected void ReceiveAllUDPmessages()
        {
            FlushInitialIncomingMessages();

            int bytesAvailable = m_socket.Available;
            if (bytesAvailable > 0)
            {
                while (!m_bEndSocketThreadNow && bytesAvailable > 0)
                { 
                    // unless you put 0 in here, the Received Endpoint is changed to the send-to address

                    try
                    {
                        EndPoint ep = new IPEndPoint(IPAddress.Any, 0);

                        // push on an empty buffer
                        byte[] dataBuff = new byte[bytesAvailable];

                        int bytesReceived = m_socket.ReceiveFrom(dataBuff, 0, bytesAvailable, SocketFlags.None, ref ep);
                        // The buffer is sized from Available and then trimmed to the byte count
                        // ReceiveFrom reports, so the queued data holds only this datagram.
                        Array.Resize(ref dataBuff, bytesReceived);

                        RECEIVED_SOCKETMESS newMess = new RECEIVED_SOCKETMESS();

                        newMess.m_messUserData = dataBuff;

                        IPENDPOINT endPoint = new IPENDPOINT(ep);

                        newMess.m_EndPointOfSenderAccordingToRecvFrom = new IPENDPOINT(endPoint);

                        AddMessageToReceivedQueue(newMess);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(TextColour.red, "client receive exception (2): " + ex.ToString());
                    }
                    // Re-read after each datagram so the loop drains everything queued; a failed
                    // receive is logged and does not end the loop.
                    bytesAvailable = m_socket.Available;
                }
            }
        }

        /// <summary>
        /// A TCP server first accepts its client without blocking, then every complete fragment
        /// available is read and appended to the message being assembled. A finished message is
        /// queued with the sender taken from fragment 0.
        /// </summary>
        protected void ReceiveAllTCPmessages()
        {
            FlushInitialIncomingMessages();

            // A server takes its one client's connection (Listen(1)) and from then on talks on it.
            if (m_tcpClientServerType == TCP_CLIENTSERVER_TYPE_server && !m_socket.Connected)
            {
                // A zero-timeout Poll on a listener is true only when a connection is waiting, so
                // this returns at once when no client has arrived.
                if (!m_socket.Poll(0, SelectMode.SelectRead))
                    return;
                Socket listener = m_socket;
                // The accepted socket replaces m_socket and the listener is closed, so no second
                // client can connect.
                m_socket = listener.Accept();
                listener.Close();
                WriteLog(TextColour.blue, "TCP client connected: " + m_socket.RemoteEndPoint.ToString());
            }

            // Each fragment is read whole: its 24-byte header (see TCPMESSAGE_FRAGMENT_SIZE), then
            // its data, appended to the message in m_TCPreceiverBuff.
            byte[] header = new byte[24];
            // Waits for a full 24-byte header before reading, so the loop never blocks on a
            // header; reading the fragment's data may still block.
            while (!m_bEndSocketThreadNow && m_socket.Available >= 24)
            {
                ReceiveTCPbytes(header, 0, 24);
                // A bad identifier consumes only the 24 header bytes, and reading resumes with the
                // next 24 bytes as a header.
                if (BitConverter.ToInt32(header, 0) != TCPMESSAGE_START_MESS_IDENTIFIER)
                {
                    WriteLog(TextColour.red, "TCP fragment header without the start identifier");
                    continue;
                }
                int messageID = BitConverter.ToInt32(header, 4);
                int fragmentID = BitConverter.ToInt32(header, 8);
                int fragmentByteCount = BitConverter.ToInt32(header, 16);

                // Fragment 0 starts a new message and discards any partial one.
                if (fragmentID == 0)
                {
                    m_currentlyReceiving_messageID = messageID;
                    m_currentlyReceiving_bytesReceivedSoFar = 0;
                    m_currentlyReceiving_NumFragmentsExpected = BitConverter.ToInt32(header, 12);
                    m_currentlyReceiving_totalBytesExpected = BitConverter.ToInt32(header, 20);
                    m_currentlyReceiving_senderEndPoint = new IPENDPOINT(m_socket.RemoteEndPoint);
                }
                else if (messageID != m_currentlyReceiving_messageID || fragmentID != m_currentlyReceiving_latestFragmentNumber + 1)
                {
                    WriteLog(TextColour.red, "TCP fragment {0} of message {1} out of sequence: dropped", fragmentID, messageID);
                    m_currentlyReceiving_messageID = -99;
                    m_currentlyReceiving_bytesReceivedSoFar = 0;
                }

                // Data is read even for a dropped fragment, keeping the stream aligned on the next
                // header; after a drop it lands at offset 0, where nothing is kept.
                ReceiveTCPbytes(m_TCPreceiverBuff, m_currentlyReceiving_bytesReceivedSoFar, fragmentByteCount);
                if (m_currentlyReceiving_messageID != messageID)
                    continue;
                m_currentlyReceiving_bytesReceivedSoFar += fragmentByteCount;
                m_currentlyReceiving_latestFragmentNumber = fragmentID;

                // Worked example: a 10000-byte message arrives as fragments 0, 1 and 2 (4024, 4024
                // and 1952 bytes). After fragment 2 the byte count is 10000 and 2 equals 3 - 1, so
                // the message is queued.
                if (fragmentID == m_currentlyReceiving_NumFragmentsExpected - 1)
                {
                    RECEIVED_SOCKETMESS newMess = new RECEIVED_SOCKETMESS();
                    // Copied out because m_TCPreceiverBuff is reused for the next message.
                    newMess.m_messUserData = new byte[m_currentlyReceiving_bytesReceivedSoFar];
                    Buffer.BlockCopy(m_TCPreceiverBuff, 0, newMess.m_messUserData, 0, m_currentlyReceiving_bytesReceivedSoFar);
                    newMess.m_EndPointOfSenderAccordingToRecvFrom = m_currentlyReceiving_senderEndPoint;
                    AddMessageToReceivedQueue(newMess);
                    m_currentlyReceiving_messageID = -99;
                }
            }
        }

        /// <summary>
        /// Blocks until count bytes have come; the sender writes each fragment whole.
        /// </summary>
        private void ReceiveTCPbytes(byte[] buff, int offset, int count)
        {
            // A count of 0 returns without reading anything.
            int got = 0;
            while (got < count)
            {
                int n = m_socket.Receive(buff, offset + got, count - got, SocketFlags.None);
                // Receive returns 0 when the peer has closed the connection; the exception reaches
                // the worker loop's catch.
                if (n == 0)
                    throw new SocketException((int)SocketError.ConnectionReset);
                got += n;
            }
        }

        /// <summary>
        /// On the first receive pass, reads and discards everything already waiting on the socket,
        /// and logs how many reads it took.
        /// </summary>
        protected void FlushInitialIncomingMessages()
        {
            // clear out the input-buffer
            if (!m_bInitialIncomingMessagesBeenFlushed)
            {
                // Set before reading, so the flush is not repeated even if it throws.
                m_bInitialIncomingMessagesBeenFlushed = true;

                try
                {
                    int fragmentsRead = 0;
                    int bytesAvailable = m_socket.Available;
                    if (bytesAvailable > 0)
                    {
                        while (!m_bEndSocketThreadNow && bytesAvailable > 0)
                        {
                            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                            byte[] dataBuff = new byte[bytesAvailable];

                            m_socket.ReceiveFrom(dataBuff, 0, bytesAvailable, SocketFlags.None, ref ep);

                            ++fragmentsRead;

                            bytesAvailable = m_socket.Available;
                        }
                    }

                    WriteLog(TextColour.blue, string.Format("flushed {0} received packets from opened socket", fragmentsRead));
                }
                catch (Exception ex)
                {
                    WriteLog(TextColour.red, "Exception in FlushInitialIncomingMessages()    " + ex.ToString());
                }
            }

        }




        /// <summary>
        /// Called from the worker thread while callers collect on theirs; the lock keeps the queue
        /// consistent between them.
        /// </summary>
        public void AddMessageToReceivedQueue(RECEIVED_SOCKETMESS pNewMessage)
        {
            lock (m_ReceivedQueue)
            {
                m_ReceivedQueue.AddHead(pNewMessage);
            }
        }

        /// <summary>
        /// Moves every message into a new list while holding the lock, so the caller can work on
        /// the returned list while the worker keeps queuing.
        /// </summary>
        public CPtrList<RECEIVED_SOCKETMESS> CollectAllReceivedMessages()
        {
            CPtrList<RECEIVED_SOCKETMESS> returnList = new CPtrList<RECEIVED_SOCKETMESS>();

            lock (m_ReceivedQueue)
            {
                while (m_ReceivedQueue.Count() > 0)
                {
                    RECEIVED_SOCKETMESS temp = m_ReceivedQueue.RemoveHead();
                    returnList.AddTail(temp);
                }
                m_ReceivedQueue.DeleteAll();

            }

            return returnList;
        }

        /// <summary>
        /// Discards all received messages that have not been collected.
        /// </summary>
        protected void DeleteReceivedMessageList()
        {
            lock (m_ReceivedQueue)
            {
                while (m_ReceivedQueue.IsEmpty() == false)
                    m_ReceivedQueue.RemoveTail();
            }
        }


        // send messages

        public void AddMessageToSocketSendQueue(SOCKETMESS_TO_SEND mess)
        {
            // Callers on any thread can queue output; the worker takes it under the same lock.
            lock (m_SendQueue)
            {
                m_SendQueue.AddTail(mess);
            }
        }

        /// <summary>
        /// Takes one message per iteration from the head of the queue (AddMessageToSocketSendQueue
        /// adds at the tail) and sends it with the matching protocol. The loop ends when the queue
        /// is empty or a stop is requested; a message taken after the stop request is not sent.
        /// </summary>
        public void SendQueuedMessagesToDestination()
        {
            bool bHasMoreMessagesToSend = false;
            do
            {
                SOCKETMESS_TO_SEND mess = GetNextSendMessageFromQueue();
                if (mess != null && !m_bEndSocketThreadNow)
                {
                    // write updated data to the server
                    try
                    {
                        if (m_socketProtocol == SOCKETPROTOCOL_TCP)
                            SendTCPmessageToDest(m_socket, mess);
                        else
                            if (m_socketProtocol == SOCKETPROTOCOL_UDP)
                            SendUDPmessageToDest(m_socket, mess);
                    }
                    catch
                    {
                        WriteLog(TextColour.blue, "ServerSocket send-messages udp exception");
                    }
                }
                else
                    bHasMoreMessagesToSend = true;

            } while (!bHasMoreMessagesToSend);
        }

        /// <summary>
        /// Sends the whole message as a single datagram to message.m_destEndPoint.
        /// </summary>
        public void SendUDPmessageToDest(Socket socket, SOCKETMESS_TO_SEND message)
        {
            try
            {
            	// For example, 65506 bytes are sent but 65507 are refused.
            	if ( message.m_messUserData.Length  >= CUDPorTCPsocket.MAX_UDP_FRAGMENT_LENGTH)
				{
					WriteLog(TextColour.red, string.Format("Message to send too big for a UDP message.  ({0} bytes)", message.m_messUserData.Length) );
					return;
				}
            	if ( message.m_destEndPoint == null)
				{
					WriteLog(TextColour.red, string.Format("No End Point to send to!") );
					return;
				}

                // send the data to the destination
            	int bytesSent = socket.SendTo(message.m_messUserData, SocketFlags.None, (EndPoint)message.m_destEndPoint.GetAsIPEndPoint());

				if ( bytesSent != message.m_messUserData.Length)
				{
					WriteLog(TextColour.red, string.Format("Send failure. only sent {0} of {1} bytes",
                        bytesSent, message.m_messUserData.Length));
				}
            }
            catch(Exception ex) 
            {
				WriteLog(TextColour.red, "send UDP mess exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Splits the message into fragments of at most TCPMESSAGE_FRAGMENT_SIZE bytes; each
        /// carries a 24-byte header with the identifier, message ID, fragment number, fragment
        /// count, fragment byte count and total length.
        /// </summary>
        public void SendTCPmessageToDest(Socket socket, SOCKETMESS_TO_SEND message)
        {
            try
            {
            	if ( message.m_messUserData.Length >= CUDPorTCPsocket.MAX_TCP_MESSAGE_SIZE)
				{
					WriteLog(TextColour.red, string.Format("Message to send too big for a TCP message.  ({0} bytes)", message.m_messUserData.Length) );
					return;
				}
				// Worked example: a 10000-byte message goes out as fragments of 4024, 4024 and
				// 1952 data bytes. Each is sent with a 24-byte header (4048, 4048, 1976 bytes).
				// The numFragmentsTotal field is 3, the fragments needed.
				int dataPointerOffset = 0;
				int bytesLeftToSend = message.m_messUserData.Length;
				int fragmentCount=0;
				// Rounds up: (10000 + 4023) / 4024 = 3. An empty message gives 0 fragments, so the
				// loop does not run and nothing is sent.
				int numFragments = (message.m_messUserData.Length + CUDPorTCPsocket.TCPMESSAGE_FRAGMENT_SIZE - 1) / CUDPorTCPsocket.TCPMESSAGE_FRAGMENT_SIZE;
				int messIDval = GetNextUniqueSendTCPmessageID();
				// some fragments
				while (bytesLeftToSend > 0)
				{
					// add the header to the data to send
					Converters.WriteIntToByteArray( CUDPorTCPsocket.TCPMESSAGE_START_MESS_IDENTIFIER, ref m_TCPsendBuffer, 0);
					Converters.WriteIntToByteArray( messIDval, ref m_TCPsendBuffer, 4);
					Converters.WriteIntToByteArray( fragmentCount, ref m_TCPsendBuffer, 8);
					Converters.WriteIntToByteArray( numFragments, ref m_TCPsendBuffer, 12);
					// Every fragment is full size except possibly the last.
					int bytesToUDPblock = bytesLeftToSend;
					if ( bytesToUDPblock > CUDPorTCPsocket.TCPMESSAGE_FRAGMENT_SIZE)
						bytesToUDPblock = CUDPorTCPsocket.TCPMESSAGE_FRAGMENT_SIZE;
					Converters.WriteIntToByteArray( bytesToUDPblock, ref m_TCPsendBuffer, 16);
					Converters.WriteIntToByteArray( message.m_messUserData.Length, ref m_TCPsendBuffer, 20);
					// write the data contiguously to this header
					Buffer.BlockCopy( message.m_messUserData, dataPointerOffset,
                        m_TCPsendBuffer, 24, bytesToUDPblock);


					// send the header and data of this fragment
					int bytesSent = socket.SendTo(m_TCPsendBuffer, bytesToUDPblock + 24, SocketFlags.None, (EndPoint)message.m_destEndPoint.GetAsIPEndPoint()); 
					
            		// A short send is logged and the remaining fragments are still sent.
            		if ( bytesSent != bytesToUDPblock + 24)
					{
						WriteLog(TextColour.red, string.Format("TCP send failure. only sent {0} of {1} bytes",
                            bytesSent, bytesToUDPblock + 24));
					}

					// move the pointer ready for the next loop
					dataPointerOffset += bytesToUDPblock;

					bytesLeftToSend -= bytesToUDPblock;

					++fragmentCount;
				}


            }
            catch(Exception ex) 
            {
				WriteLog(TextColour.red, "send TCP mess exception: " + ex.ToString());
            }
        }


        /// <summary>
        /// IDs run 1, 2, ... 10000, then 0, 1, ... because the value after 10000 is reset to 0.
        /// </summary>
        private int GetNextUniqueSendTCPmessageID()
        {
            int nextMessID = m_lastIDval + 1;
            // cope with wraparound
            if (m_lastIDval >= 10000)
                nextMessID = 0;
            m_lastIDval = nextMessID;
            return nextMessID;
        }

        // -----------------------------------------------------------------------
        protected SOCKETMESS_TO_SEND GetNextSendMessageFromQueue()
        {
            // Returns null when the queue is empty, which ends SendQueuedMessagesToDestination's
            // loop.
            lock (m_SendQueue)
            {
                if (m_SendQueue.GetCount() > 0)
                {
                    return m_SendQueue.RemoveHead();
                }
            }

            return null;
        }

        /// <summary>
        /// Discards all messages that have not been sent.
        /// </summary>
        protected void EmptySendQueue()
        {
            lock (m_SendQueue)
            {
                while (m_SendQueue.IsEmpty() == false)
                    m_SendQueue.RemoveTail();
            }

        }

        //------------------------------------------------------------------------


		public static List<string> m_stunServerNames = new List<string>();
		/// <summary>
		/// Starts at -1; GetNextStunServerName rebuilds the server list whenever this is -1.
		/// </summary>
		protected static int m_lastStunServerNameIndex = -1;

		/// <summary>
		/// Clears the shared static list and refills it with 26 server names.
		/// </summary>
		public static void InitStunServerNames()
        {
			m_stunServerNames.Clear();
			m_stunServerNames.Add("stun.callwithus.com");
			m_stunServerNames.Add("stun.counterpath.net");
			m_stunServerNames.Add("stun.endigovoip.com");
			m_stunServerNames.Add("stun.ekiga.net");
			m_stunServerNames.Add("stun.ideasip.com");
			m_stunServerNames.Add("stun.internetcalls.com");
			m_stunServerNames.Add("stun.ipns.com");
			m_stunServerNames.Add("sip1.lakedestiny.cordiaip.com");
			m_stunServerNames.Add("stun.noc.ams-ix.net");
			m_stunServerNames.Add("stun.phonepower.com");
			m_stunServerNames.Add("stun.phoneserve.com");
			m_stunServerNames.Add("stun.rnktel.com");
			m_stunServerNames.Add("stun01.sipphone.com");
			m_stunServerNames.Add("stun.sipgate.net");
			m_stunServerNames.Add("stun.sipgate.net:10000");
			m_stunServerNames.Add("stun.softjoys.com");
			m_stunServerNames.Add("stunserver.org");
			m_stunServerNames.Add("stun1.voiceeclipse.net");
			m_stunServerNames.Add("stun.voip.aebc.com");
			m_stunServerNames.Add("stun.voipbuster.com");
			m_stunServerNames.Add("stun.voxalot.com");
			m_stunServerNames.Add("stun.voxgratia.org");
			m_stunServerNames.Add("stun.xten.com");
			m_stunServerNames.Add("numb.viagenie.ca");
			m_stunServerNames.Add("stun.ipshka.com");
			m_stunServerNames.Add("provserver.televolution.net");			
		}

		/// <summary>
		/// Refills the list while the index is -1, then returns a randomly chosen entry.
		/// </summary>
		public static string GetNextStunServerName()
        {
			if (m_lastStunServerNameIndex == -1)
            {
				InitStunServerNames();
			}
			// Next(Count) returns an index from 0 to Count - 1.
			int nextint = Globals.m_rand.Next( m_stunServerNames.Count);
			return m_stunServerNames[ nextint];
        }


		/// <summary>
		/// The debugger steps over this method instead of into it.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		protected IPENDPOINT GetPublicEPfromSingleStunServer(Socket socket,
            ref STUN_NetType    routerType,
            string              stunServerString)
		{
			try
			{
				WriteLog(TextColour.blue, "Contacting STUN server... " + stunServerString);
				// Queries on port 3478, the standard STUN port, through our own socket, so the
				// endpoint returned is the public mapping of this socket's local port.
				STUN_Result		res = STUN_Client.Query(stunServerString, 3478, socket);
				if ( res == null)
                {
					WriteLog(TextColour.blue, " no STUN server result from  " + stunServerString);
					return null;
                }

				{
					WriteLog(TextColour.blue, " STUN server reply received from  " + stunServerString);

					string nicMes = "P2P socket Local IP: ";
					{
						nicMes += res.NetType.ToString() + ", ";

						// routerType is updated for any reply, including UdpBlocked, although the
						// endpoint is returned only when UDP is not blocked.
						routerType = res.NetType;

						

						nicMes += socket.LocalEndPoint.ToString() + ", "; 

						nicMes += " \nP2P Public IP: ";
						// A UdpBlocked result gives no usable public address, so null is returned
						// after logging.
						if (res.NetType != STUN_NetType.UdpBlocked)
                        {
							string pubEPString = res.PublicEndPoint.ToString();
							nicMes += pubEPString;

							WriteLog(TextColour.blue,  " pubEP: " +pubEPString + " (" + stunServerString + ") " + routerType.ToString()  );

							IPADDRESS ourPubIP = new IPADDRESS ( res.PublicEndPoint.Address.ToString() );
							int	ourPubPort = res.PublicEndPoint.Port;

							return new IPENDPOINT(ourPubIP, ourPubPort);
						}
						else
							nicMes += " UDP blocked   (" + stunServerString + ")";

						WriteLog(TextColour.blue, nicMes);
                    }
                }
			}
			catch( Exception ex)
			{
				WriteLog(TextColour.blue, "Unexpected exception : {0}", ex.ToString());
			}
			return null;
		}




		/// <summary>
		/// Tries every server in the list once, starting at a random position and wrapping around,
		/// and returns the first endpoint found.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		protected IPENDPOINT GetPublicEPfromStunServers(Socket socket,
            ref STUN_NetType    routerType,
            string              stunServerString)
		{
			try
			{
				// we use random nums to spread out the traffic load on all the public servers
				int randOffset = Globals.m_rand.Next( CUDPorTCPsocket.m_stunServerNames.Count);

				for (int i=0; i<m_stunServerNames.Count; i++)
				{
					// Example: with 26 names and randOffset 24, the order is 24, 25, 0, 1, ...,
					// 23.
					int listPos = randOffset + i;
					if (listPos >= m_stunServerNames.Count)
						listPos -= m_stunServerNames.Count;

					string stunServerAttemptStr = m_stunServerNames[listPos];

					IPENDPOINT retVal = GetPublicEPfromSingleStunServer(socket, ref routerType, stunServerAttemptStr);

					if ( retVal != null)
					{	// stun server IP conversion success
						return retVal;
					}
				}
				return null;
			}
			catch( Exception ex)
			{
				WriteLog(TextColour.blue, "Unexpected exception in 'GetPublicEPfromStunServers()': {0}", ex.ToString());
			}
			return null;
		}

    }
}                      
