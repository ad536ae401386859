using System.Net;
using System.Collections.Generic;
using System;

namespace NorbeRo
{
	public class AutoUpdater
	{
		/// <summary>
		/// Connects to website containing update links, which may include different archs per CPU
		/// Note only returns one file, its upto caller to open web broser if desired to get others
		/// </summary>
		/// <param name="downloadInfo">newest update found</param>
		/// <param name="rootWebURL">root used to make relative links absolute</param>
		/// <param name="webpageURL_containingUpdateLinks">page listing the updates</param>
		/// <param name="firstFixedPartOfUpdateFilename">start of the update filename, before the version</param>
		/// <param name="errorReasonStr">reason on failure</param>
		/// <returns>true if an update was found</returns>
		public static bool GetNewestUpdateInfo(
			out FileDownloadInfo downloadInfo,
			string rootWebURL,
			string webpageURL_containingUpdateLinks, 
			string firstFixedPartOfUpdateFilename,
			out string errorReasonStr
		)
		{
			// Assigned first so that both out parameters are set on every return path.
			downloadInfo = new FileDownloadInfo();
			errorReasonStr = "";   //clear error reason

			try
			{
				using( var wc = new WebClient() )
				{
					wc.Headers.Add( "User-Agent: Other" );
					string allTxt = "";

					try
					{
						StringFuncs.ConvertRelativeWebURL_toFixedURL_ifIsntAlready( ref webpageURL_containingUpdateLinks, rootWebURL );
						allTxt = wc.DownloadString( webpageURL_containingUpdateLinks );
					}
					catch( Exception )
					{
						errorReasonStr = "Could not locate updates page.  Please check your internet connection";
						return false;
					}
					
					string startFilename = firstFixedPartOfUpdateFilename;
					int startSearchIndex = 0;
					List<int> startPositions = new List<int>();
					bool bAtEndOfSearch = false;
					while( !bAtEndOfSearch )
					{
						int txtStartIndex = allTxt.IndexOf( startFilename, startSearchIndex );

						if( txtStartIndex >= 0 )
						{
							// Advances one character past each hit, so overlapping matches are
							// also recorded.
							startSearchIndex = txtStartIndex + 1;
							startPositions.Add( txtStartIndex );
						}

						else bAtEndOfSearch = true;
					} //endwhile each

					List<FileDownloadInfo> theList = startPositions_to_fileDownloadInfo( allTxt, startPositions, startFilename );

					if( theList.Count == 0 )
					{
						errorReasonStr = "No updates available";
						return false;
					}
					else if( theList.Count == 1 )
					{
						downloadInfo = theList[0];
						StringFuncs.ConvertRelativeWebURL_toFixedURL_ifIsntAlready( ref downloadInfo.m_downloadURL, rootWebURL );
						return true;
					}
				
					//remove any duplicates
					for( int i = 1; i < theList.Count; i++ )
					{
						FileDownloadInfo aa = theList[i];
						FileDownloadInfo bb = theList[i - 1];

						if( aa.m_downloadURL == bb.m_downloadURL )
						{
							theList.RemoveAt( i );
							i--;
						}
					}
					try
					{
						downloadInfo = GetFileDownloadInfo_withHighestVersionNum( theList );
						StringFuncs.ConvertRelativeWebURL_toFixedURL_ifIsntAlready( ref downloadInfo.m_downloadURL, rootWebURL );
						return true;
					}
					catch( Exception )
					{
					}
				}
			}
			catch
			{
			}

				// Reached when a later step throws.
				errorReasonStr = "General error";
				return false; //catch all error

		} //method


		static FileDownloadInfo GetFileDownloadInfo_withHighestVersionNum(
			List<FileDownloadInfo> downloadInfoArr )
		{
			if( downloadInfoArr.Count == 0 ) return null;

			int indexOfInfoWithCurrentLatestVer = 0;
			// Only a strictly greater version replaces the current pick, so on a tie the earliest
			// entry wins.
			for( int i = 1; i < downloadInfoArr.Count; i++ )
			{
				if( FileDownloadInfo.IsFileDownloadVersion_A_greaterThanVerion_B(

					downloadInfoArr[i],
					downloadInfoArr[indexOfInfoWithCurrentLatestVer] ) )

					indexOfInfoWithCurrentLatestVer = i;
			} //for i

			return downloadInfoArr[indexOfInfoWithCurrentLatestVer];
		} //method

