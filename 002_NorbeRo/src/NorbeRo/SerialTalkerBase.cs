namespace NorbeRo
{
	/// <summary>
	/// Cross platform common parent class for handling USB comms, trying to find device if by chance on start it wasnt where we expected
	/// </summary>
	public abstract class SerialTalkerBase
	{
		/// <summary>
		/// All behaviour comes from derived classes; this base holds no state.
		/// </summary>
		public abstract bool GetAreConnected();

		public abstract void ScanAndInitConnectedUSBDevice();

		public abstract void WriteData( byte[] data );
	}
}
