using NorbeRo;
using System.Collections.Generic;
namespace LordeZo
{
    /// <summary>
    /// One row of strings, as FillListViewControl_from_ListOfStringLists takes them.
    /// </summary>
    public class StringList
    {
        public List<string> strings = new List<string>();
    }

    public class FormStuff
    {
        public static void FillListViewControl_from_ListOfStringLists(System.Windows.Forms.ListView listViewControl, ref List<StringList> strTable)
        {
            listViewControl.Items.Clear();

            for (int row = 0; row < strTable.Count; row++)
            {
                StringList strList = strTable[row];
                // Each row needs at least one string, or strings[0] throws. The image index is
                // always 0.
                System.Windows.Forms.ListViewItem listItem = new System.Windows.Forms.ListViewItem(strList.strings[0], 0);
                for (int col = 1; col < strList.strings.Count; col++)
                {
                    listItem.SubItems.Add(strList.strings[col]);
                }
                listViewControl.Items.Add(listItem);
            }
        }

        // Estimate the width of the given string in pixels, given the font
        // fontAspectRatio := width of a character given the font / height of it's bounding box
        // CallHowItems: int strPixWidth = EstimateStringWidthInPixels_givenFont(dataFormControlName,Font,0.42);  // width = height * 0.42
        public static int EstimateStringWidthInPixels_givenFont(string str, System.Drawing.Font font, double fontAspectRatio)
        {
            // The height is truncated to int before scaling. A 15.6 px height, 0.42 and 10 chars
            // gives 63.
            return (int)((int)font.GetHeight() * fontAspectRatio * str.Length);
        }
        public static void DoOneTimeOnly_errorMessageBox(ref bool m_bDoneOnceFlag, string message)
        {
            // The flag is passed by ref, so the caller's field records that the message was shown.
            // Later calls with the same field do nothing.
            if (!m_bDoneOnceFlag)
            {
                m_bDoneOnceFlag = true;
                System.Windows.Forms.MessageBox.Show(message);
            }
        }
    }
}
