using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using LordeZo;
using NorbeRo;
using Tests;
using Xunit;

namespace GraphicsTests
{
    public class ImageTests
    {
        static Color Px(CImage im, int x, int y) { return im.m_Bitmap.GetPixel(x, y); }

        /// <summary>
        /// CallerLineNumber puts the assert's own line in the failure message; the default
        /// tolerance of 2 allows for rounding when drawing.
        /// </summary>
        static void AssertRgb(int r, int g, int b, Color c, int tol = 2, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Assert.True(Math.Abs(c.R - r) <= tol && Math.Abs(c.G - g) <= tol && Math.Abs(c.B - b) <= tol, "line " + line + ": got " + c);
        }

        static CImage Filled(int w, int h, Colour col)
        {
            CImage im = new CImage();
            im.Create(w, h, 32, col);
            return im;
        }

        // LoadImage puts "../" before the path: this walks from the current folder's parent to the root.
        static string LoadPath(string absPath)
        {
            string parent = Path.GetDirectoryName(Environment.CurrentDirectory);
            int depth = parent.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Length;
            return string.Concat(Enumerable.Repeat("../", depth)) + absPath.TrimStart('/');
        }

        static string SavePng(string dir, string name, int w, int h, Color col)
        {
            string path = Path.Combine(dir, name);
            // A 24-bit file, so loading has to turn it into the 32-bit image checked later.
            using (Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(b)) g.Clear(col);
                b.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void CImage_drawsBlitsScalesRotatesCutsShadesAndSaves()
        {
            // Blue ground, red top-left quadrant, green ellipse bottom-right, yellow triangle
            // top-right and a white line across the lower left; each probe below sits inside one
            // region.
            CImage img = Filled(20, 20, new Colour(0, 0, 255));
            img.DrawRect(new Colour(255, 0, 0), new CRect(0, 0, 10, 10), true);
            img.DrawElipse(new Colour(0, 255, 0), new CRect(10, 10, 20, 20), true);
            img.DrawPoly(new Colour(255, 255, 0), new[] { new Point(12, 0), new Point(19, 0), new Point(19, 7) }, true);
            img.DrawLine(new CLine(0, 15, 9, 15), new Colour(255, 255, 255));
            AssertRgb(255, 0, 0, Px(img, 5, 5));
            AssertRgb(0, 255, 0, Px(img, 15, 15));
            AssertRgb(255, 255, 0, Px(img, 18, 2));
            AssertRgb(255, 255, 255, Px(img, 5, 15));

            // Mirroring moves the red x 0-10 to x 10-20; a clockwise quarter turn moves the
            // top-left quadrant to the top-right, so (15,5) turns red in both.
            AssertRgb(255, 0, 0, Px(img.CreateMirroredCImage(), 15, 5));           // mirror
            AssertRgb(255, 0, 0, Px(img.CreateRotatedCImage(90), 15, 5));          // a quarter turn clockwise
            CImage onto = Filled(20, 20, new Colour(0, 0, 0));
            img.BlitOntoDest(onto, 0, 0, 20, 20, 0, 0, 20, 20, CImage.MIRROREDSTATEon);
            AssertRgb(255, 0, 0, Px(onto, 15, 5));
            // The unmirrored blit overwrites the mirrored one, so red returns to (5,5); (5,18) is
            // below the white line and left of the ellipse, so it stays blue.
            img.BlitOntoDest(onto, 0, 0, 20, 20, 0, 0, 20, 20, CImage.MIRROREDSTATEoff);
            AssertRgb(255, 0, 0, Px(onto, 5, 5));
            AssertRgb(0, 0, 255, Px(onto, 5, 18));
            // At double size red covers 0-20, and (22,5) maps back to (11,2.5), left of the
            // triangle's edge at x 14.5 on that row, so it is blue.
            CImage big = CImage.Create32bitImageScaledToSize(img, 40, 40);
            AssertRgb(255, 0, 0, Px(big, 18, 18));
            AssertRgb(0, 0, 255, Px(big, 22, 5));
            // The 10 x 10 cut starting at (10,10) has the ellipse's centre at (5,5).
            CImage cut = img.CreateSubImage(10, 10, 10, 10);
            Assert.Equal(10, cut.GetWidth());
            AssertRgb(0, 255, 0, Px(cut, 5, 5));

            // the black transparent key keeps the destination; alpha 0.5 blends
            CImage dest = Filled(10, 10, new Colour(0, 0, 255));
            CImage keyed = Filled(10, 10, new Colour(0, 0, 0));
            keyed.DrawRect(new Colour(255, 255, 255), new CRect(3, 3, 7, 7), true);
            keyed.BlitOntoDest(dest, 0, 0);
            AssertRgb(0, 0, 255, Px(dest, 1, 1));
            AssertRgb(255, 255, 255, Px(dest, 5, 5));
            CImage half = Filled(10, 10, new Colour(255, 0, 0));
            half.m_alphaLevel = 0.5f;
            half.BlitOntoDest(dest, 0, 0);
            // Half red over blue: 0.5 x 255 + 0.5 x 0 is about 128 for red and for blue, hence the
            // wider tolerance of 3.
            AssertRgb(128, 0, 128, Px(dest, 1, 1), 3);

            CImage grey = Filled(4, 4, new Colour(100, 100, 100));
            CImage.ShadeImage(grey, new ShadedImageColour(1.5, 1.5, 1.5, 20, 20, 20));
            // 180 matches (100 + 20) x 1.5 for each channel.
            AssertRgb(180, 180, 180, Px(grey, 1, 1));
            Bitmap shaded = CImage.GetShadedBitmapImage(Filled(4, 4, new Colour(100, 100, 100)).m_Bitmap, new ShadedImageColour(1.5, 1.5, 1.5, 20, 20, 20));
            // Forcing collection and finalizers clears the unreferenced temporary CImage before
            // its bitmap's result is read.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            AssertRgb(180, 180, 180, shaded.GetPixel(1, 1));                       // the collected wrapper leaves it alone
            CImage toColour = Filled(4, 4, new Colour(100, 100, 100));
            CImage.RecolourCImage(ref toColour, new Colour(200, 0, 0));
            AssertRgb(220, 20, 20, Px(toColour, 1, 1));
            CImage coloured = Filled(4, 4, new Colour(90, 30, 60));
            // (90 + 30 + 60) / 3 = 60 for every channel.
            AssertRgb(60, 60, 60, Px(CImage.GetGreyedCopyOfCImage(ref coloured), 1, 1));

            CImage text = Filled(60, 20, new Colour(255, 255, 255));
            text.DrawText("WWW", 0, 0, new Font(FontFamily.GenericSansSerif, 12f));
            // A single dark pixel anywhere is enough to prove the text was drawn.
            Assert.Contains(Enumerable.Range(0, 60 * 20).Select(i => Px(text, i % 60, i / 60)), c => c.R < 100);

            string dir = TestUtil.NewTempDir();
            string jpg = Path.Combine(dir, "saved.jpg");
            Assert.True(img.SaveImage(jpg));
            CImage loaded = null;
            CImage.LoadImage(ref loaded, LoadPath(jpg));
            Assert.Equal(20, loaded.GetWidth());
            // JPEG is lossy, hence the tolerance of 12; the format check below shows the .jpg name
            // really chose JPEG.
            AssertRgb(255, 0, 0, Px(loaded, 4, 4), 12);
            Assert.Equal(ImageFormat.Jpeg.Guid, Image.FromFile(jpg).RawFormat.Guid);
        }

        [Fact]
        public void MotionDetector_angleFollowsAMovingBar()
        {
            MotionDetector md = new MotionDetector();
            Func<int, Bitmap> frame = barX =>
            {
                Bitmap bmp = new Bitmap(64, 48, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Black);
                    if (barX >= 0) g.FillRectangle(Brushes.White, barX, 0, 8, 48);
                }
                return bmp;
            };
            int angle;
            // The first frame has nothing to compare with, so there is no angle.
            md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(frame(-1));
            Assert.False(md.GetMotionAngle(out angle));
            md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(frame(48));   // bar appears right
            Assert.True(md.GetMotionAngle(out angle));
            Assert.InRange(angle, -70, -30);                                        // right is negative
            md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(frame(48));
            Assert.False(md.GetMotionAngle(out angle));                             // no change, no angle
            md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(frame(-1));
            md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(frame(8));    // bar appears left
            Assert.True(md.GetMotionAngle(out angle));
            Assert.InRange(angle, 30, 70);
        }

