/*
 * Static helpers for a WinForms ComboBox that fill it from a string list, select an entry by exact
 * text or by position, clear or unselect it, and read its text. Selecting by text falls back to
 * the first entry when no item matches. Selecting by position also writes that item's string into
 * Text.
 */
using System;
using System.Collections.Generic;


using System.Windows.Forms;


namespace LordeZo
{
//---------------------------------------------------------------
public class ComboBoxHelper
{
    public static void FillComboBoxFromStringList(ComboBox comboBox, List<string> strList)
    {
        // Items and text are cleared first, so afterwards the box holds only strList. Duplicates
        // are added as separate items, and an empty list leaves the box empty.
        comboBox.Items.Clear();
        comboBox.ResetText();

        foreach (var item in strList)
        {
            comboBox.Items.Add(item);
        }
    }//end FillComboBoxFromStringList()

    //------------------------------------
    public static int GetNumItems(ComboBox comboBox)
    {
        return comboBox.Items.Count;
    }
    //------------------------------------
    public static bool SelectComboBoxEntry_withMatchingText(ComboBox comboBox, string theText)
    {
        //find the item,
        int index = comboBox.Items.IndexOf(theText);
        // IndexOf compares using each item's Equals, so for string items the match is exact and
        // case-sensitive. With duplicate entries, only the first is found.
        if (index == -1)
        {
            // "string not found!";
            return false;
        }

        comboBox.SelectedIndex = index;

        // Setting the index normally updates Text as well; this check writes theText only if the
        // box still shows something else.
        if (comboBox.Text != theText)
        {
            comboBox.Text = theText;
        }

        return true;
    }//end SelectComboBoxEntry_withMatchingText()

    //------------------------------------
    public static bool SelectComboBox_matchingTextEntry_elseSelectFirst(ComboBox comboBox, string theText)
    {
        // try to select the desired ComboBox text value...
        if (SelectComboBoxEntry_withMatchingText(comboBox, theText))
        {
            return true;
        }

        //=================================
        // result unknown, so just choose the first entry...
        SetNthComboBoxEntry(comboBox, 0);

        return false;
    }//end SelectComboBox_matchingTextEntry_elseSelectFirst()
    //------------------------------------
    public static void SetNthComboBoxEntry(ComboBox comboBox, int n)
    {
        // Count >= n+1 means n < Count. With three items, n = 2 selects the last one and n = 3
        // leaves the box unchanged, as does any n on an empty box.
        if (comboBox.Items.Count >= n+1)
        {
            comboBox.SelectedIndex = n;

            object temp = comboBox.SelectedItem;

            comboBox.Text = temp.ToString();
        }
    }//end SetNthComboBoxEntry()

    //------------------------------------
    public static string SetCurrentlShownText(ComboBox comboBox)
    {
        // Returns the text the box currently shows, selected or typed, and changes nothing.
        return comboBox.Text;
    }

    //------------------------------------
    public static void UnselectAnyEntry(ComboBox comboBox)
    {
        comboBox.ResetText();
        comboBox.SelectedIndex = -1;
    }

    //------------------------------------
    public static bool GetSelectedText(ComboBox comboBox, out string text)
    {
        if (comboBox.SelectedIndex >= 0)
        {
            object something = comboBox.SelectedItem;
            // The result is the shown Text, not the selected item's string, so typed edits after a
            // selection come back as well.
            text = comboBox.Text;
            return true;
        }
        else
        {
            //NO entry is selected!
            text = "";
            return false;
        }

    }//end GetSelectedText()

    //------------------------------------
    public static void ClearTheComboBox(ComboBox comboBox)
    {
        comboBox.Items.Clear();
        comboBox.ResetText();
    }

}//end class
}//end namespace
