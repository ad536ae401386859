namespace NorbeRo
{
    /// <summary>
    /// One cached log line; m_filePath stays "" when the owner (FileLogs) holds the path.
    /// </summary>
    public class LogLine
    {
        public string m_filePath = "";
        public string m_log;
        public TextColour m_colour;

        public LogLine(string log, TextColour colour)
        {
            m_log = log;
            m_colour = colour;
        }

        public LogLine(string filePath, string log, TextColour colour)
        {
            m_filePath = filePath;
            m_log = log;
            m_colour = colour;
        }
    }
}
