/*
 * Static text helpers: number parsing that reports success with a bool and leaves -99 or the old
 * value on failure, trimming and newline normalisation, prefix and separator splitting, simple
 * list utilities, and line-by-line reading of whole strings. GetNextMessageLine is the core of the
 * line reading: callers keep a character index and pass it by ref so each call resumes where the
 * last stopped, and GetSingleLineStringDataFromFile and WholeFileStringToLinesList both loop on
 * it. The only shared state is m_debugCounter, bumped on every line read.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NorbeRo
{
   public class StringFuncs
   {
      public static int m_debugCounter = 0;    // used in GetNextMessageLine debugging

      /// <summary>
      /// Int32.Parse uses the current culture and accepts surrounding whitespace and a sign; null,
      /// empty, non-numeric and overflowing text all land in the catch, leaving -99.
      /// </summary>
      public static bool GetIntFromString( string str, out int resultVal )
      {
         resultVal = -99;
         try
         {
            resultVal = Int32.Parse(str);
            return true;
         }
         catch (Exception) { return false; }
      }
      /// <summary>
      /// Like GetIntFromString but with double.Parse, so the decimal separator follows the current
      /// culture; -99.0 remains on failure.
      /// </summary>
      public static bool GetDoubleFromString( string str, out double resultVal )
      {
         resultVal = -99.0;
         try
         {
            resultVal = double.Parse( str );
            return true;
         }
         catch (Exception) { return false; }
      }
     
      /// <summary>
      /// With numToRead -99 any number of parts is accepted, otherwise the count must match
      /// exactly; each part is trimmed and parsed, so "1, 2,3" with 3 gives [1,2,3]. A bad part
      /// returns false after values has already been replaced by a new array holding the parts
      /// parsed so far.
      /// </summary>
      public static bool ReadCommaSeperatedIntsFromString(string inputStr, int numToRead, ref int[] values)
      {
         string[] resultStrings = inputStr.Split(',');
         if (numToRead != -99 && resultStrings.Length != numToRead) return false;   // numToRead = -99 means any length

         values = new int[numToRead == -99 ? resultStrings.Length : numToRead];

         for (int i = 0; i < values.Length; i++)
         {
            if (resultStrings.Length > i)
            {
               string str = resultStrings[i].Trim();
               int thisInt = 0;
               try
               {
                  thisInt = Int32.Parse(str);
                  values[i] = thisInt;
               }
               catch (Exception) { return false; }
            }
         }

         return true;
      }

      // returns a formatter string that will round to 'n' decimal places
      public static string GetDoubleFormatterString_toNdecimalPlaces( int numDecimalPlaces )
      {
         // For example 2 builds "{0:0.00}" and 1 builds "{0:0.0}", for use with String.Format;
         // zero or less gives "{0}", which applies no rounding.
         if (numDecimalPlaces <= 0) return "{0}";

         string theString = "{0:0.0";
         for (int i = 1; i < numDecimalPlaces; i++)
            theString += "0";
         theString += "}";
         return theString;
      }

      // formatter will indent multi-line data
      public static string MultiLineTabIndent( string inStr )
      {
         // Adds a tab at the start and after every '\n' except a final one, so "a\nb\n" becomes
         // "\ta\n\tb\n"; an empty string becomes a lone tab.
         string outStr = "";
         outStr += "\t";       // indent first line
         for (int i = 0; i < inStr.Length; i++)
         {
            char ch = inStr[i];
            outStr += ch;
            if (ch == '\n' && i < (inStr.Length - 1))  // if ends with '\n' don't put a tab after
            {
               outStr += "\t";
            }
         }

         return outStr;
      }

      public static string AddNewLineEnding_ofNotAlready( string inStr)
      {
         // Only the last character is checked, so text ending in a bare '\r' still gets "\r\n"
         // added.
         if (inStr.Length == 0) return "";

         if (inStr[inStr.Length-1] == '\n') return inStr;
         return inStr + "\r\n";
      }
      public static string Trim_surroundingSpaceTabsAndNewlines(string inStr)
      {
         // Scans inward from both ends past spaces, tabs, '\r' and '\n'; " \tab\r\n" gives "ab".
         // When every character is whitespace the end index falls below the start and "" is
         // returned.
         int startChar = 0;
         for (; startChar < inStr.Length; startChar++)
         {
            if (!IsChar_spaceTabOrNewLine( inStr[startChar] )) break;
         }
         int endChar = inStr.Length-1;
         for (; endChar >= 0; endChar--)
         {
            if (!IsChar_spaceTabOrNewLine( inStr[endChar] )) break;
         }

         if (endChar < startChar) return "";

         return inStr.Substring( startChar, (endChar-startChar)+1 );
      }
      public static bool IsChar_spaceTabOrNewLine( char ch )
      {
         if (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n') return true;
         return false;
      }

      public static string GetStringAdjustedToEndIn_slashR_plus_slashN( string inStr )
      {
         if (inStr.Length == 0) return "\r\n";
         if (inStr.Length == 1)
         {
            if (inStr[0] == '\r' || inStr[0] == '\n') return "\r\n";
            else return inStr + "\r\n";
         }

         // inStr.Length must be greater than 1
         if (inStr[inStr.Length-2] == '\r' && inStr[inStr.Length-1] == '\n') return inStr;

         // Strips every trailing '\r' and '\n' before adding one "\r\n", so "abc\n\n" becomes
         // "abc\r\n" and "\n\r" becomes just "\r\n".
         string newStr = inStr;
         bool foundStart = false;
         while (newStr.Length > 0 && !foundStart)
         {
            if (newStr[newStr.Length-1] == '\r' || newStr[newStr.Length-1] == '\n')
               newStr = newStr.Substring( 0, newStr.Length - 1 );
            else
               foundStart = true;
         }

         newStr += "\r\n";
         return newStr;
      }

      public static bool GetPositiveIntegerStringFromStartOfString(string inStr, out string initialNumberStr)
      {
         string numStr = "";
         // Collects digits up to the first non-digit; "42abc" gives "42" and true, while "-4" or
         // "abc" give "" and false since signs are not digits.
         for (int i = 0; i < inStr.Length; i++)
         {
            char ch = inStr[i];
            if (ch < '0') break;
            if (ch > '9') break;
            numStr += ch;
         }

         initialNumberStr = numStr;
         return (initialNumberStr.Length > 0);
      }


      public static int CustomCompareStrings( string str1, string str2 )
      {
         string numStr1;
         string numStr2;

         bool startsWithNum1 = GetPositiveIntegerStringFromStartOfString( str1, out numStr1 );
         bool startsWithNum2 = GetPositiveIntegerStringFromStartOfString( str2, out numStr2 );

         int int1;
         int int2;
         // When both strings start with numbers that fit in an int, those decide the order, so
         // "9a" sorts before "10a" though an ordinal compare puts it after. Equal numbers, a
         // missing number or an overflowing one fall through to an ordinal case-insensitive
         // compare of the whole strings.
         if (startsWithNum1 && startsWithNum2 &&
            GetIntFromString( numStr1, out int1 ) && GetIntFromString( numStr2, out int2 ))
         {
            if (int1 < int2) return -1;
            if (int1 > int2) return 1;
         }

         return String.Compare( str1, str2, StringComparison.OrdinalIgnoreCase );
      }



      

      
      // remove any integer chars (0-9) at the start of the string...
      public static string GetStringWithAnyLeadingNumericCharsRemoved( string inStr )
      {
         // Stops at the first non-digit, so "12ab3" gives "ab3".
         int startChar = 0;
         for (; startChar < inStr.Length; startChar++)
         {
            if (!IsNumericChar( inStr[startChar] )) break;
         }

         return inStr.Substring( startChar, (inStr.Length - startChar) );
      }
      
      public static string GetStringWithAnyLeadingNONnumericCharsRemoved( string inStr )
      {
         // The mirror image: skips to the first digit, so "ab12c" gives "12c" and a string with no
         // digits gives "".
         int startChar = 0;
         for (; startChar < inStr.Length; startChar++)
         {
            if (IsNumericChar( inStr[startChar] )) break;
         }

         return inStr.Substring( startChar, (inStr.Length - startChar) );
      }
      

      public static bool IsNumericChar( char theChar )
      {
         if (theChar < '0') return false;
         if (theChar > '9') return false;
         return true;
      }

      public static string StringLeft(string str, int length)
      {
         // http://stackoverflow.com/questions/4557971/how-do-i-get-a-substring-of-only-the-first-n-characters-in-c
         return str.Substring( 0, Math.Min( length, str.Length ) );
      }

      //==========================================================

      public static string GetStringAfterEqualsSign(string inString)
      {
         // Trim here only adds removal of tabs and newlines, since GetStringAfterCharacter already
         // drops every space.
         return GetStringAfterCharacter( inString, '=' ).Trim();
      }
      public static string GetStringAfterCharacter(string inString, char searchChar)
      {
         // Returns everything after the first searchChar with all spaces removed, not only the
         // outer ones, so "key = a b" gives "ab"; with no searchChar the result is "".
         bool eqsFound = false;
         int eqsIndex = 0;
         while (!eqsFound && eqsIndex < inString.Length)
         {
            if (inString[eqsIndex] == searchChar)
               eqsFound = true;
            else
               eqsIndex++;
         }
         if (eqsFound)
         {
            string str = "";
            for (int ch = eqsIndex + 1; ch < inString.Length; ch++)
            {
               if (inString[ch] != ' ')
                  str += inString[ch];
            }
            return str;
         }
         return "";
      }

      public static string GetStringBeforeEqualsSign(string inString)
      {
         return GetStringBeforeCharacter( inString, '=' );
      }
      public static string GetStringBeforeColon( string inString )
      {
         return GetStringBeforeCharacter( inString, ':' );
      }

      public static string GetStringBeforeCharacter(string inString, char searchChar)
      {
         int i = 0;

         StringBuilder sb = new StringBuilder();
         for (; i < inString.Length; i++)
         {
            char ch = inString[i];
            if (ch == searchChar)
               return sb.ToString();
            sb.Append( ch );
         }

         // With no match the whole input comes back, so "abc" split at '=' gives "abc", not "".
         return inString;
      }
      
      public static string GetString_withAnythingAfter_NULLchars_removed(string inStr)
      {
         return StringFuncs.GetStringBeforeCharacter( inStr, '\0' );
      }


      //-------------------------------------------------
      // read interconnect files...

      public static string GetNextMessageLine(ref string wholeMessage, ref int startCharIndex)
      {
         // *** the aim is to read one line (without the line ending chars)

         m_debugCounter++;
         
         // Reads from startCharIndex up to the next '\n', dropping every '\r' on the way, and
         // moves the index one past the '\n'. For "ab\r\ncd" a call at 0 returns "ab" and sets 4,
         // the next returns "cd" and sets 7. At or past the end it returns "" and leaves the index
         // unchanged.
         int ch = startCharIndex;
         StringBuilder sb = new StringBuilder();

         if (ch >= wholeMessage.Length)
         {
            return "";
         }

         char theChar = wholeMessage[ch];
         while (theChar != '\n' && ch < wholeMessage.Length)   // while the char isn't '\n' i.e end of line
         {
            if (theChar != '\r') sb.Append( theChar );

            // add the char to the string to return...
            ch++;
            if (ch < wholeMessage.Length)
               theChar = wholeMessage[ch];
         }

         // When the loop ended at the string's end rather than at a '\n', this puts the index one
         // past the length, which still satisfies the callers' end-of-text checks.
         ch++;    // step over the '\n' or past the last char in the string
         startCharIndex = ch;

         return sb.ToString();
      }

      // looks for a single line's data in a file
      public static bool GetSingleLineStringDataFromFile(string filePath, string strBeforeData, ref string strForCaller)
      {
         // STRING_FILES...
         // Parameter 0=value (param1=0)

         strForCaller = "";

         // Each line is tested with GetSecondPartOfLine_afterEqualsSign; the first line starting
         // with strBeforeData gives its value, e.g. prefix "Parameter 0" on "Parameter 0=value"
         // returns "value".
         string fullFileStr = FileIO.GetFileContentsAsString( filePath );

         int charIndex = 0;    // sets to start of wholeFileStr

         // The do-while tests the first line even when the file text is empty, in which case it is
         // "" and cannot match a non-empty prefix.
         do
         {
            string lineString = GetNextMessageLine(ref fullFileStr, ref charIndex);
            string lineStringValue = "";
            if (GetSecondPartOfLine_afterEqualsSign( lineString, strBeforeData, ref lineStringValue ))
            {
               strForCaller = lineStringValue;
               return true;
            }

         } while (charIndex < fullFileStr.Length);

         return false;
      }

      public static string IntListToString(ref List<int> list, string seperatorStr)
      {
         // For [1,2,3] with "," this gives "1,2,3"; the separator goes only between items, and an
         // empty list gives "".
         StringBuilder sb = new StringBuilder();

         for (int i = 0; i < list.Count; i++)
         {
            if (i > 0)
            {
               sb.Append( seperatorStr );
            }

            sb.Append( list[i].ToString() );
         }

         return sb.ToString();
      }



      public static List<int> GetIntListFromString(string inString)
      {

         List<int> list = new List<int>();

         // '-' is a separator, so "-5" yields 5, and pieces that do not parse, such as the empty
         // ones between two separators, are skipped; "1.2, 3" gives [1,2,3].
         char[] charSeperators = new char[] { '.', ' ', ',', '-', '<' };

         string[] splitString = inString.Split( charSeperators );
         int thisInt;
         foreach (string thism in splitString)
         {
            if (GetIntFromString( thism, out thisInt ))
            {
               list.Add( thisInt );
            }

         }



         return list;
      }




      //--------------------------------------------------------
      public static bool GetSecondPartOfLine_afterEqualsSign(string lineStr, string leftString, ref string resultString)
      {
         // Only the start of the line is compared, ordinally, and the character after it is not
         // checked, so prefix "Param 1" also matches "Param 10=x" and returns "x".
         if (String.Equals( StringFuncs.StringLeft( lineStr, leftString.Length ), leftString ))
         {
            resultString = StringFuncs.GetStringAfterEqualsSign( lineStr );
            return true;
         }
         else
         {
            return false;
         }
      }

      //==========================================================

      // reads '-22' or '22' etc
      public static bool C_CODE__GetIntFromString( string str, ref int val )
      {
         // Accepts one leading '-' and hands the rest to C_CODE__GetIntFromPositiveString; "-22"
         // gives -22, while "--5" fails because the remainder does not start with a digit.
         if (str.Length == 0)
         {
            return false;
         }

         bool retVal = false;     // return value
         bool isNeg = false;
         char ch = str[0];
         if (ch == '-') // '-' is first char in string
         {
            isNeg = true;
            retVal = C_CODE__GetIntFromPositiveString( str.Substring( 1 ), ref val );
         }
         else { retVal = C_CODE__GetIntFromPositiveString( str, ref val ); }
         if (isNeg && retVal) val = -val;    // a failed parse leaves val as it was

         return retVal;
      }

      //---------------------------------------------------
      // reads '22'.
      public static bool C_CODE__GetIntFromPositiveString( string str, ref int val )
      {
         if (str.Length == 0) return false;

         char ch = str[0];

         // Only the first character is checked by hand; Int32.Parse then validates the rest, so
         // "12x" fails and "12 " passes. Overflow ends in the general catch and also returns
         // false.
         if (ch >= '0' && ch <= '9') // first char is '0'-'9' (don't use isdigit() because it doesn't work on brainboxes!)
         {
            try
            {
               val = Int32.Parse( str );
               return true;
            }
            catch (FormatException)
            {
               return false;
            }
            catch
            {
               return false;
            }
         }
         else return false;
      }

      public static string GetStringBeforeBracketPart(string inString)
      {
         // Keeps text before the first '(' and trims it, so "Pump (A)" gives "Pump"; with no
         // bracket the whole string is trimmed.
         string newStr = "";
         for (int i = 0; i < inString.Length; i++)
         {
            char ch = inString[i];
            if (ch == '(') break;
            newStr += ch;            
         }
         newStr = newStr.Trim();
         return newStr;
      }

      public static string ReplaceAllInstancesOfChar(string inStr, char inChar, char outChar)
      {
         string outStr = "";
         for (int i = 0; i < inStr.Length; i++)
         {
            if (inStr[i] == inChar)
            {
               outStr += outChar;
            }
            else
            {
               outStr += inStr[i];
            }
         }
         return outStr;
      }
      public static string ReplaceAllInstancesOfString(string srcString, string strToRemove, string strToReplaceWith)
      {
         // Splitting on the search string and rejoining with the replacement swaps every
         // occurrence, so "a-b-c" with "-" and "+" gives "a+b+c".
         string[] stringParts = srcString.Split(new string[] { strToRemove }, StringSplitOptions.None);
         string newStr = "";
         for (int i = 0; i < stringParts.Length - 1; i++)
         {
            newStr = newStr + stringParts[i] + strToReplaceWith;
         }
         newStr += stringParts[stringParts.Length - 1];      // final string part is just added without any replacement before
         return newStr;
      }


      public static string ReplaceNewLineCharsWithCommas( string str )
      {
         string retStr = "";
         for (int i = 0; i < str.Length; i++)
         {
            char ch = str[i];
            // A "\r\n" pair counts as one line break and becomes one comma; a lone '\r' or '\n'
            // also becomes a comma, so "a\r\nb\nc" gives "a,b,c".
            if (i < (str.Length - 1)  && ch == '\r' && str[i + 1] == '\n')
            {
               retStr += ",";
               i++;
            }
            else if (ch == '\n' || ch == '\r')
            {
               retStr += ",";
            }
            else retStr += ch;
         }

         return retStr;
      }
      public static int CountNewLineChars( string str )
      {
         // Counts only '\n', so "\r\n" endings count once and bare '\r' endings are not counted.
         int numNewLineChars = 0;
         for (int i = 0; i < str.Length; i++)
         {
            char ch = str[i];
            if (ch == '\n') numNewLineChars++;
         }
         return numNewLineChars;
      }

      public static string GetStringWithAllCharInstancesRemoved(string srcString, char charToRemove)
      {
         string[] stringSplit = srcString.Split(new char[] { charToRemove });
         string newstr = "";
         for (int i = 0; i < stringSplit.Length; i++)
         {
            newstr += stringSplit[i];
         }
         return newstr;
      }


      public static string NullTerminatedCharArr_toString(ref char[] charArr)
      {
         // Collects characters before the first '\0'; if the array has none, the fixed text
         // "noNullTerminator" is returned instead of the contents.
         string retStr = "";
         bool endFound = false;
         for (int i = 0; i < charArr.Length; i++)
         {
            if (charArr[i] == 0)
            {
               endFound = true;
               break;
            }
            else
            {
               retStr += charArr[i];
            }
         }

         if (endFound) return retStr;
         else return "noNullTerminator";
      }

      public static int GetLengthOfNullTerminatedCharArr(ref char[] charArr)
      {
         for (int i = 0; i < charArr.Length; i++)
         {
            if (charArr[i] == 0) return i;
         }
         // -99 means no '\0' was found; otherwise the result is the index of the first one, which
         // equals the text length.
         return -99;
      }

      public static void MakeLineUpToMinLength_byAddingSpaceChars(ref string inStr, int minRequiredChars)
      {
         // Pads on the right with spaces; a string already at or over the length is left as is.
         while (inStr.Length < minRequiredChars)
         {
            inStr = inStr + " ";
         }
      }

      // text file table checker uses this...
      public static int GetColumnNumClickedOnLine(string lineStr, char seperatorChar, int charIndexClicked)
      {
         // Counts column boundaries among the characters strictly before charIndexClicked: a run
         // of separators counts once, and the column number rises at the first non-separator after
         // it. For "a,,b" and index 4 the result is 1; for "a,b" and index 2 the last char seen is
         // a separator, so -99 is returned.
         bool canContinue = false;
         int columnIndex = 0;
         for (int i = 0; i < lineStr.Length; i++)
         {
            if (i >= charIndexClicked) break;
            if (lineStr[i] == seperatorChar) canContinue = true;
            else
            {
               if (canContinue) columnIndex++;
               canContinue = false;
            }
         }

         if (canContinue) return -99;
         else return columnIndex;
      }
      public static string ConvertDoubleSlash_newLineChars_toCorrectFormat(string inStr)
      {
         // Order matters: literal backslash-r-backslash-n text becomes a real "\r\n" first, then
         // every "\r\n" drops to '\n' so the last step does not double them, then literal
         // backslash-n becomes '\n', and finally each '\n' becomes "\r\n". A backslash-n pair and
         // a real "\r\n" thus both end as one "\r\n".
         string retStr = inStr.Replace("\\r\\n", "\r\n");
         retStr = retStr.Replace( "\r\n", "\n" );
         retStr = retStr.Replace( "\\n", "\n" );

         retStr = retStr.Replace( "\n", "\r\n" );

         return retStr;
      }

      
      public static string RemoveUnwantedChars(string inStr, char[] charArray)
      {
         string outStr = "";
         for (int i = 0; i < inStr.Length; i++)
         {
            bool addThisChar = true;
            for (int q = 0; q < charArray.Length; q++)
            {
               if (inStr[i] == charArray[q])
               {
                  addThisChar = false;
                  break;
               }
            }

            if (addThisChar)
            {
               outStr += inStr[i];
            }
         }

         return outStr;
      }
      
      public static string RemoveUnwantedEndingChars(string inStr, char[] charArray)
      {
         // Counts unwanted characters backwards from the end and stops at the first wanted one, so
         // "ab;;" with ';' gives "ab", and a string made only of unwanted chars gives "".
         int numCharsDeleted = 0;
         for (int i = inStr.Length - 1; i >= 0; i--)
         {
            bool isUnwanted = false;
            for (int q = 0; q < charArray.Length; q++)
            {
               if (inStr[i] == charArray[q])
               {
                  isUnwanted = true;
                  break;
               }
            }

            if (!isUnwanted) break;
            numCharsDeleted++;
         }

         return inStr.Substring( 0, inStr.Length - numCharsDeleted );
      }

      public static string RemoveUnwantedStartChar(string inStr, char startChar)
      {
         // Removes at most one copy of startChar, so "--x" with '-' gives "-x".
         if (inStr.Length > 0) if (inStr[0] == startChar)
               return inStr.Substring( 1, inStr.Length - 1 );    // remove first 1 char

         return inStr;
      }

      public static bool DoesStringContainONLYnewLineChars(string inStr)
      {
         // An empty string has no other characters, so it also returns true.
         for (int i=0; i<inStr.Length; i++)
         {
            if (inStr[i] != '\r') if (inStr[i] != '\n') return false;
         }

         return true;
      }

      
      public static List<string> GetStringListCopy(List<string> inList)
      {
         // A new list with the same string items, so adding or removing on either list leaves the
         // other unchanged.
         List<string> retList = new List<string>();
         for(int i=0; i<inList.Count; i++)
         {
            retList.Add( inList[i] );
         }

         return retList;
      }


      // convert str[] to List<string>
      public static List<string> StringArrToStringList(string[] strArray)
      {
         List<string> outList = new List<string>();
         for(int i=0; i<strArray.Length; i++)
         {
            outList.Add( strArray[i] );
         }
         return outList;
      }


      public static List<string> WholeFileStringToLinesList(string wholeFileStr)
      {
         List<string> outList = new List<string>();
         // At least one line is always added, so "" gives [""]; the loop ends once the index
         // reaches the end, so "a\nb" gives ["a","b"] and the trailing '\n' in "a\n" adds no empty
         // last line.
         int startCharIndex = 0;
         bool exitSignal = false;
         while (!exitSignal)
         {
            string newLine = GetNextMessageLine(ref wholeFileStr, ref startCharIndex);
            outList.Add( newLine );

            if (startCharIndex >= wholeFileStr.Length)
            {
               exitSignal = true;
            }
         }

         return outList;
      }


      public static bool DoesStringListContainString(List<string> theStrList, string theStr)
      {
         // Uses string ==, an ordinal case-sensitive comparison.
         for (int i = 0; i < theStrList.Count; i++)
            if (theStrList[i] == theStr)
               return true;

         return false;
      }
      public static List<string> SubstractStringList_fromStringList(List<string> mainList, List<string> listToSubtract)
      {
         // Keeps mainList's order and its duplicates, dropping each item that appears anywhere in
         // listToSubtract.
         List<string> retList = new List<string>();
         for (int i = 0; i < mainList.Count; i++)
         {
            string str = mainList[i];
            if (!DoesStringListContainString( listToSubtract, str ))
            {
               retList.Add( str );
            }
         }

         return retList;
      }


      //------------------------------------------
      public static string GetStringList_asCommaSeperatedString(List<string> theList)
      {
         // Items are joined with ", " and no separator follows the last; an empty list gives "".
         string retStr = "";
         for (int i = 0; i < theList.Count; i++)
         {
            retStr += theList[i];
            if (i < theList.Count - 1)
            {
               retStr += ", ";
            }
         }

         return retStr;
      }


      public static void ConvertRelativeWebURL_toFixedURL_ifIsntAlready(ref string theURL, string rootWebURL)
      {
         // Anything shorter than four characters or not starting with "http" counts as relative,
         // and only those are changed: a leading "./" is dropped and the root, given a trailing
         // '/' if it lacks one, is put in front, so "./img/a.png" with root "base" gives
         // "base/img/a.png".
         bool isRelativeURL = false;

         if (theURL.Length < 4)
            isRelativeURL = true;
         else if (theURL.Substring( 0, 4 ) != "http")
            isRelativeURL = true;

         if (isRelativeURL)
         {
            // Length must exceed 2, so "./" alone is kept and ends up as the root plus "./".
            if (theURL.Length > 2)
               if (theURL.Substring( 0, 2 ) == "./")
               {
                  theURL = theURL.Substring( 2, theURL.Length - 2 );    // remove the "./" from the start of the string...
               }


            // add on any '/' to the root URL if needed...
            if (rootWebURL.Length >= 1)
               if (rootWebURL[rootWebURL.Length - 1] != '/')
               {
                  rootWebURL += "/";
               }

            theURL = rootWebURL + theURL;

         }
      }
   }
}
