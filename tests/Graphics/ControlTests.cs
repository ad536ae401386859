using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeZo;
using NorbeRo;
using Tests;
using Xunit;

namespace GraphicsTests
{
    public class ControlTests
    {
        static Bitmap Solid(Color c, int w = 20, int h = 20)
        {
            Bitmap b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        // what the screen shows of the control
        static Bitmap Shot(Control c)
        {
            // Refresh and then pump, so the paint has reached the screen before it is copied.
            c.Refresh();
            UiTestUtil.Pump(100);
            Rectangle r = c.RectangleToScreen(c.ClientRectangle);
            Bitmap b = new Bitmap(r.Width, r.Height);
            // Copies screen pixels, so this needs a display and nothing covering the form.
            using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(r.Location, Point.Empty, r.Size);
            return b;
        }

        static MouseEventArgs Mouse(MouseButtons b, int x, int y, int delta = 0) { return new MouseEventArgs(b, 1, x, y, delta); }

        // Mono raises no MouseEnter for a pointer moved under Xvfb: the control is told as Windows would
        static void Hover(Control c, bool over) { UiTestUtil.Invoke(c, over ? "OnMouseEnter" : "OnMouseLeave", EventArgs.Empty); }

        [Fact]
        public void StyledButton_imagesHoverShapesAndFlashing_andFlags()
        {
            // The first image is drawn normally, the second while hovered; empty text keeps
            // caption pixels off the sampled point.
            var given = new StyledButton(Solid(Color.Red), Solid(Color.Blue)) { Bounds = new Rectangle(10, 10, 100, 40), Text = "" };
            var library = new StyledButton { Bounds = new Rectangle(10, 60, 100, 40), Text = "" };
            Form form = UiTestUtil.ShowForm(given, library);
            try
            {
                Assert.Equal(Color.Red.ToArgb(), Shot(given).GetPixel(50, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), Shot(library).GetPixel(50, 20).ToArgb());   // the blank placeholder
                Hover(given, true);
                TestUtil.WaitFor(() => TestUtil.Field<bool>(given, "m_bMouseIsOverUs"));
                Assert.Equal(Color.Blue.ToArgb(), Shot(given).GetPixel(50, 20).ToArgb());
                Hover(given, false);
                TestUtil.WaitFor(() => !TestUtil.Field<bool>(given, "m_bMouseIsOverUs"));

                var phases = new HashSet<bool>();
                given.StartFlashing();
                // Records each flash state seen until flashing stops by itself; seeing both means
                // it toggled.
                TestUtil.WaitFor(() => { phases.Add(TestUtil.Field<bool>(given, "m_bAlternatingFlashState")); return !TestUtil.Field<bool>(given, "m_bCurrentlyFlashing"); });
                Assert.Equal(2, phases.Count);

                // The second colour is expected inside the shape at the point sampled below.
                given.SetButtonUsesShapesNotImages(Color.White, Color.FromArgb(0, 200, 0), Color.White, Color.White, Color.Yellow, Color.White, 2, Color.Black, 5, 10, 5);
                Assert.Equal(Color.FromArgb(0, 200, 0).ToArgb(), Shot(given).GetPixel(45, 15).ToArgb());
            }
            finally { form.Close(); }

            int flag = -1;
            Assert.True(FlagImageDrawer.GetFlagType_fromText("French", ref flag));
            Assert.Equal(FlagImageDrawer.FLAG_IMAGE_france, flag);
            // Every index below NUM_FLAG_IMAGES must give a bitmap.
            Assert.All(Enumerable.Range(0, FlagImageDrawer.NUM_FLAG_IMAGES), i => Assert.NotNull(FlagImageDrawer.GetFlagImageBitmap(i)));
            using (Bitmap canvas = Solid(Color.Black, 40, 30))
            {
                // The pixels checked below are offsets from the draw origin 2,3.
                using (Graphics g = Graphics.FromImage(canvas)) FlagImageDrawer.DrawFlagImage(g, 2, 3, flag);
                Assert.Equal(Color.White.ToArgb(), canvas.GetPixel(2 + 16, 3 + 10).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), canvas.GetPixel(2 + 20, 3 + 5).ToArgb());
            }
        }

