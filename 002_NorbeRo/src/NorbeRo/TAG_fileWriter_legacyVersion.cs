using System;
using System.Collections.Generic;
using System.Linq;

namespace NorbeRo
{
   public class TAG_fileWriter_legacyVersion
   {
      /// <summary>
      /// Copies templateStr, putting each tag's data string in place of the tag text. Returns an
      /// error message as the result when the lists differ in length.
      /// </summary>
      public static string FillTemplateTags(ref string templateStr, 
         ref List<string> tagStrings, ref List<string> dataStrings)
      {
         if (tagStrings.Count != dataStrings.Count)
            return "FillTemplateTags error. tag and data strings lists are different length!";

         int numTags = tagStrings.Count;


         string retFile = "";
         int tagState = 0;
         int foundTagNum = 0;
         int tagCharNum = 0;

         for (int ch = 0; ch < templateStr.Length; ch++)
         {
            char readChar = templateStr[ch];

            switch (tagState)
            {
               // looking for new tag...
               case 0:
                  bool tagFoundOK = false;
                  for (int q = 0; q < numTags; q++)
                  {
                     // Unlike the reader, the first tag whose first char matches wins.
                     if (!tagFoundOK)
                        if (readChar == tagStrings[q][0])
                        {
                           tagState = 1;        // reading tag state
                           foundTagNum = q;
                           tagCharNum = 1;

                           tagFoundOK = true;
                        }
                  }

                  if (!tagFoundOK)   // just a or normal char - copy it over...
                  {
                     retFile += readChar;
                  }
                  else if (tagStrings[foundTagNum].Length == 1)   // one-char tag - insert contents now
                  {
                     retFile += dataStrings[foundTagNum];
                     tagState = 0;
                  }
                  break;
               // found possible tag, checking...                

               case 1:
                  bool tagCharOk = false;
                  if (readChar == tagStrings[foundTagNum][tagCharNum]) tagCharOk = true;
                  else
                  {
                     // does another tag start with the same char? If so switch to that (maybe they share a few chars at the start!?)
                     for (int q = 0; q < numTags; q++)
                     {
                        if (tagStrings[q].Length > tagCharNum)
                           if (readChar == tagStrings[q][tagCharNum])
                           {
                              string str1 = tagStrings[foundTagNum].Substring( 0, tagCharNum );
                              string str2 = tagStrings[q].Substring( 0, tagCharNum );
                              if (String.Equals( str1, str2 ))
                              {
                                 foundTagNum = q;
                                 tagCharOk = true;
                                 break;
                              }
                           }
                     }
                  }

                  if (tagCharOk)   // ok (so far)
                  {
                     tagCharNum++;
                     if (tagCharNum == tagStrings[foundTagNum].Length)        // reached end of TAG - insert contents
                     {
                        string dataStr = dataStrings[foundTagNum];
                        
                        retFile += dataStr;

                        tagState = 0;
                     }
                  }
                  else    // not tag...
                  {
                     // On a false match the chars read so far are copied back, and the current
                     // char is read again in state 0, since it may start a new tag.
                     tagState = 0;
                     // copy over prev tag chars that were part of a false tag
                     for (int i = 0; i < tagCharNum; i++)
                     {
                        retFile += (tagStrings[foundTagNum][i]);
                     }

                     ch--;
                  }
                  break;

               default:
                  break;
            }     // end switch
         }

         // A template ending partway through a tag keeps those chars as plain text.
         if (tagState == 1)
            retFile += tagStrings[foundTagNum].Substring( 0, tagCharNum );

         return retFile;
      }
   }
}