		static List<FileDownloadInfo> startPositions_to_fileDownloadInfo(
			string allText,
			List<int> startPositions,
			string firstPartOfFileName
		)
		{
			List<FileDownloadInfo> arr = new List<FileDownloadInfo>();

			for( int i = 0; i < startPositions.Count; i++ )
			{
				int firstNeighboringIndex = startPositions[i];

				//go backwards til we find a quote start, cause the start pos isnt reliable
				int revWebFilenameStartPos = firstNeighboringIndex;
				bool bReachedQuote = false;
				// Stops with allText[revWebFilenameStartPos - 1] being a quote, so the substring
				// starts just after it. A match that meets a tag's '>' or the start of the text
				// first is not inside a quoted attribute (e.g. link text), and is passed over.
				while( !bReachedQuote )
				{
					if( revWebFilenameStartPos < 1 || allText[revWebFilenameStartPos - 1] == '>' ) break;
					char currChar = allText[revWebFilenameStartPos - 1];
					if( currChar == '"' ) bReachedQuote = true;
					else revWebFilenameStartPos--;
				} //endwhile each

				int endOfVersionPart = firstNeighboringIndex + 1;
				bool bReachedQuoteEnd = false;
				// Stops with allText[endOfVersionPart + 1] being a quote, so the substring ends
				// just before the closing quote. Meeting a tag's '<' or the end of the text first
				// passes the match over.
				while( !bReachedQuoteEnd )
				{
					if( endOfVersionPart + 1 >= allText.Length || allText[endOfVersionPart + 1] == '<' ) break;
					char currChar = allText[endOfVersionPart + 1];
					if( currChar == '"' ) bReachedQuoteEnd = true;
					else endOfVersionPart++;
				} //endwhile each
				if( !bReachedQuote || !bReachedQuoteEnd ) continue;

				FileDownloadInfo newInfo = new FileDownloadInfo();

				newInfo.m_downloadURL = allText.Substring( revWebFilenameStartPos, ( endOfVersionPart - revWebFilenameStartPos ) + 1 );
				// The parse result is ignored; an unparsed version keeps its -99 parts.
				GetVersionNumber_fromFullFilePath( newInfo.m_downloadURL, firstPartOfFileName, out newInfo.m_versionNum );

				arr.Add( newInfo );

			} //for i

			return arr;
		} //method

		/// <summary>
		/// returns true if found and assigned it in 1.0.0.1 form
		/// </summary>
		/// <param name="filePathStr">path or URL of the file</param>
		/// <param name="firstPartOfFileName">start of the filename, before the version</param>
		/// <param name="theVersionNum">parsed version</param>
		/// <returns></returns>
		static bool GetVersionNumber_fromFullFilePath(
			string filePathStr, string firstPartOfFileName,
			out VersionNum theVersionNum
		)
		{
			theVersionNum = new VersionNum();

			try
			{
			// If the name is not found, IndexOf gives -1, Substring throws, and the method returns
			// false.
			int indexOfFirstStart = filePathStr.IndexOf( firstPartOfFileName , 0 );

			string startAtVersion = StringFuncs.GetStringWithAnyLeadingNONnumericCharsRemoved(
				filePathStr.Substring(
					indexOfFirstStart,
					filePathStr.Length - indexOfFirstStart ) ); //this is 4 dotDelmit'd #nums

			return theVersionNum.SetVersionNum_from4partAppAssemblyString( startAtVersion ); //e.g. "CWupdater_1.0.4.0.exe" to 1.0.4.0
			} catch( Exception )
			{
				return false;
			}
		} //method
	} //class


} //ns
