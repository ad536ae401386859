using System;

namespace LordeZo
{
    public class TextBoxHelper
    {
        // Get the line/column of the text the user has clicked
        public static void GetColumnAndLineNumberClicked_inTextBox(System.Windows.Forms.TextBoxBase textBox, System.Windows.Forms.MouseEventArgs e, ref int line, ref int column)
        {
            // Get the text of the TextBox
            var text = textBox.Text;

            // Get the position in the text corresponding to the clicked point
            var index = textBox.GetCharIndexFromPosition(new System.Drawing.Point(e.X, e.Y));

            // Count the line and column breaks in the text up to that position
            line = 0;
            column = 0;
            // The bound on text.Length guards against an index past the end. Line and column are
            // zero-based, and a '\r' before '\n' counts as a column.
            for (int i = 0; i < index && i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    line++;
                    // Column restarts after each '\n'. For "ab\ncd" and index 4, line is 1 and
                    // column is 1.
                    column = 0;
                }
                else
                {
                    column++;
                }
            }
        }
        public static string GetNthLineFromMultilineTextBox(System.Windows.Forms.TextBoxBase textBox, int line)
        {
            // Get the text of the TextBox
            var text = textBox.Text;
            // Find the nth line's position in the text
            int lineBreakCount = 0;
            int index = 0;
            // After this loop, index sits just past the line-th '\n', or at the end of the text if
            // there are fewer lines. Then the result is an empty string.
            for (; lineBreakCount < line && index < text.Length; index++)
            {
                if (text[index] == '\n')
                {
                    lineBreakCount++;
                }
            }
            // Get the string of the line
            string lineStr = "";
            for (; index < text.Length; index++)
            {
                if (text[index] == '\n')
                    break;
                // A trailing '\r' from a CRLF break stays in the returned string.
                lineStr += text[index];
            }
            return lineStr;
        }
        public static int GetApproxTextWidthGivenFont(System.Drawing.Font theFont, string theText)
        {
            return GetApproxTextWidthGivenFont(theFont, theText.Length);
        }
        public static int GetApproxTextWidthGivenFont(System.Drawing.Font theFont, int numChars)
        {
            // Assumes an average character is 0.42 of the font height. A 20 px font with 10 chars
            // gives 84.
            return (int)(theFont.Height * 0.42 * (float)(numChars) * 1.0);
        }
        public static int GetApproxNumLinesVisible(System.Windows.Forms.RichTextBox richTextBox)
        {
            // The +1 allows one pixel of spacing per line. A 100 px box with a 19 px font gives 5
            // lines.
            return (richTextBox.Height / (richTextBox.Font.Height + 1));
        }
        public static int GetApproxNumLinesVisible(System.Windows.Forms.TextBox theTextBox)
        {
            return (theTextBox.Height / (theTextBox.Font.Height + 1));
        }
        public static void MoveTextBoxCursorToEnd(System.Windows.Forms.TextBox theTextBox)
        {
            theTextBox.SelectionStart = theTextBox.Text.Length;
            theTextBox.SelectionLength = 0;
        }
        public static bool ReadTwoCommaSeperatedIntsFromTextBox(System.Windows.Forms.TextBox theTextBox, out int val1, out int val2)
        {
            val1 = -99;
            val2 = -99;
            // Returns true if the values are successfully read
            try
            {
                string[] vals = theTextBox.Text.Split(new char[] { ',' });
                if (vals.Length != 2)
                    return false;
                // Trim returns a new string that is discarded here. Parsing relies on int.Parse
                // accepting surrounding whitespace.
                vals[0].Trim();
                vals[1].Trim();
                // Any parse failure, such as an empty part or overflow, is caught below and
                // returns false. val1 may already be set when val2 fails.
                val1 = int.Parse(vals[0]);
                val2 = int.Parse(vals[1]);
                return true;
            }
            catch
            {
            }
            return false;
        }
        public static bool ReadThreeCommaSeperatedIntsFromTextBox(System.Windows.Forms.TextBox theTextBox, out int val1, out int val2, out int val3)
        {
            val1 = -99;
            val2 = -99;
            val3 = -99;
            // Returns true if the values are successfully read
            try
            {
                // Needs exactly three parts, so a trailing comma like "1,2,3," gives four and
                // fails.
                string[] vals = theTextBox.Text.Split(new char[] { ',' });
                if (vals.Length != 3)
                    return false;
                vals[0].Trim();
                vals[1].Trim();
                vals[2].Trim();
                val1 = int.Parse(vals[0]);
                val2 = int.Parse(vals[1]);
                val3 = int.Parse(vals[2]);
                return true;
            }
            catch
            {
            }
            return false;
        }
        public static bool ReadIntegerFromTextBox(System.Windows.Forms.TextBox theTextBox, out int val)
        {
            // Returns true if the value is successfully read
            val = -99;
            try
            {
                // On failure val stays -99, so callers must check the return value rather than
                // val.
                val = int.Parse(theTextBox.Text);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        public static bool ReadDoubleFromTextBox(System.Windows.Forms.TextBox theTextBox, out double val)
        {
            // Returns true if the value is successfully read
            val = -99;
            try
            {
                // Parsing uses the current culture, so the decimal separator depends on system
                // settings.
                val = double.Parse(theTextBox.Text);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }
        // Keep the entered textBox double val in range
        public static void keepTextBox_doubleVal_InRange(System.Windows.Forms.TextBox textBox, double min, double max)
        {
            try
            {
                // Unparsable text is left as it is, because the exception is swallowed.
                double val = double.Parse(textBox.Text);
                bool bChg = false;
                if (val< min)
                {
                    val = min;
                    bChg = true;
                }
                else if( val > max) {
                    val = max;
                    bChg = true;
                }
                if( bChg) {
                    // Rewritten with at least one decimal place and as many more as the bound
                    // has, so a max of 2.75 is shown as "2.75" and a max of 3 as "3.0".
                    textBox.Text = $"{val:0.0##############}";
                }
            }
            catch
            {

            }
        }
        // Keep the entered textBox integer val in range
        public static void keepTextBox_intVal_InRange(System.Windows.Forms.TextBox textBox, int min, int max)
        {
            try
            {
                int val = int.Parse(textBox.Text);
                bool bChg = false;
                if (val < min)
                {
                    val = min;
                    bChg = true;
                }
                else if (val > max)
                {
                    val = max;
                    bChg = true;
                }
                if (bChg)
                {
                    // The text is written only when clamping happened, so the caret is not reset
                    // on every valid keystroke.
                    textBox.Text = $"{val}";
                }
            }
            catch
            {

            }
        }

        // Make the contents of the text box upper case
        public static void MakeTextBoxContents_upperCase(object sender)
        {
            // Expects sender to be a TextBox. Any other type throws InvalidCastException.
            System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)sender;
            // Setting Text moves the caret, so its position is saved first and restored after.
            int cursorPosition = textBox.SelectionStart;

            // Convert text to upper case
            textBox.Text = textBox.Text.ToUpper();

            // Restore cursor position
            textBox.SelectionStart = cursorPosition++;
        }
    }
}
