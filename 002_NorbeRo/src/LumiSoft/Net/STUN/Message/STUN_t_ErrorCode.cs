namespace LumiSoft.Net.STUN.Message
{
	/// <summary>
	/// "ERROR-CODE" value attribute.
	/// </summary>
	public class STUN_t_ErrorCode
	{
		#region Members

		/// <summary>
		/// No range check is made on the code; any int is kept.
		/// </summary>
		private int    m_Code       = 0;
		private string m_ReasonText = "";

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="code">Error-code.</param>
		/// <param name="reasonText">Explain reason of error text.</param>
		public STUN_t_ErrorCode(int code,string reasonText)
		{
			m_Code = code;
			// A null reasonText is stored as null and replaces the empty-string default.
			m_ReasonText = reasonText;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets error code.
		/// </summary>
		public int Code
		{
			get{ return m_Code; }

			set{  m_Code = value; }
		}

		/// <summary>
		/// Gets or sets reason-text.
		/// </summary>
		public string ReasonText
		{
			get{ return m_ReasonText; }

			set{ m_ReasonText = value; }
		}

		#endregion
	}
}
