using System.Net.Sockets;

using LumiSoft.Net.STUN.Message;

namespace LumiSoft.Net.STUN.Client
{
	/// <summary>
	/// STUN test for network type. NOTE: Server MUST send changed-IP & changed-Port attributes !
	/// </summary>
	public enum STUN_NetType
	{
		/// <summary>
		/// UDP is blocked.
		/// </summary>
		UdpBlocked = 0,

		/// <summary>
		/// No NAT.
		/// </summary>
		OpenInternet = 1,

		/// <summary>
		/// Just UDP firewall.
		/// </summary>
		SymmetricUdpFirewall = 2,

		/// <summary>
		/// Full cone NAT (1:1 NAT).
		/// </summary>
		FullCone = 3,

		/// <summary>
		/// Restricted cone NAT.
		/// </summary>
		RestrictedCone = 4,

		/// <summary>
		/// Port restricted cone NAT.
		/// </summary>
		PortRestrictedCone = 5,

		/// <summary>
		/// Symmetric NAT.
		/// </summary>
		Symmetric = 6
	}
}
