using System;
using System.Collections.Generic;
using System.Text;

namespace NorbeRo
{
	public static class ArraysHelper
	{
		public static bool AreByteArraysIdentical( byte[] arr1, byte[] arr2 )
		{
			// Both arrays must be non-null; only equal lengths are compared element by element.
			if( arr1.Length != arr2.Length ) return false;

			for( int i = 0; i < arr1.Length; i++ )
				if( arr1[i] != arr2[i] ) return false;

			return true;
		} //

		public static byte[] GetByteArrayCopy( byte[] srcArray )
		{
			byte[] retArr = new byte[srcArray.Length];
			srcArray.CopyTo( retArr, 0 );

			return retArr;
		} //


		public static int[] GetIntArrayFromByteArray( byte[] byteArray )
		{
			// byteArray length should be a multiple of 4; a trailing partial group makes
			// BitConverter.ToInt32 throw. Byte order follows BitConverter, that is, the machine's
			// endianness.
			int[] retArr = new int[byteArray.Length / 4];
			for( int i = 0; i < byteArray.Length; i += 4 )
				retArr[i / 4] = BitConverter.ToInt32( byteArray, i );
			return retArr;
		} //

		public static byte[] GetByteArrayFromIntArray( int[] intArray )
		{
			byte[] retArr = new byte[intArray.Length * 4];
			for( int i = 0; i < intArray.Length; i++ )
				Array.Copy( BitConverter.GetBytes( intArray[i] ), 0, retArr, i * 4, 4 );
			return retArr;
		} //

		/// <summary>
		/// Reverses only the first size elements in place; the rest are left alone. For example,
		/// [1,2,3,4,5] with size 3 becomes [3,2,1,4,5].
		/// </summary>
		public static void ReverseArray<T>( T[] arr, int size )
		{
			T[] resArr = new T[size];
			for( int i = 0; i < size; i++ )
				resArr[size - 1 - i] = arr[i];
			Array.Copy( resArr, arr, size );
		} //

		public static byte[] StringToByteArray( string str )
		{
			// Encoding.ASCII turns any character above 127 into '?'.
			return Encoding.ASCII.GetBytes( str );
		}

		public static string ByteArrayToString( byte[] bytes )
		{
			return Encoding.ASCII.GetString( bytes );
		}

		public static List<T> StringArrToStringList<T>( T[] arr )
		{
			return PrimitiveArrToList( arr );
		}

		public static List<T> PrimitiveArrToList<T>( T[] arr )
		{
			List<T> retList = new List<T>();
			for( int i = 0; i < arr.Length; i++ ) retList.Add( arr[i] );
			return retList;
		} //

		//simple decimation; a truer way would be to use FFT methods and reduce 'harmonics'
		public static bool ReduceDownNumDataPoints(
			ref double[] oldXdata, ref double[] oldYdata, int oldNumPoints,
			ref double[] newXdata, ref double[] newYdata, int newNumPoints
		) //true if values were modified
		{
			// Returns false without touching the new arrays. The new arrays must hold at least
			// newNumPoints entries.
			if( newNumPoints >= oldNumPoints ) return false; //anti just indexOutOfBounds protection

			// For example, 10 old points and 4 new points give a ratio of 2.5, so indices 0, 2, 5
			// and 7 are copied.
			double ratioToSkip = (double) oldNumPoints / (double) newNumPoints;

			double nextIndexToCopyFrom = 0d; //floored on each use
			for( int i = 0; i < newNumPoints; i++ ) //make newY for each x.  we dont do hard average here, some time might be good
			{
				int foo = (int) nextIndexToCopyFrom; //floor
				newXdata[i] = oldXdata[foo];
				newYdata[i] = oldYdata[foo];

				nextIndexToCopyFrom += ratioToSkip;
			} //for i

			return true;
		} //method

		public static string GetByteArray_asCommaSeperatedString( byte[] bytes )
		{
			string theStr = "";

			// Null or empty input gives an empty string.
			if( bytes != null && bytes.Length != 0 )
			{
				for( int i = 0; i < bytes.Length; i++ )
				{
					theStr += bytes[i].ToString();
					if( i < bytes.Length - 1 ) theStr += ", ";
 				}
			}

			return theStr;
		} //

		public static string GetStringArray_asCommaSeperatedString( string[] strArray )
		{
			string theStr = "";

			if( strArray != null && strArray.Length != 0 )
			{
				for( int i = 0; i < strArray.Length; i++ )
				{
					theStr += strArray[i].ToString();
					if( i < strArray.Length - 1 ) theStr += ", ";
 				}
			}

			return theStr;
		} //

		/// <summary>
		/// Packs single byte chars two per ushort (first char in the high byte); if stringlen is odd we pad last byte with nullchar
		/// </summary>
		/// <param name="ushortArr">array to fill</param>
		/// <param name="theStr">string to pack</param>
		public static void FillUShortArray_fromStringSingleByteAsciChars( ushort[] ushortArr, string theStr )
		{

			// ushortArr must hold at least (length+1)/2 entries. Characters above 255 lose their
			// high bits when shifted into the word.
			char[] chars = theStr.ToCharArray();

			//if odd numChars, we pad an extra nullchar
			if( chars.Length % 2 !=0 )
			{
				char[] newChars = new char[chars.Length + 1];
				chars.CopyTo( newChars, 0 );
				newChars[newChars.Length - 1] = (char) 0;
				chars = newChars;
			} //add nullChar to end

			for( int i = 0; i < chars.Length; i += 2 )
			{
				int ushortI = i / 2;

				char char1 = chars[ i     ];
				char char2 = chars[ i + 1 ];
				// For example, "ABC" is padded to "ABC\0", which packs to 0x4142 and 0x4300.
				int dwordVal = ( (int) char1 << 8 ) + (int) char2;

				ushortArr[ushortI] = (ushort) dwordVal;
			} //for i
		} //


		public static string GetStringFrom_UshortArray( ushort[] ushortArr )
		{ //reads high byte then low byte of each ushort (as FillUShortArray_fromStringSingleByteAsciChars packs them), stops at the first null char

			string theStr = "";

			for( int hwI = 0; hwI < ushortArr.Length; hwI++ )
			{
				ushort thisUdath = ushortArr[hwI];

				// For example, the word 0x4142 yields "AB".
				char highByte = (char) ( ( thisUdath >> 8 ) & 0xFF );
				char lowByte =  (char) ( ( thisUdath      ) & 0xFF );

				if( highByte == 0 )
				{
					break;
				}
				else
				{
					theStr += highByte;
				} //ascii

				if( lowByte == 0 )
				{
					break;
				}
				else
				{
					theStr += lowByte;
				}
			} //for i

			return theStr;
		} //method

	} //class
} //ns
