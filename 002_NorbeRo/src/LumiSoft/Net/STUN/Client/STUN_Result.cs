using System.Net;

namespace LumiSoft.Net.STUN.Client
{
	/// <summary>
	/// STUN result info.
	/// </summary>
	public class STUN_Result
	{
		/// <summary>
		/// Both fields are always overwritten by the only constructor, so the initializers never
		/// show through.
		/// </summary>
		private IPEndPoint   m_pPublicEndPoint = null;
		private STUN_NetType m_NetType         = STUN_NetType.OpenInternet;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="netType">Discovered network type.</param>
		/// <param name="publicEndPoint">Public IP end point.</param>
		public STUN_Result(STUN_NetType netType,IPEndPoint publicEndPoint)
		{
			// The result cannot be changed after construction; there are no setters.
			m_NetType         = netType;
			m_pPublicEndPoint = publicEndPoint;
		}


		#region Properties

		/// <summary>
		/// Gets type of discovered NAT.
		/// <b>Note:</b> You must check PublicEndPoint != null,because if NetType is UdpBlocked PublicEndPoint=null.
		/// </summary>
		public STUN_NetType NetType
		{
			get{ return m_NetType; }
		}

		/// <summary>
		/// Gets public IP enpoint.
		/// </summary>
		public IPEndPoint PublicEndPoint
		{
			get{ return m_pPublicEndPoint; }
		}

		#endregion

	}
}
