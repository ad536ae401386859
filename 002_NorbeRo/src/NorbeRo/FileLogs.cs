/*
 * Buffers coloured log lines for one file path and writes them out together. WriteAllLinesToFile
 * makes sure the folder exists, passes each line to Old_rtf_Logging with one stream variable
 * shared across the calls, and then empties the buffer.
 */
using System.Collections.Generic;
using System.IO;


namespace NorbeRo
{
    public class FileLogs
    {
        protected List<LogLine> m_logList = new List<LogLine>();
        protected string m_filePath = "";

        public FileLogs(string filePath)
        {
            m_filePath = filePath;
        }

        public void GiveLogLine(string str, TextColour colCode)
        {
            LogLine logLine = new LogLine(str, colCode);
            m_logList.Add(logLine);
        }

        /// <summary>
        /// Exact, case-sensitive comparison with the stored path.
        /// </summary>
        public bool IsFilePathMatch(string inStr)
        {
            return inStr == m_filePath;
        }

        public void WriteAllLinesToFile()
        {
            FileIO.CreatePathIfNotExist(FileIO.GetPathFromFileAndPath(m_filePath));

            FileStream file = null;

            for(int i=0;i<m_logList.Count;i++)
            {
                LogLine logLine = m_logList[i];
                bool extraString = true;

                //the last cache line is written with no \par set to avoid a loose line feed
                if(i >= m_logList.Count-1)
                {
                    extraString = false;
                }

                Old_rtf_Logging.WriteLogToFile(ref m_filePath, ref logLine.m_log, logLine.m_colour, ref file, extraString);
            }

            m_logList.Clear();
        }

    }
}
