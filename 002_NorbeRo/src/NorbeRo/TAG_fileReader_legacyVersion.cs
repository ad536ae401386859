using System;
using System.Collections.Generic;

namespace NorbeRo
{
   public class TAG_fileReader_legacyVersion
   {
      /// <summary>
      /// Scans fileStr for each tag text and appends the chars after it, up to endDataChar, to that
      /// tag's data string. Every tag must be at least one char long or indexing [0] throws.
      /// </summary>
      public static void ReadFileString(string fileStr, ref List<string> tagStrings,
         ref List<string> dataStrings, char endDataChar)
      {
         dataStrings = new List<string>();

         // reset data strings
         for (int i = 0; i < tagStrings.Count; i++) dataStrings.Add( "" );
         if (fileStr.Length == 0) return;

         int mnoTagsNum = tagStrings.Count;
         int foundTagNum = 0;
         int tagReadState = 0;
         int ttchNum = fileStr.Length;
         int tchPNum = 0;


         // read template file
         for (int ch = 0; ch < ttchNum; ch++)
         {
            char readChar = fileStr[ch];
            // Tabs are read as spaces, so a tab in the data is stored as a space.
            if (readChar == '\t') readChar = ' ';      // just in case tab has been used as a space! (thats just how it used to be!)
                                                       // *** very bad hack using '\t' but this is legacy stuff...

            switch (tagReadState)
            {
               // looking for new tag pointer
               case 0:
                  for (int q = 0; q < mnoTagsNum; q++)
                  {
                     // The last tag whose first char matches wins, since the loop doesn't break.
                     if (readChar == tagStrings[q][0])
                     {
                        // A one-char tag is already complete, so its data starts next.
                        tagReadState = (tagStrings[q].Length == 1) ? 2 : 1;
                        foundTagNum = q;
                        tchPNum = 1;
                     }
                  }
                  break;

               // found tag pointer
               case 1:
                  bool tagFoundOK = false;
                  if (readChar == tagStrings[foundTagNum][tchPNum]) tagFoundOK = true;
                  else
                  {
                     // does another tag start with the same char? If so switch to that (maybe they share a few chars at the start!?)
                     for (int q = 0; q < mnoTagsNum; q++)
                     {
                        if (tagStrings[q].Length > tchPNum)
                           if (readChar == tagStrings[q][tchPNum])
                           {
                              string str1 = tagStrings[foundTagNum].Substring( 0, tchPNum );
                              string str2 = tagStrings[q].Substring( 0, tchPNum );
                              if (String.Equals( str1, str2 ))
                              {
                                 foundTagNum = q;
                                 tagFoundOK = true;
                                 break;
                              }
                           }
                     }

                  }

                  if (tagFoundOK)
                  {
                     tchPNum++;
                     if (tchPNum == tagStrings[foundTagNum].Length) // tag output complete
                     {
                        tagReadState = 2;
                        tchPNum = 0;
                     }
                  }
                  else
                  {
                     // gibberish found! The char is read again in state 0, since it may start a tag.
                     tagReadState = 0;
                     ch--;
                  }

                  break;

               // got all chars for pointer - looking for endDataChar
               case 2:
                  if (readChar == endDataChar)           // "%": found reading end mark
                  {
                     tagReadState = 0;
                     // Stepping back makes the end char be read again in state 0, so it can also
                     // start a tag.
                     ch--;
                  }
                  else
                  {
                     // Data for a tag found twice is appended to, not replaced.
                     dataStrings[foundTagNum] += readChar;
                     tchPNum++;
                  }
                  break;
            }     // end switch
         }
      }
   }
}
