/*
 * Reads flat, XML-like text: a two-state scan walks the string one character at a time, finds
 * top-level <name>...</name> pairs, and returns each pair with its trimmed inner text.
 * Read_TAG_fromString cuts a bracketed tag out at a position, GetTagStartingEndingType classifies
 * it as opening or closing, and Do_openingAndClosingTAGsMatch decides whether a closing tag ends
 * the current one. Nested tags are not parsed: they stay in the contents as raw text.
 */
using System.Collections.Generic;

namespace NorbeRo
{
    public enum TextColour{
        black,
        red,
        darkRed,
        blue,
        darkBlue,
        green,
        darkGreen,
        orange,
        darkOrange,
        silver,
        grey,
        yellow
    }


    public class TAGreader {

        public static void ReadAllTopLevelTAGS_fromString( string inStr, out List<SingleTAG> tagList ) {
            tagList = new List<SingleTAG>();

            SingleTAG nextTAG = null;

            // Text outside any tag is ignored. A tag still open when the string ends is never
            // added to the list.
            TAGreadingSTATE TAGreadingState = TAGreadingSTATE.LOOKING_FOR_START_TAG_OPENING_BRACKET;

            for( int charCount = 0; charCount < inStr.Length; charCount ++ ) {
                char nextChar = inStr[charCount];
                if( TAGreadingState ==  TAGreadingSTATE.LOOKING_FOR_START_TAG_OPENING_BRACKET ) {
                    if( nextChar == '<' ) {
                        if( TAGreader.Read_TAG_fromString( inStr, charCount, out string NEW_TAGname, out TAGstartingEndingType NEW_TAGstartingEnding ) ) {
                            if( NEW_TAGstartingEnding == TAGstartingEndingType.OPENING_TAG ) {
                                nextTAG = new SingleTAG();
                                nextTAG.m_openingTAG = NEW_TAGname;
                                // m_openingTAG holds the whole "<name>", brackets included.
                                // Skipping its length lands the next loop pass on the character
                                // after the '>'. The continue keeps the '<' out of the contents.
                                charCount+= NEW_TAGname.Length-1; // -1 because the for loop will always increment by at least 1.
                                TAGreadingState = TAGreadingSTATE.READING_TAG_CONTENTS;
                                continue;
                            }
                        }
                    }
                }

                // Only a closing tag that matches the current opening tag ends it. Any other '<'
                // falls through and is stored as contents, so "<a><a>x</a></a>" yields one tag
                // "<a>" with contents "<a>x", and the trailing "</a>" is skipped while looking for
                // a new tag.
                if( TAGreadingState == TAGreadingSTATE.READING_TAG_CONTENTS ) {
                    if( nextChar == '<' ) {
                        if( TAGreader.Read_TAG_fromString( inStr, charCount, out string NEW_TAGname, out TAGstartingEndingType NEW_TAGstartingEnding ) ) {
                            if( NEW_TAGstartingEnding == TAGstartingEndingType.ENDING_TAG ) {
                                // See of it represents a closing TAG...then close the current TAG and add contents to list
                                if( Do_openingAndClosingTAGsMatch( nextTAG.m_openingTAG, NEW_TAGname ) == true ) {
                                    // After a match the state is back to looking, so the check
                                    // below does not append the closing '>'.
                                    nextTAG.m_TAGcontents = StringFuncs.Trim_surroundingSpaceTabsAndNewlines( nextTAG.m_TAGcontents );

                                    tagList.Add( nextTAG );
                                    nextTAG = null;
                                    charCount+= NEW_TAGname.Length-1; // -1 because the for loop will always increment by at least 1.
                                    TAGreadingState = TAGreadingSTATE.LOOKING_FOR_START_TAG_OPENING_BRACKET;
                                }
                            }
                        }
                    }
                }

                if( TAGreadingState == TAGreadingSTATE.READING_TAG_CONTENTS ) {
                    nextTAG.m_TAGcontents += nextChar.ToString();
                }
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////


        public static bool Read_TAG_fromString( string inStr, int startPos, out string TAGname, out TAGstartingEndingType startingEndingType ) {
            startingEndingType = TAGstartingEndingType.NOT_SET;
			// TAGname keeps the brackets, e.g. "<abc>" or "</abc>".
			if(inStr[startPos] =='<') {
                TAGname = "";
            }
            else {
                TAGname = "notFound!";
                return false;
            }

            TAGname += inStr[startPos].ToString();
            for( int i = startPos+1; i<inStr.Length; i++ ) {
                char nextChar = inStr[i];
                TAGname += nextChar.ToString();
                // "<a/>" counts as an opening tag, because only a '/' straight after '<' marks a
                // closing tag.
                if( nextChar == '>' ) {
				    int TAG_centreContentsLength = GetTAG_centreContentsTextLength( TAGname );

					// An empty pair such as "<>" or "</>" is not a tag.
					if( TAG_centreContentsLength > 0 ) {
					    startingEndingType = GetTagStartingEndingType( TAGname );

						return true;
				    }
				    else {
					    return false;
					}
                }
                else if( nextChar == '<' ) {
                    // It's another '<' before a '>', so assume the comparison operator is being used.
					return false;
                }
            }

            // Reached when no '>' follows before the end of the string; TAGname then holds the
            // partial text.
            return false;
        }
		////////////////////////////////////////////////////////////////////////////////////////


        // Count the number of characters between '<' and '>'
        public static int GetTAG_centreContentsTextLength( string inStr ) {
            // For "</abc>" the count is 3; for "<>" or "</>" it is 0.
            int numchars = 0;
            for( int i = 0; i<inStr.Length; i++ ) {
                char nextChar = inStr[i];
                if( nextChar == '<' ) {
                    continue;
                }
                else if( nextChar == '>' ) {
                    continue;
                }
                else if( nextChar == '/' ) {
                    continue;
                }
                numchars++;
            }
            return numchars;
        }
        ///////////////////////////////////////////////////////////////////////////

        public static TAGstartingEndingType GetTagStartingEndingType( string TAGstr) {
            if( TAGstr.Length < 2 ) {
                return TAGstartingEndingType.NOT_SET;
            }
            if( TAGstr[0] != '<' ) {
                return TAGstartingEndingType.NOT_SET;
            }
            else if( TAGstr[TAGstr.Length-1] != '>' ) {
                return TAGstartingEndingType.NOT_SET;
            }

            if( TAGstr[1] == '/') {
                return TAGstartingEndingType.ENDING_TAG;
            }
            return TAGstartingEndingType.OPENING_TAG;
        }
        ///////////////////////////////////////////////////////////////////////////////

        public static bool Do_openingAndClosingTAGsMatch( string openingTAG, string closingTAG ) {
            if( closingTAG.Length < 3 ) {
                return false;
            }
            if( closingTAG[1] != '/' ) {
                return false;
            }
            // "</abc>" becomes "<abc>", which must equal the stored opening tag exactly; "<abc x>"
            // does not match "</abc>".
            string openTAGcomparisonStr = closingTAG.Remove( 1, 1 ); // remove '/'
            bool returnVal = ( openingTAG == openTAGcomparisonStr ) ;
            return returnVal;
        }
        ///////////////////////////////////////////////////////
    }
    ///////////////////////////////////////////////////////////////////
    public enum TAGreadingSTATE {
        LOOKING_FOR_START_TAG_OPENING_BRACKET,
        READING_TAG_CONTENTS
    }
    public enum TAGstartingEndingType {
        OPENING_TAG,
        ENDING_TAG,
        NOT_SET
    }
    /////////////////////////////////////////////////////////////
    public class SingleTAG {
        public string m_openingTAG = "";
        public string m_TAGcontents = "";
    }
}
