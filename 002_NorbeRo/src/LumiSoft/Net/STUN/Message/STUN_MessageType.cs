namespace LumiSoft.Net.STUN.Message
{
	/// <summary>
	/// STUN message types.
	/// </summary>
	public enum STUN_MessageType
	{
		/// <summary>
		/// Binding request.
		/// </summary>
		BindingRequest = 0x0001,

		/// <summary>
		/// Binding response.
		/// </summary>
		BindingResponse = 0x0101,

		/// <summary>
		/// Binding error response.
		/// </summary>
		BindingErrorResponse = 0x0111,

		/// <summary>
		/// Shared secret request.
		/// </summary>
		SharedSecretRequest = 0x0002,

		/// <summary>
		/// Shared secret response.
		/// </summary>
		SharedSecretResponse = 0x0102,

		/// <summary>
		/// Shared secret error response.
		/// </summary>
		SharedSecretErrorResponse = 0x0112
	}
}
