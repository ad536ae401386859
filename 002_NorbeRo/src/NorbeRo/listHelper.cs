/*
 * Helpers for copying a string list and for checking that two lists hold equal strings in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorbeRo
{
    public static class ListHelper
    {
        public static List<string> GetStringListCopy(List<string> inList)
        {
            List<string> outList = new List<string>();
            int i;
            for(i=0;i<inList.Count;i++)
            {
                outList.Add(inList[i]);
            }
            return outList;
        }
        /// <summary>
        /// Lists of different length differ at once; elements are then compared with string ==, by
        /// value and case-sensitively.
        /// </summary>
        public static bool AreStringListsTheSame(List<string> list1, List<string> list2)
        {
            if(list1.Count != list2.Count)
            {
                return false;
            }
            for(int i=0;i<list1.Count;i++)
            {
                if(list1[i] != list2[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
