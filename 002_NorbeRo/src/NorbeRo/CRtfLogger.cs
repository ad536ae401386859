/*
 * Writes log lines as RTF, either through a CLogCache worker or straight to file with RtfLogging,
 * and also adds each line to the screen message list. Setup settles the file name and folder,
 * creates exactly one of the two writers and logs a first line; CloseDownLogger, also reached from
 * the finaliser, stops the cache worker.
 */
using System.IO;

namespace NorbeRo
{
    public class CRtfLogger : CLoggingBase
    {
        bool m_bEnableFileCache = true;
        CLogCache m_RtfCachedLogging = null;
        RtfLogging m_RtfLogging = null;
        bool m_bGivenLogErrorOnce = false;

        public CRtfLogger(bool bUseLogCaching, string logPath, string fileName)
        {
            InitRtfLogger(bUseLogCaching, logPath, fileName, false);
        }


        public CRtfLogger(bool bUseLogCaching, string logPath, string fileName, bool bAddDateToStartofFilename)
        {
            InitRtfLogger(bUseLogCaching, logPath, fileName, bAddDateToStartofFilename);
        }

        /// <summary>
        /// A name whose extension is not rtf gets .unknownFileExtension.rtf appended; with the date
        /// flag set, the given name is dropped and the startup date-time string plus __appLog.rtf
        /// is used instead.
        /// </summary>
        public void InitRtfLogger(bool bUseLogCaching, string logPath, string fileName, bool bAddDateToStartofFilename)
        {
            if( FileIO.GetFileExtension(fileName) != "rtf")
            {
                fileName += ".unknownFileExtension.rtf";
            }

            m_LoggingFileName = fileName;

            if(bAddDateToStartofFilename)
            {
                string dateTimeStr = TimeFuncs.GetAppStartup_dateTimeString();
                m_LoggingFileName = dateTimeStr + "__appLog.rtf";
            }
            else
            {
                m_LoggingFileName = fileName;
            }

            StoreAndCreateFolder_addingTrailingBackslashIfItIsMissing(logPath);

            m_bEnableFileCache = bUseLogCaching;

            if(bUseLogCaching)
            {
                m_RtfCachedLogging = new CLogCache("CRtfLogger");
            }
            else
            {
                m_RtfLogging = new RtfLogging();
            }

            WriteLog(TextColour.grey, "Started logger");
        }

        ~CRtfLogger()
        {
            DestroyRtfLogger();
        }

        public void DestroyRtfLogger()
        {
            CloseDownLogger();
        }

        public override void CloseDownLogger()
        {
            if(m_RtfCachedLogging != null)
            {
                m_RtfCachedLogging.TerminateLogCacheWorkerThread();
            }
        }

        /// <summary>
        /// Returns at once while logging is globally disabled, skipping the screen list too. On
        /// winforms the line is queued to the cache or written directly; on CE nothing reaches the
        /// file. Every enabled call ends by adding the line to the screen list.
        /// </summary>
        public override void WriteLog(TextColour colourCode, string str)
        {
            if(m_bDisableAllLogging)
            {
                return;
            }

            string path = GetPathAndFile();

            if(Globals.m_platformType == Globals.PLATFORM_TYPE.winforms)
            {
                // A new null stream variable is passed on each direct write, so no stream is held
                // between calls.
                System.IO.FileStream fileStream = null;

                if(m_bEnableFileCache == true)
                {
                    if(m_RtfCachedLogging != null)
                    {
                        m_RtfCachedLogging.AddLogToCache(path, str, colourCode);
                    }
                }
                else
                {
                    m_RtfLogging.WriteLogToFile(ref path, ref str, colourCode, ref fileStream, false);
                }

            }
            else if(Globals.m_platformType == Globals.PLATFORM_TYPE.CE)
            {
                if(m_bGivenLogErrorOnce == false)
                {
                    m_bGivenLogErrorOnce = true;
                }
            }
            m_screenMessageList.AddScreenMessage(str, colourCode);      //add it to GUI main log window
            return;
        }



    }
}
