using System;
using System.Net;
using System.Net.Sockets;

using LumiSoft.Net.STUN.Message;

namespace LumiSoft.Net.STUN.Client
{
	/// <summary>
	/// STUN client: finds the public endpoint of a UDP socket and the kind of NAT in front of it,
	/// by the tests of RFC 3489 10.1.
	/// </summary>
	public class STUN_Client
	{
		#region static method Query

		/// <summary>
		/// Asks the STUN server through the given socket, so the result is the public mapping of
		/// that socket. A port written in the host string ("host:10000") is used instead of port.
		/// A server that does not answer gives UdpBlocked; one that answers with an error, or
		/// without the addresses the tests need, throws.
		/// </summary>
		public static STUN_Result Query(string host, int port, Socket socket)
		{
			int colon = host.IndexOf(':');
			if (colon >= 0)
			{
				port = int.Parse(host.Substring(colon + 1));
				host = host.Substring(0, colon);
			}
			IPEndPoint server = new IPEndPoint(Array.Find(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork), port);

			// Test I: a plain binding request
			STUN_Message test1 = DoTransaction(new STUN_Message(), socket, server);
			if (test1 == null)
				return new STUN_Result(STUN_NetType.UdpBlocked, null);
			if (test1.Type != STUN_MessageType.BindingResponse || test1.MappedAddress == null)
				throw new Exception("STUN server gave no MAPPED-ADDRESS" + ((test1.ErrorCode == null) ? "" : ": error " + test1.ErrorCode.Code + " " + test1.ErrorCode.ReasonText));
			IPEndPoint mapped = test1.MappedAddress;

			// Test II: the answer is to come from the server's other IP and port
			bool test2answered = Answered(DoTransaction(Request(true, true), socket, server));

			if (mapped.Equals(socket.LocalEndPoint))
				return new STUN_Result(test2answered ? STUN_NetType.OpenInternet : STUN_NetType.SymmetricUdpFirewall, mapped);
			if (test2answered)
				return new STUN_Result(STUN_NetType.FullCone, mapped);

			// Test I again, to the server's other address: a NAT that maps it elsewhere is symmetric
			STUN_Message test1changed = (test1.ChangedAddress == null) ? null : DoTransaction(new STUN_Message(), socket, test1.ChangedAddress);
			if (!Answered(test1changed) || test1changed.MappedAddress == null)
				throw new Exception("STUN server did not answer from its CHANGED-ADDRESS");
			if (!test1changed.MappedAddress.Equals(mapped))
				return new STUN_Result(STUN_NetType.Symmetric, mapped);

			// Test III: the answer is to come from the server's other port only
			if (Answered(DoTransaction(Request(false, true), socket, server)))
				return new STUN_Result(STUN_NetType.RestrictedCone, mapped);
			return new STUN_Result(STUN_NetType.PortRestrictedCone, mapped);
		}

		#endregion

		private static STUN_Message Request(bool changeIP, bool changePort)
		{
			STUN_Message request = new STUN_Message();
			request.ChangeRequest = new STUN_t_ChangeRequest(changeIP, changePort);
			return request;
		}

		/// <summary>
		/// An error response counts as no answer.
		/// </summary>
		private static bool Answered(STUN_Message response)
		{
			return response != null && response.Type == STUN_MessageType.BindingResponse;
		}

		/// <summary>
		/// Sends the request and waits for the response with its transaction ID. As RFC 3489 9.3
		/// says, the request is sent again after 100 ms, the wait doubling up to 1.6 s, 9 times in
		/// all (9.5 s); null if nothing answered. Other datagrams reaching the socket are dropped.
		/// </summary>
		private static STUN_Message DoTransaction(STUN_Message request, Socket socket, IPEndPoint server)
		{
			byte[] requestData = request.ToByteData();
			byte[] buffer = new byte[2048];
			int wait = 100;
			for (int i = 0; i < 9; i++)
			{
				socket.SendTo(requestData, server);

				DateTime end = DateTime.Now.AddMilliseconds(wait);
				for (TimeSpan left = end - DateTime.Now; left > TimeSpan.Zero; left = end - DateTime.Now)
				{
					if (!socket.Poll((int)left.TotalMilliseconds * 1000, SelectMode.SelectRead) || socket.Available == 0)
						continue;
					EndPoint from = new IPEndPoint(IPAddress.Any, 0);
					int count = socket.ReceiveFrom(buffer, ref from);
					STUN_Message response = new STUN_Message();
					if (response.Parse(buffer, count) && response.Type != STUN_MessageType.BindingRequest
						&& Convert.ToBase64String(response.TransactionID) == Convert.ToBase64String(request.TransactionID))
						return response;
				}
				wait = Math.Min(wait * 2, 1600);
			}
			return null;
		}
	}
}
