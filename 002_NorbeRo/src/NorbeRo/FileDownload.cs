using System;

namespace NorbeRo
{
	public class FileDownloadInfo
	{
		public string  m_downloadURL = ""; //e.g. www.updates.example/1/2/4/3/a.exe 
		/// <summary>
		/// -99 sorts below any real part, so unparsed versions lose every comparison.
		/// </summary>
		public VersionNum m_versionNum = new VersionNum(); //if less than 4 parts, unused parts are set==-99

		public FileDownloadInfo()
		{
		}

		public FileDownloadInfo( string URLstr, int version_a, int version_b, int version_c, int version_d )
		{
			m_downloadURL = URLstr;
			// Writes into the VersionNum made by the field initializer.
			m_versionNum.m_versionPart[0] = version_a;
			m_versionNum.m_versionPart[1] = version_b;
			m_versionNum.m_versionPart[2] = version_c;
			m_versionNum.m_versionPart[3] = version_d;
		} //ctor


		public static bool IsFileDownloadVersion_A_greaterThanVerion_B( FileDownloadInfo A, FileDownloadInfo B )
		{
			return VersionNum.IsVersion_A_higherThanVersion_B( A.m_versionNum, B.m_versionNum );
		} //method
	} //class

	public class VersionNum
	{
		public int[] m_versionPart = new int[ 4 ];

		public VersionNum()
		{
			for( int i = 0; i < 4; i++ ) m_versionPart[i] = -99;
		} //ctor

		public string VersionNum_toDotSeperatedVersionString()
		{
			// Only part 0 is checked, so a partly set version prints its -99 parts.
			if( m_versionPart[0] == -99 ) return "notset";

			return ( m_versionPart[0] + "." + m_versionPart[1] + "." + m_versionPart[2] + "." + m_versionPart[3] );
		} //method

		public static bool IsVersion_A_higherThanVersion_B( VersionNum A, VersionNum B )
		{
			for( int i = 0; i < 4; i++ )
			{
				if( A.m_versionPart[i] > B.m_versionPart[i] ) return true;
				else if( A.m_versionPart[i] < B.m_versionPart[i] ) return false;
			} //for each

			return false;
		}

		/// <summary>
		/// stops upon first version num that it cant parse, and may also be useful in cases of "2.0.0.1-beta" etc
		/// </summary>
		/// <param name="inStr">version string</param>
		/// <returns>true if it had at least 4 parts</returns>
		public bool SetVersionNum_from4partAppAssemblyString( string inStr )
		{
			char[] seperators = "_- .".ToCharArray();

			// For example, "1.0.4.0.exe" splits into 1, 0, 4, 0 and exe, and only the first four
			// pieces are used.
			string[] parts = inStr.Split( seperators );

			if( parts.Length >= 4 )
			{
				for( int i = 0; i < 4; i++ )
				{
					try
					{
						m_versionPart[i] = int.Parse( parts[i] );
					}
					catch
					{
						// Parts after the first unparsable piece keep their earlier values. The
						// return value reflects only the piece count.
						break;
					}
				} //for i

                return true;
			}
			return false;
		} //method

	} //class

} //ns
