using System;
using System.Collections.Generic;

namespace NorbeRo
{
   /// <summary>
   /// Reads integers out of a string laid out like a format string: its literal text must match
   /// the input and each "{n}" reads one integer (optional minus sign).
   /// </summary>
   public class CSscanf
   {
      /// <summary>
      /// Returns how many numbers were read before the first mismatch or the end of the input;
      /// values is cleared and refilled on every call.
      /// </summary>
      public static int Scan( string input, string format, ref List<int> values )
      {
         values.Clear();
         int i = 0;
         int f = 0;

         while (f < format.Length)
         {
            int closeBrace = (format[f] == '{') ? format.IndexOf('}', f) : -1;
            if (closeBrace > f)
            {
               int start = i;
               if (i < input.Length && input[i] == '-') i++;
               int digitsStart = i;
               while (i < input.Length && char.IsDigit(input[i])) i++;
               if (i == digitsStart) break;

               int val;
               if (!int.TryParse(input.Substring(start, i - start), out val)) break;
               values.Add(val);
               f = closeBrace + 1;
            }
            else
            {
               if (i >= input.Length || input[i] != format[f]) break;
               i++;
               f++;
            }
         }

         return values.Count;
      }
   }
}
