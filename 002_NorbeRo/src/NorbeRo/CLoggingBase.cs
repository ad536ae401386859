/*
 * Holds the settings shared by loggers: a target folder and file name joined by GetPathAndFile, a
 * list of screen messages, and a static switch that turns logging off for every logger at once.
 * WriteLog and CloseDownLogger do nothing here and are meant to be overridden.
 */
namespace NorbeRo
{
    public abstract class CLoggingBase
    {
        /// <summary>
        /// Static, so one SetAllLoggingDisabledSwitch call affects every logger instance.
        /// </summary>
        protected static bool m_bDisableAllLogging = false;

        public string m_LoggingPath = "C:\\logPathNotSetGarviVo\\";     
        public string m_LoggingFileName = "logFile.txt";     
        public ScreenMessageList m_screenMessageList = new ScreenMessageList();

        public void GiveNewLogFileName(string newFileName)
        {
            m_LoggingFileName = newFileName;
        }

        /// <summary>
        /// Appends a backslash when it is missing, so GetPathAndFile can join path and name
        /// directly; an empty path becomes a lone backslash. The folder is created before the path
        /// is stored.
        /// </summary>
        public void StoreAndCreateFolder_addingTrailingBackslashIfItIsMissing(string path)
        {
            bool trailingBackslashFound = false;
            if(path.Length >= 1)
            {
                if(path[path.Length-1] == '\\')
                {
                    trailingBackslashFound = true;
                }
            }

            if(!trailingBackslashFound)
            {
                path = path + "\\";
            }

            FileIO.CreatePathIfNotExist(path);
            m_LoggingPath = path;

        }

        public string GetPathAndFile()
        {
            return m_LoggingPath + m_LoggingFileName;
        }


        public virtual void WriteLog(TextColour colourCode, string str)
        {

        }

        public virtual void CloseDownLogger()
        {

        }

        public static void SetAllLoggingDisabledSwitch(bool bShouldDisableLogging)
        {
            m_bDisableAllLogging = bShouldDisableLogging;
        }
    }
}
