/*
 * Wraps FTP work for the site described by an FtpSiteDetails: checking a directory by asking the
 * server to list it, creating a directory, and uploading a string as a file. An upload first
 * writes the string to a local file with FileIO.WriteStringToFile. WebClient.UploadFile then sends
 * that file to the URL built by FtpSiteDetails.Get_FTP_URL_combinedPathAndFileName. Caught
 * exceptions come back to the caller as false, with details sent to the optional logger.
 */
using System;
using System.IO;
using System.Net;

namespace NorbeRo
{
  public class CFtpFuncs
  {

    /// <summary>
    /// Optional logger; WriteToLogFile drops messages when it is null. CreateFTPdirectory also uses
    /// this object as its lock.
    /// </summary>
    private CLoggingBase m_pLogger;


    public CFtpFuncs(CLoggingBase logger)
    {
      m_pLogger = logger;
    }


    public CFtpFuncs(CFtpFuncs src)
    {
      Globals.m_junk = 1;
    }


    private void WriteToLogFile(TextColour colourCode, string str, params object[] args)
    {
      if (m_pLogger != null)
      {
        // string.Format runs only when arguments are passed, so a message holding literal braces
        // but no args is written as is instead of throwing FormatException.
        m_pLogger.WriteLog(colourCode, (args != null && args.Length > 0) ? string.Format(str, args) : str);
      }
    }



    private byte[] GetBytes(string str)
    {
      // Casting keeps only the low 8 bits of each UTF-16 char, one byte per char: 'A' gives 65,
      // while U+0141 also gives 0x41.
      byte[] bytes = new byte[str.Length];

      for (int i = 0; i < str.Length; i++)
      {
        bytes[i] = (byte)str[i];
      }

      return bytes;
    }



    public bool DoesFtpDirectoryExist(string dirPath)
    {
      try
      {
        FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(dirPath);
        // NLST asks for a name listing of the path, so a response means the server accepted it;
        // any exception, whether from a missing path, a login refusal or the network, becomes
        // false.
        ftpRequest.Method = "NLST";

        using (FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse())
        {
          return true;
        }
      }
      catch (System.Exception)
      {
        return false;
      }
    }



    // returns: true if the folder already exists - or has been created successfully
    public bool CreateFTPdirectory(FtpSiteDetails ftpSite, string folderName)
    {
      string folderFullPath = ftpSite.m_FTP_URL + folderName;

      WriteToLogFile(TextColour.blue, "Creating FTP folder: " + folderFullPath);

      // Serialises directory creation among all callers that share this logger object.
      lock (m_pLogger)
      {
        try
        {
          System.Net.WebRequest request = System.Net.WebRequest.Create(folderFullPath);
          request.Method = WebRequestMethods.Ftp.MakeDirectory;
          request.Credentials = new NetworkCredential(ftpSite.m_user, ftpSite.m_pass);
          using (var resp = (FtpWebResponse)request.GetResponse())
          {
            WriteToLogFile(TextColour.blue, "FTP create directory successful: " + resp.StatusCode);

            return true;
          }
        }
        catch (System.Exception e)
        {
          // A server that rejects MKD for an existing folder also lands here, so this false covers
          // both an existing folder and a real failure.
          WriteToLogFile(TextColour.green, "Folder creation failed, or already existed " + folderFullPath + ", " + e);
        }
      }

      return false;
    }


    /// <summary>
    /// The data is first written to TMP under the current directory, and that file is left behind.
    /// False means the local write or the upload failed; an upload failure is logged.
    /// </summary>
    public bool CreateFTPfileOnServer(FtpSiteDetails ftpSite, string fileName, string dataString)
    {
      try
      {
        // 1. write to an actual file on windows
        string userPath = Directory.GetCurrentDirectory();
        // Backslashes build a Windows-style path under the working directory: "C:\app" and "a.txt"
        // give "C:\app\TMP\a.txt".
        string tmpDir = userPath + "\\TMP";
        System.IO.Directory.CreateDirectory(tmpDir);
        string pathAndfileName = tmpDir + "\\" + fileName;

        // WriteStringToFile deletes any older file of the same name first, so only this data is
        // sent.
        FileIO.WriteStringToFile(pathAndfileName, dataString);

        // 2. upload the file

        WebClient client = new WebClient();

        client.Credentials = new NetworkCredential(ftpSite.m_user, ftpSite.m_pass);

        string ftpURLplusPathPlusFilename = ftpSite.Get_FTP_URL_combinedPathAndFileName(fileName);

        string uploadRemotePath = ftpURLplusPathPlusFilename;

        try
        {
          client.UploadFile(uploadRemotePath, pathAndfileName);
        }
        catch (System.Exception e)
        {
          WriteToLogFile(TextColour.red, "exception in client.UploadFile:  " + e);
          WriteToLogFile(TextColour.red, "FTP site: " + ftpSite.m_FTP_URL);
          WriteToLogFile(TextColour.red, "Filename: " + fileName);
          return false;
        }

        return true;
      }
      catch
      {
        // Reached for failures in the local steps (working directory, TMP folder, file write); no
        // exception detail is logged here.
        WriteToLogFile(TextColour.red, "failed to upload FTP file");

        return false;
      }
    }


    public bool upload(FtpSiteDetails ftpSite, string remoteFile, string dataString)
    {
      // remoteFile serves both as the local TMP file name and as the name appended to the remote
      // upload folder.
      return CreateFTPfileOnServer(ftpSite, remoteFile, dataString);
    }
  }
}