        // ---- slips ----

        [Fact]
        public void LoadImage_givesA32bitImageOfTheAskedSize_andRecolouringKeepsItOpaque()
        {
            string dir = TestUtil.NewTempDir();
            string png = SavePng(dir, "grey.png", 10, 10, Color.FromArgb(255, 100, 100, 100));
            CImage img = null;
            CImage.LoadImage(ref img, LoadPath(png), 20, 20);
            Assert.Equal(new Size(20, 20), img.m_Bitmap.Size);
            Assert.Equal(32, Image.GetPixelFormatSize(img.m_Bitmap.PixelFormat));
            Assert.Equal(20, img.GetWidth());

            CImage.RecolourCImage(ref img, new Colour(200, 0, 0));
            Color c = Px(img, 5, 5);
            // Recolouring must keep alpha at 255.
            Assert.Equal(255, c.A);
            AssertRgb(220, 20, 20, c);

            // The first byte of each group lands in blue, so the bytes run blue, green, red,
            // alpha.
            img.CopyRawBytesIntoCImage(Enumerable.Repeat(new byte[] { 255, 0, 0, 255 }, 20 * 20).SelectMany(b => b).ToArray());
            AssertRgb(0, 0, 255, Px(img, 19, 19));                                  // four bytes a pixel, as from a 24-bit file
        }

