/*
 * Holds one site's FTP base URL, public website URL, upload folder and login. It builds full URLs
 * for a file by plain concatenation, so the same upload folder and file name give both the FTP
 * address and the matching web address.
 */
namespace NorbeRo
{
  public class FtpSiteDetails
  {
    public string m_FTP_URL;
    public string m_websiteURL;
    public string m_uploadFolder;
    public string m_user;
    public string m_pass;


    public FtpSiteDetails()
    {
    }

    public FtpSiteDetails(FtpSiteDetails src)
    {
      m_FTP_URL = src.m_FTP_URL;
      m_websiteURL = src.m_websiteURL;
      m_uploadFolder = src.m_uploadFolder;
      m_user = src.m_user;
      m_pass = src.m_pass;
    }


    public FtpSiteDetails(string ftpURL, string websiteURL, string uploadFolder, string userName, string password)
    {
      m_FTP_URL = ftpURL;
      m_websiteURL = websiteURL;
      m_uploadFolder = uploadFolder;
      m_user = userName;
      m_pass = password;
    }

    public string Get_FTP_URL_combinedPathAndFileName(string fileName)
    {
      return m_FTP_URL + m_uploadFolder + "/" + fileName;
    }


    public string Get_websiteHttp_URL_combinedPathAndFileName(string fileName)
    {
      return m_websiteURL + m_uploadFolder + "/" + fileName;
    }
  }
}
