/*
 * Keeps one shared logger that writes coloured messages to an RTF file in a folder on the desktop
 * and, once a LogBox has been handed over, also to that on-screen box. Callers get the instance,
 * call InitLogger once, optionally pass the LogBox, then send messages through
 * AddToLogAndScreenMessages. That method moves the work onto the LogBox's UI thread when needed,
 * then writes to the file.
 */
using NorbeRo;
using System.Windows.Forms;

namespace LordeZo
{
    public class AppLogger : CAppLoggerBase
    {
        private static readonly object SyncRoot = new object();
        private volatile static AppLogger _instance;

        private CLoggingBase m_appRTFlogger = null;

        private LogBox m_screenLogBox = null;

        /// <summary>
        /// Created lazily on first access. The lock is taken on every get, so concurrent first
        /// calls still end up sharing one instance.
        /// </summary>
        public static AppLogger Instance
        {
            get
            {
                lock (SyncRoot)
                {
                    if (_instance == null)
                    {
                        _instance = new AppLogger();
                    }
                    return _instance;
                }
            }
        }

        public void InitLogger(string desktopFolder)
        {
            // Only the first call builds the logger. Later calls with another folder name keep the
            // original file location.
            if (m_appRTFlogger != null)
            {
                return;
            }
            string currDir = ShortcutCreator.GetDesktopFolder() + "\\" + desktopFolder;
            
            m_appRTFlogger = new CRtfLogger(/*not adding a timestamp*/false, currDir, "appLog.rtf", true);
            CreateLoggerFunc();
        }
        public void GiveReferenceToScreenLogBox(LogBox theLogBox)
        {
            m_screenLogBox = theLogBox;
        }

        public override void WriteToAppLogger(string message, TextColour colour)
        {
            m_appRTFlogger.WriteLog(colour, message);
        }

        private delegate int LogAndPrintMess(string mess, TextColour textCol);
        private LogAndPrintMess _logAndPrintMessDdelegate;

        private void CreateLoggerFunc()
        {
            _logAndPrintMessDdelegate = new LogAndPrintMess(AddToLogAndScreenMessages);
        }


        /// <summary>
        /// Returns 0 and does nothing before InitLogger has run, otherwise -1. From a non-UI thread
        /// it queues this same method on the LogBox's thread and returns at once, so both the
        /// screen update and the file write happen later on that thread.
        /// </summary>
        public int AddToLogAndScreenMessages(string mess, TextColour textCol)
        {
            if (m_appRTFlogger == null)
            {
                return 0;
            }

            // update log box first, since it might auto clear when clearing
            if (m_screenLogBox != null)
            {
                if (m_screenLogBox.InvokeRequired == true)
                {
                    if (_logAndPrintMessDdelegate == null)
                        MessageBox.Show("haven't assigned a delegate!");

                    m_screenLogBox.BeginInvoke(_logAndPrintMessDdelegate, mess, textCol);
                }
                else
                {
                    m_screenLogBox.AddLogMessage(mess, textCol);
                    m_screenLogBox.Invalidate(false);

                    // and then to the file
                    WriteToAppLogger(mess, textCol);
                }
            }
            else
            {
                WriteToAppLogger(mess, textCol);
            }
            return -1;
        }
    }
}