        [Fact]
        public void InfoIcon_tooltips_hoverThenClick()
        {
            var icon = new InfoIcon();
            icon.SetHoverTooltipText("short");
            icon.SetClickTooltipText("long");
            Form form = UiTestUtil.ShowForm(icon);
            try
            {
                // The icon sizes itself to 20 by 20.
                Assert.Equal(new Size(20, 20), icon.Size);
                ToolTip tip = TestUtil.Field<ToolTip>(icon, "m_toolTip");
                Hover(icon, true);
                TestUtil.WaitFor(() => tip.GetToolTip(icon) == "short");
                // A left click swaps in the click text; leaving and entering again brings back the
                // hover text.
                UiTestUtil.Invoke(icon, "OnMouseDown", Mouse(MouseButtons.Left, 5, 5));
                Assert.Equal("long", tip.GetToolTip(icon));
                Hover(icon, false);
                Hover(icon, true);
                TestUtil.WaitFor(() => tip.GetToolTip(icon) == "short");
            }
            finally { form.Close(); }
        }

        // slip: InfoIcon ran InitButton twice, so two timers flashed it at double speed
        [Fact]
        public void InfoIcon_flashesAtTheButtonsOwnRate()
        {
            var icon = new InfoIcon();
            Form form = UiTestUtil.ShowForm(icon);
            try
            {
                icon.StartFlashing();
                UiTestUtil.Pump(700);       // one 200 ms timer toggles at most 4 times
                // The private field is declared on StyledButton, and GetField on a derived type
                // does not return a base class's private fields.
                Assert.True((int)typeof(StyledButton).GetField("m_flashesRemaining", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(icon) >= 6);
            }
            finally { form.Close(); }
        }

        class Renderer : CWImageControlBase
        {
            public int paints;
            public Point click = new Point(-1, -1);
            public Size size;
            public int Wheel { get { return m_wheelMovement; } }
            public override void DrawThePictureControl(PictureBox pictureBox, PaintEventArgs e) { paints++; e.Graphics.Clear(Color.Green); }
            public override void DoLeftMouseClick_onPictureControl(int x, int y, int w, int h) { click = new Point(x, y); size = new Size(w, h); }
        }

        [Fact]
        public void ExtPicBox_drawsThroughItsRenderer_andPassesMouseOn()
        {
            var renderer = new Renderer();
            var box = new ExtPicBox { Bounds = new Rectangle(10, 10, 80, 60), m_imageClass = renderer };
            box.AddEventHandlers();
            Form form = UiTestUtil.ShowForm(box);
            try
            {
                Assert.Equal(Color.Green.ToArgb(), Shot(box).GetPixel(40, 30).ToArgb());
                Assert.True(renderer.paints > 0);
                UiTestUtil.Invoke(box, "OnMouseDown", Mouse(MouseButtons.Left, 30, 20));
                Assert.True(renderer.GetLeftMouseButtonHeld());
                UiTestUtil.Invoke(box, "OnMouseUp", Mouse(MouseButtons.Left, 30, 20));
                Assert.Equal(new Point(30, 20), renderer.click);
                // The renderer is given the box's own 80 by 60 size.
                Assert.Equal(new Size(80, 60), renderer.size);
                // 120 is one wheel notch.
                UiTestUtil.Invoke(box, "OnMouseWheel", Mouse(MouseButtons.None, 5, 5, 120));
                Assert.Equal(120, renderer.Wheel);
                // IsMouseWithinPicBox reads the real cursor, so the cursor is moved rather than an
                // event invoked.
                Cursor.Position = box.PointToScreen(new Point(40, 30));
                TestUtil.WaitFor(() => renderer.IsMouseWithinPicBox());
                // The test passes only if these calls do not throw.
                box.m_imageClass = null;                                           // no renderer yet: the mouse is ignored
                UiTestUtil.Invoke(box, "OnMouseMove", Mouse(MouseButtons.None, 30, 20));
                UiTestUtil.Invoke(box, "OnMouseUp", Mouse(MouseButtons.Left, 30, 20));
            }
            finally { form.Close(); }
        }

        [Fact]
        public void ZoomingPicBox_wheelZooms_dragPansPastTheEdge()
        {
            Bitmap src = Solid(Color.Blue, 100, 100);
            // Columns 0 to 49 are red and 50 to 99 blue, so x 54 sits just past the border and
            // flips with a small shift of the view.
            using (Graphics g = Graphics.FromImage(src)) g.FillRectangle(Brushes.Red, 0, 0, 50, 100);
            var box = new ZoomingPicBox { Bounds = new Rectangle(0, 0, 100, 100) };
            Form form = UiTestUtil.ShowForm(box);
            try
            {
                box.SetSrcImage(src);
                box.SetCroppedPreviewImage_andRedraw();
                Image first = box.Image;
                Func<int, int, Color> px = (x, y) => ((Bitmap)box.Image).GetPixel(x, y);
                Assert.Equal(Color.Blue.ToArgb(), px(54, 50).ToArgb());
                UiTestUtil.Invoke(box, "OnMouseWheel", Mouse(MouseButtons.None, 50, 50, 120));   // in: 90% of the source fills the box
                Assert.Equal(Color.Red.ToArgb(), px(54, 50).ToArgb());
                Assert.Throws<ArgumentException>(() => first.Width);                              // the replaced preview is disposed
                UiTestUtil.Invoke(box, "OnMouseDown", Mouse(MouseButtons.Left, 50, 50));
                UiTestUtil.Invoke(box, "OnMouseMove", Mouse(MouseButtons.Left, 70, 50));
                UiTestUtil.Invoke(box, "OnMouseUp", Mouse(MouseButtons.Left, 70, 50));
                // A 20 px drag to the right shows grey fill beyond the image's left edge.
                Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), px(5, 50).ToArgb());       // panned past the left edge
                Assert.Equal(Color.Red.ToArgb(), px(30, 50).ToArgb());
            }
            finally { form.Close(); }
        }

