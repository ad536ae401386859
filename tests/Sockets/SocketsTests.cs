using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LumiSoft.Net.STUN.Client;
using NorbeRo;
using Xunit;

namespace SocketsTests
{
    /// <summary>
    /// The tests set the static Globals.m_platformType, so they share one collection.
    /// </summary>
    [Collection("ProcessWideState")]    // Globals.m_platformType
    public class SocketsTests
    {
        static IPENDPOINT Local(int port) { return new IPENDPOINT(new IPADDRESS("127.0.0.1"), port); }

        /// <summary>
        /// The socket is closed on dispose, so the port is only likely to be free when used.
        /// </summary>
        static int FreePort(SocketType type)
        {
            using (Socket s = new Socket(AddressFamily.InterNetwork, type, type == SocketType.Dgram ? ProtocolType.Udp : ProtocolType.Tcp))
            {
                s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)s.LocalEndPoint).Port;
            }
        }

        static CUDPorTCPsocket Start(int protocol, int type, IPENDPOINT server, int port)
        {
            CUDPorTCPsocket s = new CUDPorTCPsocket(protocol, type, server, port, null);
            Assert.True(s.InitUDPsocket_andStartSocketThread());
            return s;
        }

        static void Send(CUDPorTCPsocket from, IPENDPOINT to, byte[] data)
        {
            from.AddMessageToSocketSendQueue(new SOCKETMESS_TO_SEND { m_messUserData = data, m_destEndPoint = to });
        }

        // Collects until n messages have come, oldest first.
        static List<RECEIVED_SOCKETMESS> Receive(CUDPorTCPsocket s, int n)
        {
            List<RECEIVED_SOCKETMESS> got = new List<RECEIVED_SOCKETMESS>();
            // The reversed copy is oldest first, so the collected list comes newest first.
            // Collecting again after the wait picks up any extra message, so the count assert
            // catches surplus.
            TestUtil_WaitFor(() => { got.AddRange(s.CollectAllReceivedMessages().GetCopyOfPointerList().Reverse()); return got.Count >= n; });
            System.Threading.Thread.Sleep(200);
            got.AddRange(s.CollectAllReceivedMessages().GetCopyOfPointerList().Reverse());
            Assert.Equal(n, got.Count);
            return got;
        }

        static void TestUtil_WaitFor(Func<bool> condition)
        {
            Tests.TestUtil.WaitFor(condition, 30);
        }

        static string Text(RECEIVED_SOCKETMESS m) { return Encoding.ASCII.GetString(m.m_messUserData); }

        [Fact]
        public void Udp_twoSockets_exchangeMessages_withTheSendersEndpoint()
        {
            Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;    // the worker calls winmm timeBeginPeriod
            int portA = FreePort(SocketType.Dgram), portB = FreePort(SocketType.Dgram);
            CUDPorTCPsocket a = Start(CUDPorTCPsocket.SOCKETPROTOCOL_UDP, 0, null, portA);
            CUDPorTCPsocket b = Start(CUDPorTCPsocket.SOCKETPROTOCOL_UDP, 0, null, portB);
            try
            {
                System.Threading.Thread.Sleep(300);    // each worker's first pass flushes what came before it
                for (int i = 0; i < 3; i++)
                {
                    Send(a, b.m_LocalEndPoint, Encoding.ASCII.GetBytes("from a " + i));
                    Send(b, a.m_LocalEndPoint, Encoding.ASCII.GetBytes("from b " + i));
                }
                List<RECEIVED_SOCKETMESS> atB = Receive(b, 3), atA = Receive(a, 3);
                Assert.Equal(new[] { "from a 0", "from a 1", "from a 2" }, atB.Select(Text));
                Assert.Equal(new[] { "from b 0", "from b 1", "from b 2" }, atA.Select(Text));
                Assert.All(atB, m => Assert.Equal(a.m_LocalEndPoint.GetAsString(), m.m_EndPointOfSenderAccordingToRecvFrom.GetAsString()));
                Assert.All(atA, m => Assert.Equal(b.m_LocalEndPoint.GetAsString(), m.m_EndPointOfSenderAccordingToRecvFrom.GetAsString()));
                Assert.True(a.m_bThreadRunning && b.m_bThreadRunning);
            }
            finally
            {
                a.Destroy();
                b.Destroy();
            }
        }

        [Fact]
        public void Tcp_clientSendsBigAndSmallMessages_serverGetsEachWhole_andAnswers()
        {
            Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
            int port = FreePort(SocketType.Stream);
            CUDPorTCPsocket server = Start(CUDPorTCPsocket.SOCKETPROTOCOL_TCP, CUDPorTCPsocket.TCP_CLIENTSERVER_TYPE_server, null, port);
            CUDPorTCPsocket client = Start(CUDPorTCPsocket.SOCKETPROTOCOL_TCP, CUDPorTCPsocket.TCP_CLIENTSERVER_TYPE_client, server.m_LocalEndPoint, 0);
            try
            {
                // 10000 bytes is more than one fragment of 4024, so the message is split and must
                // be rejoined.
                byte[] big = new byte[10000];
                new Random(1).NextBytes(big);
                Send(client, server.m_LocalEndPoint, big);
                Send(client, server.m_LocalEndPoint, Encoding.ASCII.GetBytes("ten bytes!"));

                List<RECEIVED_SOCKETMESS> atServer = Receive(server, 2);
                Assert.Equal(big, atServer[0].m_messUserData);
                Assert.Equal("ten bytes!", Text(atServer[1]));
                // The server reports the client's own local endpoint as the sender.
                string clientEP = client.m_socket.LocalEndPoint.ToString();
                Assert.Equal(clientEP, atServer[0].m_EndPointOfSenderAccordingToRecvFrom.GetAsString());

                // The reply goes to the endpoint taken from a received message.
                Send(server, atServer[1].m_EndPointOfSenderAccordingToRecvFrom, Encoding.ASCII.GetBytes("got them"));
                RECEIVED_SOCKETMESS answer = Receive(client, 1)[0];
                Assert.Equal("got them", Text(answer));
                Assert.Equal(server.m_LocalEndPoint.GetAsString(), answer.m_EndPointOfSenderAccordingToRecvFrom.GetAsString());
            }
            finally
            {
                client.Destroy();
                server.Destroy();
            }
        }

        static string FindStandIn()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string script = Path.Combine(d.FullName, "stubs", "StunServer", "stun_server.py");
                if (File.Exists(script))
                    return script;
            }
            throw new FileNotFoundException("stubs/StunServer/stun_server.py");
        }

        static Process StartStunServer(int port)
        {
            // /usr/bin/python3 is preferred; otherwise python3 is looked up on PATH.
            Process p = Process.Start(new ProcessStartInfo(File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3", FindStandIn() + " " + port)
                { UseShellExecute = false });
            System.Threading.Thread.Sleep(1000);    // until it has bound its port
            Assert.False(p.HasExited);
            return p;
        }

        static void Stop(Process p)
        {
            p.Kill();
            p.WaitForExit();
        }

        // The list's stun.ekiga.net is pointed at this machine, where the stand-in answers on 3478.
        static void PointAListNameAtLocalhost()
        {
            const string name = "stun.ekiga.net";
            string hosts = File.ReadAllText("/etc/hosts");
            // A line matches only when its whitespace-split fields are exactly the address and the
            // name, so reruns add nothing. A newline is added first when the file does not end
            // with one. Writing /etc/hosts needs root.
            if (!hosts.Split('\n').Any(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).SequenceEqual(new[] { "127.0.0.1", name })))
                File.AppendAllText("/etc/hosts", (hosts.EndsWith("\n") ? "" : "\n") + "127.0.0.1 " + name + "\n");
        }

        [Fact]
        public void Stun_discoversThePublicEndpoint_throughTheServerList()
        {
            Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
            PointAListNameAtLocalhost();
            Process stun = StartStunServer(3478);
            int port = FreePort(SocketType.Dgram);
            CUDPorTCPsocket s = Start(CUDPorTCPsocket.SOCKETPROTOCOL_UDP, 0, null, port);
            try
            {
                IPENDPOINT pub;
                Assert.True(s.UseSTUNserver_toGetOurPublicEP(out pub));
                string local = s.m_LocalEndPoint.GetAsString();
                // Over loopback there is no NAT, so the public endpoint equals the local one.
                Assert.Equal(local, pub.GetAsString());
                Assert.Equal("local-EP: " + local + "  public: " + local + ", OpenInternet", s.GetEndpointsText());
            }
            finally
            {
                s.Destroy();
                Stop(stun);
            }
        }

        [Fact]
        public void StunQuery_usesThePortInTheHostName_andASilentServerGivesUdpBlocked()
        {
            int stunPort = FreePort(SocketType.Dgram);
            Process stun = StartStunServer(stunPort);
            using (Socket silent = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                try
                {
                    socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                    silent.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                    // The port in "localhost:port" is used instead of the 3478 argument.
                    STUN_Result res = STUN_Client.Query("localhost:" + stunPort, 3478, socket);
                    Assert.Equal(STUN_NetType.OpenInternet, res.NetType);
                    Assert.Equal(socket.LocalEndPoint, res.PublicEndPoint);

                    // The silent socket is bound but never read, so no answer comes: UdpBlocked
                    // with no endpoint.
                    res = STUN_Client.Query("127.0.0.1", ((IPEndPoint)silent.LocalEndPoint).Port, socket);
                    Assert.Equal(STUN_NetType.UdpBlocked, res.NetType);
                    Assert.Null(res.PublicEndPoint);
                }
                finally
                {
                    Stop(stun);
                }
            }
        }

        /// <summary>
        /// Field n is the Int32 at byte offset 4*n, in machine byte order; field 5 is at offset 20.
        /// </summary>
        static int Header(byte[] b, int field) { return BitConverter.ToInt32(b, field * 4); }

        static byte[] ReadExactly(Stream s, int n)
        {
            byte[] b = new byte[n];
            // Read may return fewer bytes than asked. A return of 0 means the peer closed early,
            // and the assert fails.
            for (int got = 0; got < n; )
            {
                int r = s.Read(b, got, n - got);
                Assert.True(r > 0);
                got += r;
            }
            return b;
        }

        [Fact]
        public void TcpFraming_eachFragmentHeaderGivesIdIndexCountAndSizes()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            CUDPorTCPsocket client = Start(CUDPorTCPsocket.SOCKETPROTOCOL_TCP, CUDPorTCPsocket.TCP_CLIENTSERVER_TYPE_client, Local(port), 0);
            try
            {
                using (TcpClient peer = listener.AcceptTcpClient())
                {
                    NetworkStream stream = peer.GetStream();
                    stream.ReadTimeout = 30000;
                    byte[] big = new byte[10000];
                    new Random(2).NextBytes(big);
                    Send(client, Local(port), big);
                    Send(client, Local(port), new byte[10]);

                    // Each header is six Int32s (24 bytes): marker, id, index, count, fragment
                    // size, total size. Here 10000 = 4024 + 4024 + 1952 in three fragments, and
                    // the 10-byte message fits in one.
                    int[][] expected = { new[] { 0, 3, 4024, 10000 }, new[] { 1, 3, 4024, 10000 }, new[] { 2, 3, 1952, 10000 }, new[] { 0, 1, 10, 10 } };
                    List<int> ids = new List<int>();
                    MemoryStream data = new MemoryStream();
                    foreach (int[] e in expected)
                    {
                        byte[] h = ReadExactly(stream, 24);
                        Assert.Equal(CUDPorTCPsocket.TCPMESSAGE_START_MESS_IDENTIFIER, Header(h, 0));
                        ids.Add(Header(h, 1));
                        Assert.Equal(e, new[] { Header(h, 2), Header(h, 3), Header(h, 4), Header(h, 5) });
                        byte[] d = ReadExactly(stream, Header(h, 4));
                        data.Write(d, 0, d.Length);
                    }
                    Assert.Equal(big.Concat(new byte[10]), data.ToArray());
                    // Fragments of one message share an id; the next message gets another.
                    Assert.True(ids[0] == ids[1] && ids[1] == ids[2] && ids[3] != ids[0]);
                }
            }
            finally
            {
                client.Destroy();
                listener.Stop();
            }
        }

        static byte[] Frame(int id, int index, int count, int total, string data)
        {
            byte[] d = Encoding.ASCII.GetBytes(data);
            // Same 24-byte layout as the headers read in the test above.
            return new[] { CUDPorTCPsocket.TCPMESSAGE_START_MESS_IDENTIFIER, id, index, count, d.Length, total }
                .SelectMany(BitConverter.GetBytes).Concat(d).ToArray();
        }

        [Fact]
        public void TcpReassembly_waitsForSplitHeaders_andDropsAFragmentOutOfSequence()
        {
            int port = FreePort(SocketType.Stream);
            CUDPorTCPsocket server = Start(CUDPorTCPsocket.SOCKETPROTOCOL_TCP, CUDPorTCPsocket.TCP_CLIENTSERVER_TYPE_server, null, port);
            try
            {
                using (TcpClient peer = new TcpClient())
                {
                    peer.Connect(server.m_LocalEndPoint.GetAsIPEndPoint());
                    // NoDelay sends the 10-byte partial write by itself instead of holding it for
                    // more data.
                    peer.NoDelay = true;
                    NetworkStream stream = peer.GetStream();
                    System.Threading.Thread.Sleep(300);
                    // Index 1 of message 7 arrives without its index 0, so it is dropped.
                    byte[] stray = Frame(7, 1, 2, 6, "xyz");
                    byte[] whole = Frame(8, 0, 2, 6, "abc").Concat(Frame(8, 1, 2, 6, "def")).ToArray();
                    stream.Write(stray, 0, stray.Length);
                    // 10 bytes hold the marker, the id and half of the index. The 300 ms pause
                    // makes the server see a header split across reads.
                    stream.Write(whole, 0, 10);    // part of the first header
                    stream.Flush();
                    System.Threading.Thread.Sleep(300);
                    stream.Write(whole, 10, whole.Length - 10);

                    RECEIVED_SOCKETMESS m = Receive(server, 1)[0];
                    // Receive asserts exactly one message, so the stray fragment did not come
                    // through.
                    Assert.Equal("abcdef", Text(m));
                    Assert.Equal(peer.Client.LocalEndPoint.ToString(), m.m_EndPointOfSenderAccordingToRecvFrom.GetAsString());
                }
            }
            finally
            {
                server.Destroy();
            }
        }
    }
}
