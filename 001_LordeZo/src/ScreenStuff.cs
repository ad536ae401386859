/*
 * Tracks the working areas of the attached monitors, sorted left to right, and fits rectangles
 * onto them; it also switches display mode through DisplaySwitch.exe and saves screenshots. Each
 * public monitor query calls RefreshMonitorList first, so results follow the current
 * Screen.AllScreens. The static array and count are shared by all queries, and only the first
 * m_numMonitors entries hold current rectangles.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using NorbeRo;

namespace LordeZo
{
    public class ScreenStuff
    {
        /// <summary>
        /// Fixed capacity of the monitor array, which is allocated once with this many slots.
        /// </summary>
        const int MAX_MONITORS = 8;
        private static Rectangle[] m_monitorRectArr;
        private static int m_numMonitors;

        /// <summary>
        /// Allocates the array on first use, then copies each screen's working area into it and
        /// sorts the entries by left edge.
        /// </summary>
        private static void RefreshMonitorList()
        {
            if(m_monitorRectArr == null)
            {
                m_monitorRectArr = new Rectangle[MAX_MONITORS];

                for (int i = 0; i<MAX_MONITORS; i++)
                {
                    m_monitorRectArr[i] = new Rectangle();
                }
            }

            Screen[]    screens =   Screen.AllScreens;
            m_numMonitors =  screens.Length;
            for (int i = 0; i < m_numMonitors; i++)
            {
                Screen screen = screens[i];
                m_monitorRectArr[i] = screen.WorkingArea; // excludes e.g. the windows taskbar!
            }

            SortMonitorRectArray();
        }

        /// <summary>
        /// Bubble sort on the Left edge, ascending, which stops after a pass with no swaps.
        /// Example: Lefts 1920, 0, -1280 become 0, -1280, 1920 after pass one and -1280, 0, 1920
        /// after pass two, and pass three breaks.
        /// </summary>
        private static void SortMonitorRectArray()
        {
            for(int i=0; i<m_numMonitors; i++)
            {
                bool    bHaveMovedOne = false;
                for(int j=0; j< m_numMonitors-1; j++)
                {
                    if(m_monitorRectArr[j].Left > m_monitorRectArr[j+1].Left)
                    {
                        bHaveMovedOne = true;
                        CCommon.SwapRectangles(ref m_monitorRectArr[j], ref m_monitorRectArr[j+1]);
                    }
                }

                if(!bHaveMovedOne)
                {
                    break;
                }
            }
        }




        public static int GetNumScreens()
        {
            RefreshMonitorList();
            return m_numMonitors;
        }

        /// <summary>
        /// Returns the leftmost monitor's working area after sorting, which is not necessarily the
        /// primary monitor.
        /// </summary>
        public static Rectangle GetMainTableMonitorRect()
        {
            RefreshMonitorList();
            return m_monitorRectArr[0];
        }

        /// <summary>
        /// An index outside 0 to count-1 returns a fresh rectangle passed through
        /// CCommon.SetRectangletoNotSet instead of throwing.
        /// </summary>
        public static Rectangle GetNthMonitorRect(int n)
        {
            RefreshMonitorList();

            if (n>=0 && n<m_numMonitors)
            {
                return m_monitorRectArr[n];
            }
            else
            {
                var q2 = new Rectangle();//we want something that at least compiles without warning
                CCommon.SetRectangletoNotSet(ref q2);
                return q2;
            }
        }


        /// <summary>
        /// Copies the sorted working areas into a new array whose length is exactly the monitor
        /// count.
        /// </summary>
        public static Rectangle[] GetAllMonitorRects()
        {
            int             numScreens      =   GetNumScreens();
            Rectangle[]     rectArr         =   new Rectangle[numScreens];

            for(int i=0; i<numScreens; i++)
            {
                rectArr[i] = GetNthMonitorRect(i);
            }

            return rectArr;
        }



        // given the rect of a control (which may be off a screen) , and a list of rects of screen monitors in the system, 
    // if the control is off screen, it returns the control's rect with adjusted rect to be i the nearest screen
    public static void Adjust_controlRECT_to_beFullyInsideNearestMonitor(CRect originalRect, out CRect adjustedRect, bool bShouldShrinkIfNeeded)
    {
        // Picks the monitor with the largest overlap with originalRect. The first monitor seeds
        // the choice and ties keep the earlier one, so a rectangle that touches no monitor goes to
        // the leftmost.
        CRect[] monitorRects = CRect.rectangleArr_toCRectArr(GetAllMonitorRects());
        int bestMonitorSoFar = -99;
        double bestOverlapSoFar = 0;
        for (int i = 0; i < monitorRects.Length; i++)
        {
            CRect thisMonitorRect = monitorRects[i];
            double thisOverlap = CRect.GetOverlapBetween_CRects(originalRect, thisMonitorRect);
            if ((bestMonitorSoFar == -99) || (thisOverlap > bestOverlapSoFar))
            {
                bestMonitorSoFar = i; bestOverlapSoFar = thisOverlap;
            }
        }

        CRect nearestMonitorRect = monitorRects[bestMonitorSoFar];
        Adjust_originalRect_toBe_insideGivenMonitorRect_asMuchAsPoss(originalRect, nearestMonitorRect, out adjustedRect, bShouldShrinkIfNeeded);
    }

    /// <summary>
    /// Shrinks first if asked, then shifts horizontally and vertically. The right-edge check runs
    /// after the left-edge one, so a rectangle still wider than the monitor ends right-aligned with
    /// its left edge outside; vertically the top check runs last, so the top edge wins.
    /// </summary>
    public static void Adjust_originalRect_toBe_insideGivenMonitorRect_asMuchAsPoss(CRect originalRect, CRect monitorRect, out CRect adjustedRect, bool bShouldShrinkIfNeeded)
    {
        adjustedRect = new CRect(originalRect);

        // RESIZE ORIGINAL RECT IF IT IS BIGGER THAN THE TARGET MONITOR
        if (bShouldShrinkIfNeeded)
        {
            if (adjustedRect.Width() > monitorRect.Width()) { adjustedRect.right = adjustedRect.left + monitorRect.Width(); }
            if (adjustedRect.Height() > monitorRect.Height()) { adjustedRect.bottom = adjustedRect.top + monitorRect.Height(); }
        }

        // REPOSITION  orig RECT TO BE INSIDE TARGET MONITOR
        if (adjustedRect.left < monitorRect.left)
        {
            // Example: monitor left 0 and rectangle left -100 give dx = 100, the distance that
            // brings the left edges level.
            int dx = monitorRect.left - adjustedRect.left;
            adjustedRect = CRect.GetOffsettedRect(adjustedRect, dx, 0);
        }
        if (adjustedRect.right > monitorRect.right)
        {
            // dx is negative here; for example, monitor right 1920 and rectangle right 2000 give
            // dx = -80.
            int dx = -(adjustedRect.right - monitorRect.right);
            adjustedRect = CRect.GetOffsettedRect(adjustedRect, dx, 0);
        }

        if (adjustedRect.bottom > monitorRect.bottom)
        {
            int dy = -(adjustedRect.bottom - monitorRect.bottom);
            adjustedRect = CRect.GetOffsettedRect(adjustedRect, 0, dy);
        }
        if (adjustedRect.top < monitorRect.top)
        {
            int dy = monitorRect.top - adjustedRect.top;
            adjustedRect = CRect.GetOffsettedRect(adjustedRect, 0, dy);
        }

    }


        /// <summary>
        /// DisplaySwitch /extend spreads the desktop across all attached displays; /internal below
        /// shows only the main display.
        /// </summary>
        public static void AttachAdditionalScreens()
        {
            string              exePath     =     "DisplaySwitch.exe";
            string              args        =     "/extend";
            ProcessHelper.StartProcess(exePath, args);
        }

        public static void UnattachAdditionalScreens()
        {
            string              exePath     =     "DisplaySwitch.exe";
            string              args        =     "/internal";
            ProcessHelper.StartProcess(exePath, args);
        }

        /// <summary>
        /// Copies the full bounds, taskbar included, of the first entry in Screen.AllScreens (not
        /// the sorted array) into a 32-bit bitmap and saves it as JPEG; errors show in a message
        /// box instead of being thrown.
        /// </summary>
        public static void CaptureScreen(string pathAndFileName)
        {
            try
            {
                const int           screenNum                   =   0;
                var                 screenRect                  =   System.Windows.Forms.Screen.AllScreens[screenNum].Bounds;
                var                 capture                     =   new Bitmap(screenRect.Width, screenRect.Height, PixelFormat.Format32bppArgb);

                var                 g                           =   Graphics.FromImage(capture);
                g.CopyFromScreen(screenRect.Left, screenRect.Top, 0, 0, screenRect.Size);
                g.Dispose();

                // Double forward slashes become the platform directory separator; for example,
                // "shots//a.jpg" becomes "shots\a.jpg" on Windows.
                pathAndFileName = pathAndFileName.Replace("//", System.IO.Path.DirectorySeparatorChar.ToString());
                capture.Save(pathAndFileName, ImageFormat.Jpeg);
                capture.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Renders the form itself at its current size into a bitmap and saves it; unlike
        /// CaptureScreen, exceptions reach the caller.
        /// </summary>
        public static void CaptureScreenshotOfForm(Form form, string pathAndFileName)
        {
            pathAndFileName = pathAndFileName.Replace("//", System.IO.Path.DirectorySeparatorChar.ToString());
            using (Bitmap bmp = new Bitmap(form.Width, form.Height))
            {
                form.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                //IMPORTANT: if you get "A generic error occurred in GDI+" you probably have not created the diectory for the file to go in
                bmp.Save(pathAndFileName);
            }
        }
    }
}
