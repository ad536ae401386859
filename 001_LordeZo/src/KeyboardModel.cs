using System;
using System.Runtime.InteropServices;


namespace LordeZo
{
    using System.ComponentModel;

    public class KeyboardModel : INotifyPropertyChanged
    {
        #region SendMessage
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hwnd, int msg, int wParam, int lParam);
        #endregion

        public void PressAndRelease(string key)
        {
            try
            {
                // Enum.Parse throws on a null, empty or unknown name; the catch drops it, so
                // nothing is sent for that key.
                NorbeRo.VK keycode = (NorbeRo.VK)Enum.Parse(typeof(NorbeRo.VK), key);
                SendKey(keycode);
            }
            catch
            {
                /* Do nothing. */
            }

            // Runs even when the name fails to parse, so latched modifiers apply to one key at
            // most and are cleared after it.
            ReleaseStickyKeys();
        }

        void NotifyPropertyChanged(String info)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public static NorbeRo.VK IntToVirtualKey(string charStr)
        {
            // Accepts a VK member name or a numeric string such as "65"; throws on anything else.
            return (NorbeRo.VK)Enum.Parse(typeof(NorbeRo.VK), charStr);
        }


        public void ReleaseStickyKeys()
        {
            /* Release all sticky keys. */
            Shift = false;
            Alt = false;
            Ctrl = false;
            // Shift = false and Alt = false above only touch the left-hand keys, so each
            // right-hand state is cleared on its own.
            RightShift = false;
            RightAlt = false;
            // RightCtrl is a plain property; clearing it sends no key release and raises no
            // notification.
            RightCtrl = false;
            Win = false;
        }

        /* Common public methods used by most applications.*/
        #region PUBLIC METHODS
        public void PressAndHold(string key)
        {
            // Throws on an unknown name; unlike PressAndRelease there is no catch here.
            PressAndHold((NorbeRo.VK)Enum.Parse(typeof(NorbeRo.VK), key));
        }
        public void PressAndHold(NorbeRo.VK keyCode)
        {
            // Modifiers only toggle their state here. RMENU, LMENU, RWIN and every other key reach
            // the default and send nothing.
            switch (keyCode)
            {
                case NorbeRo.VK.SHIFT:
                case NorbeRo.VK.LSHIFT:
                // RSHIFT also toggles Shift, which drives the left key.
                case NorbeRo.VK.RSHIFT:
                    /* Shift is sticky, toggle on/off. */
                    Shift = !Shift;
                    break;

                case NorbeRo.VK.MENU:
                    /* ALT is sticky. Toggle on/off. */
                    Alt = !Alt;
                    break;

                case NorbeRo.VK.CONTROL:
                case NorbeRo.VK.LCONTROL:
                case NorbeRo.VK.RCONTROL:
                    /* CTRL is sticky. Toggle on/off. */
                    Ctrl = !Ctrl;
                    break;

                case NorbeRo.VK.LWIN:
                    /* WIN key is sticky, toggle on/off. */
                    Win = !Win;
                    break;

                default:
                    break;
            }
        }
        
        public void PressKey(NorbeRo.VK keyCode)
        {
            // These static settings are shared by every KeyboardModel; if they change between a
            // press and its release, the release goes by the other route.
            if (m_bSendToSpecificWindow == false)
            {
                /* Creating the Input structure. */
                INPUT input = new INPUT();

                /* This structure will be used to create the keyboard input event. */
                input.type = 1; /* 1 is for keyboard input */
                input.ki.wScan = 0; // hardware scan code for key
                input.ki.time = 0;
                input.ki.dwFlags = 0; // 0 for key press
                input.ki.dwExtraInfo = 0;
                input.ki.wVk = (ushort)keyCode;

                /* Sending the key press event. */
                NativeWin32.SendInput(1, ref input, Marshal.SizeOf(input));
            }
            else
            {
                // SendMessage waits until the target window has handled WM_KEYDOWN; an lParam of 0
                // carries no repeat count or scan code.
                SendMessage(m_handleToDestWindow, (int)KEY_DOWN, (ushort)keyCode, 0);
            }
        }
        public void ReleaseKey(NorbeRo.VK keyCode)
        {
            if (m_bSendToSpecificWindow == false)
            {
                /* Creating the Input structure. */
                INPUT input = new INPUT();

                /* This structure will be used to create the keyboard input event. */
                input.type = 1; // 1 is for keyboard input
                input.ki.wScan = 0; // hardware scan code for key
                input.ki.time = 0;
                input.ki.dwFlags = 0;
                input.ki.dwExtraInfo = 0;
                // KEYEVENTF_KEYUP; with wScan 0 and no scan-code flag, wVk decides which key is
                // released.
                input.ki.dwFlags = 0x0002; //KEY_RELEASE;
                input.ki.wVk = (ushort)keyCode;

                /* Sending the key release event. */
                NativeWin32.SendInput(1, ref input, Marshal.SizeOf(input));
            }
            else
            {
                SendMessage(m_handleToDestWindow, (int)KEY_UP, (ushort)keyCode, 0);
            }
        }
        /// <summary>
        /// Release always follows the press, so the key is not left down.
        /// </summary>
        public void SendKey(NorbeRo.VK keyCode)
        {
            PressKey(keyCode);
            ReleaseKey(keyCode);
        }
        #endregion

