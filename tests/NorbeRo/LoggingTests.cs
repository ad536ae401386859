using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NorbeRo;
using Xunit;

namespace NorbeRoTests
{
    [Collection("ProcessWideState")]    // current directory, Globals.m_platformType
    public class LoggingTests
    {
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "norbero_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Opens the file as an RTF reader does and gives the colour of the given text.
        static Color ColourOf(string rtfPath, string text)
        {
            using (RichTextBox box = new RichTextBox())
            {
                box.Rtf = File.ReadAllText(rtfPath);
                int at = box.Text.IndexOf(text);
                Assert.True(at >= 0, text + " not in " + box.Text);
                box.Select(at, text.Length);
                return box.SelectionColor;
            }
        }

        [Fact]
        public void DirectLogger_writesEachLineInItsColour_andToTheScreenList()
        {
            Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
            string dir = NewDir();
            CRtfLogger logger = new CRtfLogger(false, dir, "direct.rtf");
            logger.WriteLog(TextColour.red, "braces {x} and \\ slash");
            logger.WriteLog(TextColour.blue, "café");
            logger.CloseDownLogger();

            string file = Path.Combine(dir, "direct.rtf");
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ColourOf(file, "braces {x} and \\ slash").ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), ColourOf(file, "café").ToArgb());
            Assert.Equal(new[] { "Started logger", "braces {x} and \\ slash", "café" },
                logger.m_screenMessageList.m_messageList.ConvertAll(m => m.m_message));
            Assert.Equal(TextColour.blue, logger.m_screenMessageList.m_messageList[2].m_textColour);
        }

        [Fact]
        public void CachedLogger_appendsEachBatch_andTheFileStaysReadable()
        {
            Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
            string dir = NewDir();
            string file = Path.Combine(dir, "cached.rtf");
            CRtfLogger logger = new CRtfLogger(true, dir, "cached.rtf");
            logger.WriteLog(TextColour.darkGreen, "first batch");
            Assert.False(File.Exists(file));    // held in the cache until the next dump
            WaitFor(file, "first batch");
            Assert.Equal(Color.FromArgb(0, 100, 0).ToArgb(), ColourOf(file, "first batch").ToArgb());

            logger.WriteLog(TextColour.orange, "second batch");
            WaitFor(file, "second batch");
            logger.WriteLog(TextColour.black, "logged just before closing");
            logger.CloseDownLogger();
            Assert.Equal(Color.FromArgb(255, 165, 0).ToArgb(), ColourOf(file, "second batch").ToArgb());
            using (RichTextBox box = new RichTextBox())
            {
                box.Rtf = File.ReadAllText(file);
                Assert.Equal(new[] { "Started logger", "first batch", "second batch", "logged just before closing" }, box.Lines);
            }
        }

        [Fact]
        public void OffWinforms_linesGoOnlyToTheScreenList()
        {
            Globals.m_platformType = Globals.PLATFORM_TYPE.CE;
            string dir = NewDir();
            CRtfLogger logger = new CRtfLogger(false, dir, "ce.rtf");
            logger.WriteLog(TextColour.black, "screen only");
            Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
            Assert.Equal("screen only", logger.m_screenMessageList.m_messageList[1].m_message);
            Assert.Empty(Directory.GetFiles(dir));
        }

        static void WaitFor(string file, string text)
        {
            for (int i = 0; i < 50 && !(File.Exists(file) && File.ReadAllText(file).Contains(text)); i++)
                Thread.Sleep(100);
        }
    }
}
