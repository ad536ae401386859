namespace LumiSoft.Net.STUN.Message
{
	/// <summary>
	/// "CHANGE-REQUEST" value attribute.
	/// Defined in RFC 3489 11.4.2.
	/// </summary>
	public class STUN_t_ChangeRequest
	{
		#region Members

		/// <summary>
		/// Both flags default to true, so the parameterless constructor asks the server to change
		/// both its IP and its port.
		/// </summary>
		private bool m_ChangeIP    = true;
		private bool m_ChangePort  = true;

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public STUN_t_ChangeRequest()
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="changeIP">If true,server must send response from it's IP address.</param>
		/// <param name="changePort">If true,server must send response from it's port.</param>
		public STUN_t_ChangeRequest(bool changeIP,bool changePort)
		{
			// Values are stored as given; either or both may be false.
			m_ChangeIP = changeIP;
			m_ChangePort = changePort;			
		}

		#endregion


		#region Properties
	
		/// <summary>
		/// If true,server must send message to (other IP,same port).
		/// </summary>
		public bool ChangeIP
		{
			get{ return m_ChangeIP; }

			set{ m_ChangeIP = value; }
		}

		/// <summary>
		/// If true,server must send message to (same IP,other port).
		/// </summary>
		public bool ChangePort
		{
			get{ return m_ChangePort; }

			set{ m_ChangePort = value; }
		}

		#endregion

	}
}