        [Fact]
        public void GraphAndTimeline_zoomKeepsTheMouseTime_andBoxesAValue()
        {
            DateTime start = new DateTime(2020, 1, 1), end = start.AddSeconds(100);
            // The span halves from 100 s to 50 s; the mouse at 25 of 0 to 100 is a quarter in, so
            // 25 s stays a quarter in: start 25 - 12.5 = 12.5, end 62.5.
            GraphAndTimelineHelper.Zoom_startAndEndTimes_whileKeepingCentred(0.5, ref start, ref end, 0, 100, 25);
            Assert.Equal(new DateTime(2020, 1, 1).AddSeconds(12.5), start);
            Assert.Equal(new DateTime(2020, 1, 1).AddSeconds(62.5), end);

            CImage img = new CImage();
            img.Create(200, 60, 32, new Colour(255, 255, 255));
            GraphAndTimelineHelper.DrawValueText_withRectangularBorder(img, new Font(FontFamily.GenericSansSerif, 9f), "42", 100, 30);
            // The border row is at 18 and the grey fill inside it at 20.
            Assert.Equal(Color.Black.ToArgb(), img.m_Bitmap.GetPixel(100, 18).ToArgb());
            Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), img.m_Bitmap.GetPixel(100, 20).ToArgb());
        }

        [Fact]
        public void ScrollBarPercent_andLEDs()
        {
            var bar = new cwVertScrollBar();
            bar.SetScrollBarPositionFromPercentage(50);
            Assert.InRange(bar.GetPercentagePositionFromTop(), 49.5, 50.5);
            bar.SetScrollBarPositionFromPercentage(100);
            // A WinForms scroll bar can reach only Maximum - LargeChange + 1.
            Assert.Equal(bar.Maximum - bar.LargeChange + 1, bar.Value);        // the bottom
            Assert.Equal(100.0, bar.GetPercentagePositionFromTop());

            bool redraw;
            Colour colour;
            var steady = new LEDstatus { m_ledType = LED_INIDICATOR_TYPE.Green };
            steady.UpdateLED_andGetColorWeShouldRedrawTo(out redraw, out colour);
            Assert.True(redraw);
            Assert.Equal(255, colour.green);
            steady.UpdateLED_andGetColorWeShouldRedrawTo(out redraw, out colour);
            Assert.False(redraw);                                             // a steady LED redraws once

            var flashing = new LEDstatus { m_ledType = LED_INIDICATOR_TYPE.RedQuickFlash };
            var seen = new List<int>();
            DateTime until = DateTime.Now.AddMilliseconds(1500);
            while (DateTime.Now < until)
            {
                flashing.UpdateLED_andGetColorWeShouldRedrawTo(out redraw, out colour);
                if (redraw) seen.Add(colour.red);
                System.Threading.Thread.Sleep(20);
            }
            // Sampled every 20 ms for 1.5 s, the red alternates between 255 and 128.
            Assert.InRange(seen.Count, 3, 6);
            Assert.Equal(new[] { 255, 128, 255 }, seen.Take(3));

            var button = new LEDbutton { Bounds = new Rectangle(10, 10, 100, 20), Text = "x", m_blobColor = Color.Red };
            Form form = UiTestUtil.ShowForm(button);
            try { Assert.Equal(Color.Red.ToArgb(), Shot(button).GetPixel(5, 5).ToArgb()); }
            finally { form.Close(); }
        }

        class Row : BaseGroupBoxLineContents
        {
            public bool destroyed;
            public override void InitGroupBoxLineContents(GroupBox box) { m_pOurGroupBox = box; box.Controls.Add(new Label { Text = m_IDstr }); }
            public override void DestroyGroupBoxLineContents() { destroyed = true; }
        }

        [Fact]
        public void Panels_leftScrollBar_groupBoxRows_progressStages()
        {
            var left = new LeftSidedPanel();
            var cp = (CreateParams)typeof(Control).GetProperty("CreateParams", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(left);
            Assert.NotEqual(0, cp.ExStyle & 0x4000);                          // WS_EX_LEFTSCROLLBAR

            var outer = new Panel { Bounds = new Rectangle(0, 0, 300, 250) };
            var list = new GroupBoxList(outer, false);
            var rows = new[] { "a", "b", "c" }.Select(id => new Row { m_IDstr = id }).ToArray();
            foreach (Row r in rows) list.AddGroupBoxLine_andInitContents(r, "row " + r.m_IDstr, 60, 5, 5);
            // A second row with ID "a" is refused, so the count stays 3.
            list.AddGroupBoxLine_andInitContents(new Row { m_IDstr = "a" }, "again", 60, 5, 5);
            Assert.Equal(3, list.GetNumGroupBoxLine());
            // Rows are 60 high, stacked at 0, 60 and 120, with a 5 px margin: 300 - 2 * 5 = 290
            // wide.
            Assert.Equal(new Rectangle(5, 120, 290, 60), rows[2].m_pOurGroupBox.Bounds);
            list.RemoveGroupBoxLine_withMatchingID("b");
            // Removing b moves c up into its place.
            Assert.Equal(new Rectangle(5, 60, 290, 60), rows[2].m_pOurGroupBox.Bounds);
            Assert.Equal(2, outer.Controls.Count);
            list.RemoveAllGroupboxLines();
            Assert.Empty(outer.Controls.Cast<Control>());
            Assert.True(rows[0].destroyed && rows[2].destroyed);

            var bar = new ProgressPanelBar { Bounds = new Rectangle(0, 0, 305, 30) };
            bar.SetUpProgressPanelBar(new List<string> { "one", "two", "three" }, 2, Color.Green, Color.Yellow, Color.Gray, Color.White, Color.Black, Color.Black, new Font(FontFamily.GenericSansSerif, 8f));
            TextBox[] boxes = bar.Controls.Cast<TextBox>().ToArray();
            // 305 / 3 = 101 each, the 2 left over unused.
            Assert.Equal(new[] { 0, 101, 202 }, boxes.Select(b => b.Left));
            Assert.All(boxes, b => Assert.Equal(101, b.Width));
            Assert.Equal(new[] { Color.Green, Color.Yellow, Color.Gray }, boxes.Select(b => b.BackColor));
        }

        [Fact]
        public void TextControls_logBoxExtTextBoxAutoHeightFormLineListView()
        {
            // Room for about three lines of text at this font; the loop below works it out from
            // the actual font height.
            var log = new LogBox { Bounds = new Rectangle(0, 0, 300, 10 + 3 * 13), Font = new Font(FontFamily.GenericSansSerif, 8f) };
            var auto = new AutoHeightTextBox { Bounds = new Rectangle(0, 100, 200, 20) };
            var list = new ExtendedListView { Bounds = new Rectangle(0, 150, 300, 100), View = View.Details };
            Form form = UiTestUtil.ShowForm(log, auto, list);
            try
            {
                int lines = (log.Height - 10) / log.Font.Height;
                // Two more messages than fit, the last in red.
                for (int i = 0; i < lines + 2; i++) log.AddLogMessage("m" + i, i == lines + 1 ? TextColour.red : TextColour.black);
                Assert.DoesNotContain("m0", log.Text);                             // only what fits is kept
                Assert.Contains(": m" + (lines + 1), log.Text);                    // time-stamped
                log.Select(log.Text.LastIndexOf("m" + (lines + 1)), 2);
                Assert.Equal(Color.Red.ToArgb(), log.SelectionColor.ToArgb());

                int oneLine = auto.Height;
                auto.Text = "a\r\nb\r\nc";
                Assert.True(auto.Height > oneLine * 2);
                // The height grows with the lines but the width stays as set.
                Assert.Equal(200, auto.Width);                                     // the border is not added on

                list.Columns.Add("A", 100); list.Columns.Add("B", 100); list.Columns.Add("C", 100);
                list.Width = 500;
                list.AdjustAllColumnWidths_coExactlyFillsOuterRect();
                // Three columns of 166 fill 498 of the 500 pixels.
                Assert.Equal(new[] { 166, 166, 166 }, list.Columns.Cast<ColumnHeader>().Select(c => c.Width));
            }
            finally { form.Close(); }

            using (Bitmap canvas = Solid(Color.White, 200, 40))
            using (Graphics g = Graphics.FromImage(canvas))
            {
                // Draws from 10,20 across 100 px, so 60,20 lies on the line.
                new FormLine(new PaintEventArgs(g, new Rectangle(0, 0, 200, 40)), 10, 20, 100, -5);
                Assert.Equal(SystemColors.ControlDark.ToArgb(), canvas.GetPixel(60, 20).ToArgb());

                // Mono paints a TextBox natively, so its OnPaint is called as Windows would
                var ext = new ExtTextBox { Size = new Size(200, 40), Text = "WWW", TextAlign = HorizontalAlignment.Right, m_bHasBorder = true, m_borderColor = Color.Blue };
                g.Clear(Color.White);
                UiTestUtil.Invoke(ext, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 200, 40)));
                Assert.Equal(Color.Blue.ToArgb(), canvas.GetPixel(0, 5).ToArgb());
                // Looks for dark pixels between x0 and x1 in rows 2 to 16.
                Func<int, int, bool> inked = (x0, x1) => Enumerable.Range(x0, x1 - x0).Any(x => Enumerable.Range(2, 15).Any(y => canvas.GetPixel(x, y).R < 128 && canvas.GetPixel(x, y).B < 128));
                Assert.True(inked(150, 199));
                // Right aligned, "WWW" leaves the left half blank.
                Assert.False(inked(2, 100));

                g.Clear(Color.White);
                var lv = new ExtendedListView();
                lv.DrawCustomCellColouredText(g, new Rectangle(0, 0, 100, 20), "WW", Color.Red, ExtendedListView.CELLTEXT_alignLeft);
                // The red text should appear between x 8 and 37.
                Assert.Contains(Enumerable.Range(8, 30).SelectMany(x => Enumerable.Range(0, 20).Select(y => canvas.GetPixel(x, y))), c => c.R > 200 && c.G < 80);

                bool painted = false;
                var combo = new ExtComboBox();
                combo.Paint += (s, e) => painted = true;
                UiTestUtil.Invoke(combo, "OnPaint", new PaintEventArgs(g, Rectangle.Empty));     // draws nothing
                Assert.False(painted);
            }
        }
    }
}
