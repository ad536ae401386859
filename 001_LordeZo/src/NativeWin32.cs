/*
 * Thin wrappers over user32 and shfolder calls for window placement, focus, styles, hooks and
 * input, plus a few helpers built on them. The fullscreen test and the client-rectangle query both
 * use GetWindowInfo with a WINDOWINFO struct, and each sets cbSize before the call. The style and
 * message constants are read-only properties that return the raw Win32 values, so callers can OR
 * them into flags for SetWindowPos or SetWindowLong. Everything is static, and no mutable state is
 * kept between calls.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NorbeRo;
using System.Drawing;
using System.Text;

namespace LordeZo
{
    public class NativeWin32
    {


        public const UInt32 INPUT_KEYBOARD = 0x0001;
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        public const UInt32 KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const UInt32 KEYEVENTF_KEYUP = 0x0002;


        /// <summary>
        /// keybd_event synthesizes a key press or release; pass KEYEVENTF_KEYUP in dwFlags for the
        /// release.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern bool Keybd_Event(int dwKey, byte bScan, int dwFlags, int dwExtraInfo);

        [DllImport("user32.dll", SetLastError = true)]
        static extern Boolean SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Two SendInput overloads: one sends a single INPUT by reference, the other an array;
        /// cbSize is the size of one element.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern UInt32 SendInput(UInt32 nInputs, ref INPUT pInputs, int cbSize);
        [DllImport("User32.DLL")]
        public static extern UInt32 SendInput(UInt32 nInputs, InputKeys[] inputs, int cbSize);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Hook install and remove pair: UnhookWindowsHookEx and CallNextHookEx expect the handle
        /// that SetWindowsHookEx returned.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowsHookEx(int code, HookProc func, IntPtr hInstance, int threadID);
        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hhk);
        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// SetWindowPos flags; with SWP_NOZORDER the current Z order is kept and hWndInsertAfter is
        /// ignored.
        /// </summary>
        private const short SWP_NOMOVE = 0X2;
        private const short SWP_NOSIZE = 1;
        private const short SWP_NOZORDER = 0X4;
        private const int SWP_SHOWWINDOW = 0x0040;

        /// <summary>
        /// This private overload takes uint flags; the public overload further down takes int, and
        /// the helpers below, which pass int values, bind to that one.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        //The SetWindowPos function changes the size, position, and Z order of a child, pop-up, or top-level window.
        //These windows are ordered according to their appearance on the screen. The topmost window receives the highest rank;
        //it is the first window in the Z order.

        [DllImport("user32.dll")]
        public static extern long GetWindowRect(int hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool bRepaint);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetWindowText(IntPtr hwnd, String lpString);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();


        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION after ReleaseCapture makes Windows treat the
        /// mouse as pressed on the title bar and start moving the window.
        /// </summary>
        public static int HT_CAPTION
        {
            get { return 0x2; }
        }

        public static int WM_NCLBUTTONDOWN
        {
            get { return 0xA1; }
        }

        /// <summary>
        /// Extended window style bits for SetWindowLong on the extended-style slot; combine them
        /// with bitwise OR.
        /// </summary>
        public static int WS_EX_TopMost
        {
            get { return 0x00000008; }
        }
        public static int WS_EX_Layered
        {
            get { return 0x00080000; }
        }
        public static int WS_EX_NoActivate
        {
            get { return 0x08000000; }
        }
        public static int WS_EX_ToolWindow
        {
            get { return 0x00000080; }
        }

        public static int WS_EX_Transparent
        {
            get { return 0x20; }
        }

        /// <summary>
        /// WM_MOVING arrives while a window is being dragged; its LParam points to the proposed
        /// RECT, which ReDrawWindow reads.
        /// </summary>
        public static int WM_MOVING
        {
            get { return 0x0216;}
        }

        public static int SWP_NoActivate
        {
            get { return 0x0010; }
        }
        public static int SWP_ShowWindow
        {
            get { return SWP_SHOWWINDOW; }
        }

        public static int SWP_NoSendChanging
        {
            get { return 0x0400; }
        }

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Returns the id of the process that owns the window; the thread id the call returns is
        /// discarded.
        /// </summary>
        public static int GetWindowProcessID(IntPtr hwnd)
        {
            int pid;
            GetWindowThreadProcessId(hwnd, out pid);
            return pid;
        }

        /// <summary>
        /// Counts the foreground window as fullscreen when it has no borders, its client rectangle
        /// equals its window rectangle, and that size equals the primary monitor's size; with no
        /// foreground window the result is false.
        /// </summary>
        public static bool IsActiveWindowFullscreen()
        {
            IntPtr hWnd = GetForegroundWindow();

            if (hWnd.Equals(IntPtr.Zero))
                return false;

            int pid;
            GetWindowThreadProcessId(hWnd, out pid);

            Process p = Process.GetProcessById(pid);

            // Better safe than sorry.
            ProcessModule pModule = null;

            // Reading MainModule can throw for some processes, so the failure is swallowed and
            // pModule stays null, which skips the explorer check.
            try
            {
                // In XP, it's possible that certain entries
                // in the process will have a null module.
                pModule = p.MainModule;
            }
            catch
            {
            }

            // We check if the active desktop is the desktop folder.
            if (pModule != null && pModule.ModuleName.Equals("explorer.exe", StringComparison.InvariantCultureIgnoreCase))
                return false;

            // cbSize must hold the struct's size before the call, and still hold it after.
            WINDOWINFO winInfo = new WINDOWINFO();
            winInfo.cbSize = (UInt32)Marshal.SizeOf(winInfo);

            // The checks short-circuit in order, so a failed GetWindowInfo returns false before
            // the struct is compared. Example: a borderless 1920x1080 window on a 1920x1080
            // primary screen passes, while a bordered maximized window fails because its client
            // rectangle differs from its window rectangle.
            return (GetWindowInfo(hWnd, ref winInfo) &&
                    SystemInformation.PrimaryMonitorSize.Equals(winInfo.rcWindow.Size) &&
                                    winInfo.rcWindow.Equals(winInfo.rcClient) &&
                                    winInfo.cbSize.Equals((UInt32)Marshal.SizeOf(winInfo)) &&
                                    winInfo.cxWindowBorders.Equals((UInt32)0) &&
                                    winInfo.cyWindowBorders.Equals((UInt32)0));

        }
        /// <summary>
        /// Sequential layout mirrors the native WINDOWINFO so GetWindowInfo can fill it in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWINFO
        {
            public UInt32 cbSize;
            public RECT rcWindow;
            public RECT rcClient;
            public UInt32 dwStyle;
            public UInt32 dwExStyle;
            public UInt32 dwWindowStatus;
            public UInt32 cxWindowBorders;
            public UInt32 cyWindowBorders;
            public UInt16 atomWindowType;
            public UInt16 wCreatorVersion;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        [DllImport("user32.dll")]
        public static extern bool GetWindowInfo(IntPtr hwnd, ref WINDOWINFO pwi);


        /// <summary>
        /// Re-applies the rectangle that a WM_MOVING message proposes, without activating the
        /// window and without sending WM_WINDOWPOSCHANGING; IntPtr.Zero as hWndInsertAfter puts the
        /// window at the top of the Z order.
        /// </summary>
        public static void ReDrawWindow(System.Windows.Forms.Message m)
        {
            RECT                                                        crect = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));
            
            SetWindowPos(m.HWnd, IntPtr.Zero, crect.Left, crect.Top, crect.Width, crect.Height, SWP_NoActivate | SWP_ShowWindow | SWP_NoSendChanging);
        }

        /// <summary>
        /// Moves and resizes the window to rect, keeps its Z order and shows it; a zero handle is
        /// ignored.
        /// </summary>
        public static void PositionWindow(IntPtr winHandle, Rectangle rect)
        {
            if (winHandle != IntPtr.Zero)
            {
                SetWindowPos(winHandle, IntPtr.Zero, rect.Left, rect.Top, rect.Width, rect.Height, SWP_NOZORDER | SWP_SHOWWINDOW);
            }
        }

        /// <summary>
        /// Returns the client-area rectangle that GetWindowInfo reports, not the outer window
        /// rectangle.
        /// </summary>
        public static Rectangle GetWindowRectangle(IntPtr handle)
        {
            WINDOWINFO                  info    =   new WINDOWINFO();
            info.cbSize                         =   (UInt32)Marshal.SizeOf(info);
            
            GetWindowInfo(handle, ref info);
            
            return info.rcClient.ToRectangle();
        }

        /// <summary>
        /// Width and height are computed from the edges; for example, Left 100 and Right 500 give
        /// width 400. bRepaint true asks the window to repaint after the move.
        /// </summary>
        public static void SetWindowRectangle(IntPtr handle, Rectangle rect)
        {
            MoveWindow(handle, rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top, true);
        }

        /// <summary>
        /// Asks Windows to make the window the foreground window; the call's result is discarded.
        /// </summary>
        public static void BringWindowToFront(IntPtr handle)
        {
            SetForegroundWindow(handle);
        }

        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        internal static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);

        /// <summary>
        /// Fills a 260-character buffer, the classic MAX_PATH, with the per-user local application
        /// data folder; the SpecialFolder value is passed as the folder id.
        /// </summary>
        public static string GetAppDataLocalFolder()
        {
            const int       capacity    =   260;
            StringBuilder   sb          =   new StringBuilder(capacity);
            SHGetFolderPath(IntPtr.Zero, (int)Environment.SpecialFolder.LocalApplicationData, IntPtr.Zero, 0, sb);
            return sb.ToString();
        }







    }
}
