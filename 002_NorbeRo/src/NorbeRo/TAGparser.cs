/*
 * Looks up tags by name in a list of SingleTAG entries from TAGreader. Each lookup strips the
 * opening tag text down to a bare name and compares it exactly, case included; single lookups
 * return the first match and GetAllContentStrings_thatMatchTAGname returns every match in list
 * order. Failure is reported through a false return with an empty string or -99 in the out value.
 */
using System;
using System.Collections.Generic;

namespace NorbeRo
{
   public class TAGparser
   {
      public static bool GetMatchingTAGdata_asString( List<SingleTAG> tagList, string TAG_NAME, out string contentsStr )
      {
         SingleTAG thetag = FindMatchingSingleTAG( tagList, TAG_NAME );
         if (thetag == null)
         {
            contentsStr = "";
            return false;
         }

         contentsStr = thetag.m_TAGcontents;
         return true;
      }

      public static bool GetMatchingTAGdata_asInteger( List<SingleTAG> tagList, string TAG_NAME, out int contentsInteger )
      {
         SingleTAG thetag = FindMatchingSingleTAG( tagList, TAG_NAME );
         if (thetag == null)
         {
            contentsInteger = -99;
            return false;
         }


         // Int32.Parse rejects empty, non-numeric and out-of-range text, for example "12a" or
         // "99999999999", and any such failure gives -99 and false, the same as a missing tag.
         try
         {
            contentsInteger = Int32.Parse( thetag.m_TAGcontents );
            return true;
         }
         catch
         {
            contentsInteger = -99;
            return false;
         }
      }

      public static SingleTAG FindMatchingSingleTAG( List<SingleTAG> tagList, string tagNAME )
      {
         // The first matching entry wins, so later copies of a duplicated tag are ignored by the
         // single-value lookups.
         foreach (SingleTAG s in tagList)
         {
            string tagNameOnly;
            if (Get_XMLTAG_withBracketAndFormatterChars_removed( s.m_openingTAG, out tagNameOnly ))
               if (tagNameOnly == tagNAME)
                  return s;
         }

         return null;
      }

      public static List<string> GetAllContentStrings_thatMatchTAGname( List<SingleTAG> tagList, string TAG_NAME )
      {
         List<string> retList = new List<string>();
         foreach (SingleTAG s in tagList)
         {
            string tagNameOnly;
            if (Get_XMLTAG_withBracketAndFormatterChars_removed( s.m_openingTAG, out tagNameOnly ))
               if (tagNameOnly == TAG_NAME)
                  retList.Add( s.m_TAGcontents );
         }

         return retList;
      }
      

      // convert a string like "<TAGEND>" to "TAGEND", removing the bracket and any '\' formatter chars..
      public static bool Get_XMLTAG_withBracketAndFormatterChars_removed( string tagWithFormatterChars, out string justTagName_noFormatChars )
      {
         justTagName_noFormatChars = "";
         // For example "<\DELIVERY>" and "<DELIVERY>" both yield "DELIVERY"; "<>" or text without
         // both brackets gives false, so that entry is skipped by the lookups.
         if (tagWithFormatterChars.Length < 3) return false;   // need atleast the <> chars and one char in between!

         // look for '<' at the start
         // look for '>' at the end
         if (tagWithFormatterChars[0] != '<') return false;
         if (tagWithFormatterChars[tagWithFormatterChars.Length - 1] != '>') return false;

         string tagStr = tagWithFormatterChars.Substring( 1, tagWithFormatterChars.Length - 2 );
         // Only one leading backslash is removed.
         if (tagStr[0] == '\\')     // if still has a '\' pointer at the start (normally does) then remove that...
            tagStr = tagStr.Substring( 1, tagStr.Length - 1 );

         justTagName_noFormatChars = tagStr;
         return true;

      }


   }
}
