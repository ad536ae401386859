using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LordeZo;
using NorbeRo;
using Tests;
using Xunit;

namespace GraphicsTests
{
    /// <summary>
    /// Each test shows a real form at the top-left corner and reads back screen, cursor or control
    /// state, so it needs a desktop session.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void ScreenStuff_monitorsKeepingARectOnScreen_andCaptures()
        {
            // The first screen's working area is the reference: monitor 0 must return it, and an
            // index past the end returns a rect with all four fields iNOTSET instead of throwing.
            Rectangle work = Screen.AllScreens[0].WorkingArea;
            Assert.Equal(Screen.AllScreens.Length, ScreenStuff.GetNumScreens());
            Assert.Equal(work, ScreenStuff.GetNthMonitorRect(0));
            Assert.Equal(new Rectangle(Globals.iNOTSET, Globals.iNOTSET, Globals.iNOTSET, Globals.iNOTSET), ScreenStuff.GetNthMonitorRect(5));

            CRect moved;
            // The 100 x 100 rect sticks out 50 px past the bottom-right corner, so it should slide
            // back by 50 each way to (Right-100, Bottom-100, Right, Bottom) without being resized.
            ScreenStuff.Adjust_controlRECT_to_beFullyInsideNearestMonitor(new CRect(work.Right - 50, work.Bottom - 50, work.Right + 50, work.Bottom + 50), out moved, false);
            Assert.Equal(new[] { work.Right - 100, work.Bottom - 100, work.Right, work.Bottom }, new[] { moved.left, moved.top, moved.right, moved.bottom });

            // ShowForm puts the form at screen (0,0), so its centre in form coordinates is also
            // its centre in the capture; the red fill is what that pixel is checked for.
            Form form = UiTestUtil.ShowForm();
            form.BackColor = Color.Red;
            form.Refresh();
            // Gives the red repaint time to reach the screen before it is captured.
            UiTestUtil.Pump(200);
            // The capture is given a relative path, so the current directory moves to the temp
            // folder's parent; the finally restores it for later tests.
            string oldDir = Directory.GetCurrentDirectory();
            try
            {
                // a doubled slash in a relative path becomes one separator
                string dir = TestUtil.NewTempDir();
                Directory.SetCurrentDirectory(Path.GetDirectoryName(dir));
                ScreenStuff.CaptureScreen(Path.GetFileName(dir) + "//screen.jpg");
                using (Bitmap shot = new Bitmap(Path.Combine(dir, "screen.jpg")))
                {
                    // The capture covers the screen's full Bounds, not just the working area
                    // compared above.
                    Assert.Equal(Screen.AllScreens[0].Bounds.Size, shot.Size);
                    Color c = shot.GetPixel(form.Width / 2, form.Height / 2);
                    Assert.True(c.R > 200 && c.G < 60 && c.B < 60, c.ToString());
                }
                ScreenStuff.CaptureScreenshotOfForm(form, Path.GetFileName(dir) + "//form.png");
                using (Bitmap shot = new Bitmap(Path.Combine(dir, "form.png")))
                    Assert.Equal(form.Size, shot.Size);
                // Exactly the two images, with no stray file made from the doubled slash.
                Assert.Equal(2, Directory.GetFiles(dir).Length);
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(dir), Path.GetFileName(dir) + "*"));    // no "dir\\name" file
            }
            finally { form.Close(); Directory.SetCurrentDirectory(oldDir); }
        }

        [Fact]
        public void CellsCursorsListViewAndTextBoxes()
        {
            // Cell (column 1, row 3): inserting a row at 2 moves every row from 2 onwards down
            // one, so row 3 becomes 4; deleting column 1 moves column 1 to 0.
            var cell = CoordinatesFuncs.Point_to_TableLayoutPanelCellPosition(new Point(1, 3));
            Assert.Equal(new Point(1, 4), CoordinatesFuncs.TableLayoutPanelCellPosition_to_Point(
                CoordinatesFuncs.IncrementOrDecrementCell_RowOrColumn_ifAtGivenPosOrOnwards(cell, 2, INSERT_DELETE_TYPE.insertRow, 5, 6)));
            Assert.Equal(0, CoordinatesFuncs.IncrementOrDecrementCell_RowOrColumn_ifAtGivenPosOrOnwards(cell, 1, INSERT_DELETE_TYPE.deleteColumn, 5, 6).Column);

            var text = new TextBox { Multiline = true, Bounds = new Rectangle(0, 0, 200, 100), Text = "ab\ncd\nef" };
            var view = new ListView { View = View.Details, Bounds = new Rectangle(0, 120, 200, 100) };
            Form form = UiTestUtil.ShowForm(text, view);
            try
            {
                CursorHelper.SetCursorTo_grabberHand(form);
                Assert.Equal(Cursors.Hand, form.Cursor);
                Assert.False(CursorHelper.AreUsingDefaultMouseCursor(form));
                CursorHelper.SetCursorToDefaultPointer(form);
                Assert.True(CursorHelper.AreUsingDefaultMouseCursor(form));
                Bitmap arrow = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(arrow)) { g.Clear(Color.White); g.FillRectangle(Brushes.Black, 4, 4, 8, 8); }
                CursorHelper.SetCursor_toTransparentVersionOfBitmap(form, arrow);
                Assert.False(CursorHelper.AreUsingDefaultMouseCursor(form));
                // The assert reads the caller's bitmap, so the white background at (0,15) is
                // expected to become fully transparent in that same bitmap.
                Assert.Equal(0, arrow.GetPixel(0, 15).A);

                Point at = text.GetPositionFromCharIndex(4);
                int line = -1, column = -1;
                TextBoxHelper.GetColumnAndLineNumberClicked_inTextBox(text, new MouseEventArgs(MouseButtons.Left, 1, at.X + 1, at.Y + 2, 0), ref line, ref column);
                Assert.Equal(new[] { 1, 1 }, new[] { line, column });
                Assert.Equal("cd", TextBoxHelper.GetNthLineFromMultilineTextBox(text, 1));
                TextBoxHelper.MoveTextBoxCursorToEnd(text);
                Assert.Equal(text.Text.Length, text.SelectionStart);
                int a, b;
                text.Text = " 3, 4";
                // Whitespace around a number is accepted; a semicolon is not a separator, so that
                // text fails.
                Assert.True(TextBoxHelper.ReadTwoCommaSeperatedIntsFromTextBox(text, out a, out b));
                Assert.Equal(new[] { 3, 4 }, new[] { a, b });
                text.Text = "3;4";
                Assert.False(TextBoxHelper.ReadTwoCommaSeperatedIntsFromTextBox(text, out a, out b));

                view.Columns.Add("A"); view.Columns.Add("B");
                var rows = new List<StringList> { new StringList { strings = { "1", "one" } }, new StringList { strings = { "2", "two" } } };
                // Each StringList becomes one row: its first string is the item text and its
                // second is subitem 1.
                FormStuff.FillListViewControl_from_ListOfStringLists(view, ref rows);
                Assert.Equal(new[] { "1/one", "2/two" }, view.Items.Cast<ListViewItem>().Select(i => i.Text + "/" + i.SubItems[1].Text));
            }
            finally { form.Close(); }
        }

        [Fact]
        public void ComboBoxesAndMessageBoxes()
        {
            var combo = new ComboBox();
            Form form = UiTestUtil.ShowForm(combo);
            try
            {
                ComboBoxHelper.FillComboBoxFromStringList(combo, new List<string> { "COM1", "COM3" });
                Assert.Equal(2, ComboBoxHelper.GetNumItems(combo));
                string chosen;
                // Filling selects nothing, so there is no selected text yet.
                Assert.False(ComboBoxHelper.GetSelectedText(combo, out chosen));
                Assert.True(ComboBoxHelper.SelectComboBoxEntry_withMatchingText(combo, "COM3"));
                Assert.True(ComboBoxHelper.GetSelectedText(combo, out chosen));
                Assert.Equal("COM3", chosen);
                // A missing entry returns false but still leaves the first entry selected.
                Assert.False(ComboBoxHelper.SelectComboBox_matchingTextEntry_elseSelectFirst(combo, "COM9"));
                Assert.Equal("COM1", combo.Text);
                ComboBoxHelper.UnselectAnyEntry(combo);
                Assert.Equal(-1, combo.SelectedIndex);
            }
            finally { form.Close(); }

            bool answer = false;
            // One box per call; the button name decides what DoYesNoMessageBox returns.
            Assert.Single(UiTestUtil.WithMessageBoxesClosed(() => answer = MessageBoxHelper.DoYesNoMessageBox("sure?"), "Yes"));
            Assert.True(answer);
            UiTestUtil.WithMessageBoxesClosed(() => answer = MessageBoxHelper.DoYesNoMessageBox("sure?"), "No");
            Assert.False(answer);
            Assert.Single(UiTestUtil.WithMessageBoxesClosed(() => MessageBoxHelper.DoTopMostMessageBox("hello")));
            bool done = false;
            // The first call sets done, so two calls together open only one box.
            Assert.Single(UiTestUtil.WithMessageBoxesClosed(() => { FormStuff.DoOneTimeOnly_errorMessageBox(ref done, "once"); FormStuff.DoOneTimeOnly_errorMessageBox(ref done, "once"); }));
        }
    }
}
