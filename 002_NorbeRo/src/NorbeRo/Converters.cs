using System;

namespace NorbeRo
{
    public class Converters
    {
        /// <summary>
        /// Writes the 4 bytes of value at buffer[offset] in this machine's byte order (as
        /// BitConverter.ToInt32 reads them back).
        /// </summary>
        public static void WriteIntToByteArray(int value, ref byte[] buffer, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
        }
    }
}