        [Fact]
        public void ImageFromBitmap_canBeCopiedAndMirrored_withoutAMessageBox()
        {
            Bitmap bmp = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(bmp)) { g.Clear(Color.Blue); g.FillRectangle(Brushes.Red, 0, 0, 5, 10); }
            CImage mirrored = null;
            var boxes = UiTestUtil.WithMessageBoxesClosed(() => mirrored = CImage.CreateCImageFromBitmap(bmp).CreateMirroredCImage());
            Assert.Empty(boxes);
            // The red left half (x 0-5) ends up on the right, so (8,5) is red.
            AssertRgb(255, 0, 0, Px(mirrored, 8, 5));
        }

        [Fact]
        public void CopyToPictureBox_noStretching_keepsTheImageSize()
        {
            CImage red = Filled(10, 10, new Colour(255, 0, 0));
            using (var box = new System.Windows.Forms.PictureBox { Size = new Size(50, 50) })
            using (Bitmap target = new Bitmap(50, 50))
            using (Graphics g = Graphics.FromImage(target))
            {
                g.Clear(Color.White);
                // Unstretched the 10 x 10 image leaves (30,30) white; the stretched copy fills the
                // 50 x 50 box and turns it red.
                red.CopyCImageToPictureBox_noStretching(box, 0, 0, g, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
                Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), target.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), target.GetPixel(30, 30).ToArgb());
                red.CopyCImageToPictureBox(box, 0, 0, g, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
                Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), target.GetPixel(30, 30).ToArgb());
            }
        }

        [Fact]
        public void MotionDetector_afterASizeChange_comparesOnlyNewSizeFrames()
        {
            MotionDetector md = new MotionDetector();
            int angle = 0;
            var boxes = UiTestUtil.WithMessageBoxesClosed(() =>
            {
                // Two blank 64 x 48 frames then a 32 x 32 one: the size change must neither
                // compare across sizes nor show a box, and gives no angle.
                md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(new Bitmap(64, 48));
                md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(new Bitmap(64, 48));
                md.GiveNewImageToMoitionDetector_andUpdateMotionDetection(new Bitmap(32, 32));
                Assert.False(md.GetMotionAngle(out angle));
            });
            Assert.Empty(boxes);
        }
    }
}
