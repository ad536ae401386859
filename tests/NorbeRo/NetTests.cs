using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using NorbeRo;
using Xunit;

namespace NorbeRoTests
{
    [Collection("ProcessWideState")]
    public class NetTests
    {
        [Fact]
        public void Ftp_createsAFolder_andUploadsAFileIntoIt()
        {
            string served = LoggingTests.NewDir();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            Process server = Process.Start(new ProcessStartInfo(python,
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + served + " -u user -P pass")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            string oldDir = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(LoggingTests.NewDir());    // the upload's local copy goes in TMP here
            try
            {
                for (int i = 0; i < 50 && !CanConnect(port); i++)
                    System.Threading.Thread.Sleep(100);
                Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
                CRtfLogger logger = new CRtfLogger(false, LoggingTests.NewDir(), "ftp.rtf");
                FtpSiteDetails site = new FtpSiteDetails("ftp://127.0.0.1:" + port + "/", "http://127.0.0.1/", "up", "user", "pass");
                CFtpFuncs ftp = new CFtpFuncs(logger);

                Assert.True(ftp.CreateFTPdirectory(site, "up"));
                Assert.True(ftp.CreateFTPdirectory(site, "{draft}"));    // a brace in the text is not a format item
                Assert.True(ftp.upload(site, "report.txt", "hello"));
                Assert.Equal("hello", File.ReadAllText(Path.Combine(served, "up", "report.txt")));
                Assert.True(ftp.DoesFtpDirectoryExist("ftp://user:pass@127.0.0.1:" + port + "/up/"));
                Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(),
                    c => c.RemoteEndPoint.Port == port && c.State == TcpState.Established);    // the check has closed its connection
                Assert.False(ftp.upload(new FtpSiteDetails(site.m_FTP_URL, site.m_websiteURL, "missing", "user", "pass"), "report.txt", "hello"));
                Assert.Equal("ftp://127.0.0.1:" + port + "/up/report.txt", site.Get_FTP_URL_combinedPathAndFileName("report.txt"));
                Assert.Equal("http://127.0.0.1/up/report.txt", site.Get_websiteHttp_URL_combinedPathAndFileName("report.txt"));
                Assert.Equal("Creating FTP folder: ftp://127.0.0.1:" + port + "/up", logger.m_screenMessageList.m_messageList[1].m_message);
            }
            finally
            {
                Directory.SetCurrentDirectory(oldDir);
                server.Kill();
                server.WaitForExit();
            }
        }

        static bool CanConnect(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>The root URL of a folder holding updates.html.</summary>
        static string Page(string html)
        {
            string dir = LoggingTests.NewDir();
            File.WriteAllText(Path.Combine(dir, "updates.html"), html);
            return new Uri(dir).AbsoluteUri;
        }

        [Fact]
        public void AutoUpdater_findsTheNewestUpdate_asAnAbsoluteUrl()
        {
            string root = Page("<a href=\"X_1.0.4.0.exe\">a</a> <a href=\"dl/X_1.2.0.0.exe\">b</a> <a href=\"X_1.1.9.9.exe\">c</a>");
            FileDownloadInfo info;
            string error;
            Assert.True(AutoUpdater.GetNewestUpdateInfo(out info, root, "updates.html", "X_", out error));
            Assert.Equal(root + "/dl/X_1.2.0.0.exe", info.m_downloadURL);
            Assert.Equal("1.2.0.0", info.m_versionNum.VersionNum_toDotSeperatedVersionString());
        }

        [Fact]
        public void AutoUpdater_oneLink_isMadeAbsoluteToo()
        {
            FileDownloadInfo info;
            string error;
            string root = Page("<p><a href=\"X_2.0.0.1.exe\">x</a>") + "/";
            Assert.True(AutoUpdater.GetNewestUpdateInfo(out info, root, "updates.html", "X_", out error));
            Assert.Equal(root + "X_2.0.0.1.exe", info.m_downloadURL);
        }

        [Fact]
        public void AutoUpdater_saysWhyNothingWasFound()
        {
            FileDownloadInfo info;
            string error;
            Assert.False(AutoUpdater.GetNewestUpdateInfo(out info, Page("<a href=\"Y_1.0.0.0.exe\">"), "updates.html", "X_", out error));
            Assert.Equal("No updates available", error);
        }
    }
}
