/*
 * Keeps a client ID and password and stores them in a text file as the tagged string
 * "<ID>value<PASSWORD>value". SaveIDandPasswordFile builds that string and writes it with FileIO.
 * LoadIDandPasswordFile reads the file back and parses it with TAG_fileReader_legacyVersion,
 * keeping the current values for empty fields. CreateRandomPassword makes a 5 to 7 character
 * string of digits and lowercase letters from a cryptographic random generator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NorbeRo
{
  public class IDandPasswordHolder
  {
    /// <summary>
    /// "--" marks a field not yet set; CreateRandomPassword never returns the "notprovided" text.
    /// </summary>
    public const string CLIENT_ID_NOTSET_STR = "--";
    public const string PASSWORD_NOTSET_STR = "--";

    public const string CLIENT_ID_NOT_PROVIDED = "notprovided";
    public const string PASSWORD_NOT_PROVIDED = "notprovided";

    public string m_clientID = CLIENT_ID_NOTSET_STR;
    public string m_password = PASSWORD_NOTSET_STR;

    const string TAGclientID = "<ID>";
    const string TAGpassword = "<PASSWORD>";

    protected CLoggingBase m_pLogger;

    private void WriteLog(string str, params object[] args)
    {
      WriteLog(TextColour.black, str, args);
    }


    private void WriteLog(TextColour colourCode, string str, params object[] args)
    {
      if (m_pLogger != null)
      {
        m_pLogger.WriteLog(colourCode, (args != null && args.Length > 0) ? string.Format(str, args) : str);
      }
    }


    /// <summary>
    /// The file path is plain concatenation with m_fileName, so dataFilesPath needs a trailing
    /// separator: "C:\\data\\" + "id.txt".
    /// </summary>
    protected string m_dataFilesPath = "C:\\IDholder_DatafilesPathNotSet\\";

    protected string m_fileName = "IDfilename_notset.txt";



    public IDandPasswordHolder(
      string dataFilesPath,
      string fileName,
      CLoggingBase pLogger
      )
    {
      m_pLogger = pLogger;
      m_dataFilesPath = dataFilesPath;
      m_fileName = fileName;
    }


    public void GetClientIDandPassword_filenameAndPath(out string path, out string fileAndPath)
    {
      path = m_dataFilesPath;
      fileAndPath = m_dataFilesPath + m_fileName;
    }

    public string CreateTagAndDataString()
    {
      // The ID "abc" with the password "x1" gives "<ID>abc<PASSWORD>x1".
      string str =
        "" +
        TAGclientID + m_clientID +
        TAGpassword + m_password;

      return str;
    }


    public void SetDataFromString(string str)
    {
      List<string> tagsList = new List<string>();

      tagsList.Add(IDandPasswordHolder.TAGclientID);
      tagsList.Add(IDandPasswordHolder.TAGpassword);

      List<string> dataList = null;

      TAG_fileReader_legacyVersion.ReadFileString(str, ref tagsList, ref dataList, '<');

      // Entries are read by position in tagsList order, [0] for <ID> and [1] for <PASSWORD>; an
      // empty entry leaves that field as it was.
      if (dataList != null)
      {
        if (dataList[0] != "")
        {
          m_clientID = dataList[0];
        }

        if (dataList[1] != "")
        {
          m_password = dataList[1];
        }
      }
    }


    public void SaveIDandPasswordFile()
    {
      string path = "notset";
      string fileAndPath = "notset";

      GetClientIDandPassword_filenameAndPath(out path, out fileAndPath);

      // The folder is created before writing, and the write replaces any older file.
      Directory.CreateDirectory(path);

      string dataStr = CreateTagAndDataString();

      FileIO.WriteStringToFile(fileAndPath, dataStr);
    }

    public void LoadIDandPasswordFile()
    {
      string path = "notset";
      string fileAndPath = "notset";

      GetClientIDandPassword_filenameAndPath(out path, out fileAndPath);

      // If the file is missing, a log line is written and both fields keep their current values.
      if (File.Exists(fileAndPath) == false)
      {
        string str = "cannot load client ID. " + fileAndPath + " does not exist.";

        WriteLog(TextColour.black, str);

        return;
      }

      // An unreadable file comes back as "", and that is what gets parsed.
      string fileStr = FileIO.GetFileContentsAsString(fileAndPath);

      SetDataFromString(fileStr);
    }


    private static int NextSecureInt(RandomNumberGenerator rng, int minValue, int maxValue)
    {
      // Rejection sampling: limit is the largest multiple of range that fits in a uint, and values
      // at or above it are drawn again so the modulo stays unbiased. For range 36, limit is
      // 4294967292, so only 4 of the 2^32 values are redrawn. The result lies in [minValue,
      // maxValue).
      uint range = (uint)(maxValue - minValue);
      uint limit = range * (uint.MaxValue / range);
      byte[] buffer = new byte[4];
      uint value;

      do
      {
        rng.GetBytes(buffer);
        value = BitConverter.ToUInt32(buffer, 0);
      } while (value >= limit);

      return minValue + (int)(value % range);
    }


    public static string CreateRandomPassword()
    {
      using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
      {
        int MIN_PASSWORD_LEN = 5;
        int MAX_PASSWORD_LEB = 8;

        int strLenBeforeTable;

        string randomPasswordStr;

        do
        {
          // maxValue is exclusive, so the length is 5, 6 or 7.
          strLenBeforeTable = NextSecureInt(rand, MIN_PASSWORD_LEN, MAX_PASSWORD_LEB);

          randomPasswordStr = "";

          for (int i = 0; i < strLenBeforeTable; i++)
          {
            int nextNum = NextSecureInt(rand, 0, 10 + 26);

            string nextChar = "";
            if (nextNum < 10)
            {
              nextChar = nextNum.ToString();
            }
            else
            {
              int letra = nextNum - 10;

              // 97 is 'a', so 10 maps to 'a' and 35 to 'z'.
              nextChar = ((char)(97 + letra)).ToString();
            }

            randomPasswordStr += nextChar;
          }
        } while (randomPasswordStr == IDandPasswordHolder.CLIENT_ID_NOT_PROVIDED);

        return randomPasswordStr;
      }
    }
  }  // end class IdandPasswordHolder
}
