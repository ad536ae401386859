using System.IO;
using System.Text;

namespace NorbeRo
{
    /// <summary>
    /// Writes coloured lines to an .rtf log. A new file gets the header and a colour table with one
    /// entry per TextColour, in enum order. The last line of a batch (addPar false) closes the
    /// document and the file, so the file is valid RTF between batches; the next batch writes over
    /// that closing brace.
    /// </summary>
    public static class Old_rtf_Logging
    {
        const string m_header = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Courier New;}}{\\colortbl;"
            + "\\red0\\green0\\blue0;\\red255\\green0\\blue0;\\red139\\green0\\blue0;"
            + "\\red0\\green0\\blue255;\\red0\\green0\\blue139;\\red0\\green128\\blue0;"
            + "\\red0\\green100\\blue0;\\red255\\green165\\blue0;\\red255\\green140\\blue0;"
            + "\\red192\\green192\\blue192;\\red128\\green128\\blue128;\\red255\\green255\\blue0;}\r\n";

        /// <summary>
        /// Opens the file when file is null. With addPar the line ends in \par and the file stays
        /// open for the next line of the batch; without it the file is closed and set to null.
        /// An IO error drops the line and closes the file, so a log worker thread is not ended by it.
        /// </summary>
        public static void WriteLogToFile(ref string path, ref string text, TextColour colour, ref FileStream file, bool addPar)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (file == null)
                {
                    file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                    if (file.Length == 0)
                    {
                        sb.Append(m_header);
                    }
                    else
                    {
                        // the last batch ended with "}" after a line without \par
                        file.Seek(-1, SeekOrigin.End);
                        if (file.ReadByte() == '}')
                            file.Seek(-1, SeekOrigin.End);
                        sb.Append("\\par\r\n");
                    }
                }

                sb.Append("{\\cf").Append((int)colour + 1).Append(' ');
                foreach (char c in text)
                {
                    if (c == '\\' || c == '{' || c == '}')
                        sb.Append('\\').Append(c);
                    else if (c > 127)
                        sb.Append("\\u").Append((short)c).Append('?');
                    else
                        sb.Append(c);
                }
                sb.Append(addPar ? "}\\par\r\n" : "}\r\n}");

                byte[] bytes = Encoding.ASCII.GetBytes(sb.ToString());
                file.Write(bytes, 0, bytes.Length);
                if (addPar)
                    return;
            }
            catch (IOException)
            {
            }
            if (file != null)
                file.Close();
            file = null;
        }
    }

    /// <summary>
    /// The same writer for callers holding an instance.
    /// </summary>
    public class RtfLogging
    {
        public void WriteLogToFile(ref string path, ref string text, TextColour colour, ref FileStream file, bool addPar)
        {
            Old_rtf_Logging.WriteLogToFile(ref path, ref text, colour, ref file, addPar);
        }
    }
}
