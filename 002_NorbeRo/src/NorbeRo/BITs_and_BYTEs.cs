namespace NorbeRo
{
	/// <summary>
	/// Bit and byte helpers.
	/// </summary>
	public class BITs_and_BYTEs
	{
		/// <summary>
		/// Given a byte value, tells you if a certain bit out of 8 is set
		/// </summary>
		/// <param name="val"> The byte 0-255</param>
		/// <param name="bitNum">Which bit 0-7</param>
		/// <returns></returns>
		public static bool IsNthBitSet( int val, int bitNum )
		{
			// Bit 0 is the least significant. For example, val 5 with bitNum 2 gives true.
			return ( val & ( 1 << bitNum ) ) != 0;
		}

		public static byte Get_HI_orderByte( int val )
		{
			// Takes bits 8 to 15 only; 0x1234 gives 0x12.
			return (byte) ( ( val >> 8 ) & 0xFF );
		}

		public static byte Get_LO_orderByte( int val )
		{
			return (byte) ( ( val ) & 0xFF );
		}

		public static ushort LOW_HIGH_bytePair_to_Uint16( byte lowByte, byte highByte)
		{
			// For example, the bytes 0x34 and 0x12 give 0x1234.
			return (ushort) ( ( highByte << 8 ) + lowByte );
		}


	} //class
} //ns