        #region PUBLIC PROPERTIES
        private bool _LeftShift;
        public bool LeftShift
        {
            get
            {
                return _LeftShift;
            }
            set
            {
                // Writing the same value again sends no second key event and no notification.
                if (_LeftShift != value)
                {
                    _LeftShift = value;
                    if (_LeftShift == true)
                    {
                        PressKey(NorbeRo.VK.LSHIFT);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.LSHIFT);
                    }

                    NotifyPropertyChanged("LeftShift");
                }
            }
        }
        private bool _RightShift;
        public bool RightShift
        {
            get
            {
                return _RightShift;
            }
            set
            {
                if (_RightShift != value)
                {
                    _RightShift = value;
                    if (_RightShift == true)
                    {
                        PressKey(NorbeRo.VK.RSHIFT);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.RSHIFT);
                    }

                    NotifyPropertyChanged("RightShift");
                }
            }
        }
        public bool Shift
        {
            get
            {
                return LeftShift || RightShift;
            }
            set
            {
                /* Either value will do. */
                if (LeftShift != value)
                {
                    // Only LeftShift is compared and changed, so with RightShift set, Shift can
                    // still read true after being set to false.
                    LeftShift = value;
                    // Shift is re-read after LeftShift changed, so setting it true sends an LSHIFT
                    // press and then a generic SHIFT press.
                    if (Shift == true)
                    {
                        PressKey(NorbeRo.VK.SHIFT);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.SHIFT);
                    }

                    NotifyPropertyChanged("Shift");
                }
            }
        }

        private bool _LeftAlt;
        public bool LeftAlt
        {
            get
            {
                return _LeftAlt;
            }
            set
            {
                if (_LeftAlt != value)
                {
                    _LeftAlt = value;
                    if (_LeftAlt == true)
                    {
                        // The left Alt key is sent as the generic MENU code, not LMENU.
                        PressKey(NorbeRo.VK.MENU);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.MENU);
                    }

                    NotifyPropertyChanged("LeftAlt");
                }
            }
        }
        private bool _RightAlt;
        public bool RightAlt
        {
            get
            {
                return _RightAlt;
            }
            set
            {
                if (_RightAlt != value)
                {
                    _RightAlt = value;
                    if (_RightAlt == true)
                    {
                        PressKey(NorbeRo.VK.RMENU);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.RMENU);
                    }

                    NotifyPropertyChanged("RightAlt");
                }
            }
        }
        public bool Alt
        {
            get
            {
                return LeftAlt || RightAlt;
            }
            set
            {
                /* Either value will do. */
                if (LeftAlt != value)
                {
                    LeftAlt = value;
                    if (LeftAlt == true)
                    {
                        PressKey(NorbeRo.VK.MENU);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.MENU);
                    }

                    NotifyPropertyChanged("Alt");
                }
            }
        }

        /// <summary>
        /// These have no setter logic, so only the Ctrl setter sends the CONTROL events.
        /// </summary>
        private bool LeftCtrl { get; set; }
        private bool RightCtrl { get; set; }
        public bool Ctrl
        {
            get
            {
                return LeftCtrl || RightCtrl;
            }
            set
            {
                /* Either value will do. */
                if (LeftCtrl != value)
                {
                    LeftCtrl = value;
                    if (LeftCtrl == true)
                    {
                        PressKey(NorbeRo.VK.CONTROL);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.CONTROL);
                    }

                    NotifyPropertyChanged("Ctrl");
                }
            }
        }

        private bool LeftWin { get; set; }
        public bool Win
        {
            get
            {
                // Only the left Windows key is modelled.
                return LeftWin;
            }
            set
            {
                if (LeftWin != value)
                {
                    LeftWin = value;
                    if (LeftWin)
                    {
                        PressKey(NorbeRo.VK.LWIN);
                    }
                    else
                    {
                        ReleaseKey(NorbeRo.VK.LWIN);
                    }

                    NotifyPropertyChanged("Win");
                }
            }
        }
        #endregion

        public static bool m_bSendToSpecificWindow = false;
        public static IntPtr m_handleToDestWindow = IntPtr.Zero;
       

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Win32 WM_KEYDOWN and WM_KEYUP message numbers.
        /// </summary>
        private uint KEY_DOWN = 0x00000100;
        private uint KEY_UP   = 0x00000101;
    }
}
