using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

using NorbeRo;

namespace LordeZo
{
    /// <summary>
    /// Offers the newer version found on the updates page. Update downloads the setup file into
    /// the temporary folder and starts it (the setup then asks the running app to close); a failed
    /// download is told in the form, which stays open. Cancel closes the form.
    /// </summary>
    public class DoSoftwareUpdateForm : Form
    {
        private FileDownloadInfo m_downloadInfo;
        private string m_tmpDownloadFolder;

        private Label labelMessage = new Label();
        private Button buttonUpdate = new Button();
        private Button buttonCancel = new Button();

        public DoSoftwareUpdateForm(FileDownloadInfo downloadInfo, Form ownerForm, bool bModal_noModeless_dialog, string softwareAppName, string tmpDownloadFolder, string updatesDownloadWebpage)
        {
            m_downloadInfo = downloadInfo;
            m_tmpDownloadFolder = tmpDownloadFolder;

            Owner = ownerForm;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Text = softwareAppName + " update";
            ClientSize = new System.Drawing.Size(400, 170);

            labelMessage.SetBounds(12, 12, 376, 110);
            labelMessage.Text = "Version " + downloadInfo.m_versionNum.VersionNum_toDotSeperatedVersionString() + " of " + softwareAppName + " is available.\r\n"
                + "Download and install it now?\r\n\r\n"
                + "Updates are listed on " + updatesDownloadWebpage;

            buttonUpdate.SetBounds(232, 132, 75, 26);
            buttonUpdate.Text = "Update";
            buttonUpdate.Click += buttonUpdate_Click;

            buttonCancel.SetBounds(313, 132, 75, 26);
            buttonCancel.Text = "Cancel";
            // Cancel's DialogResult closes a modal form with no handler of its own.
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonUpdate;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { labelMessage, buttonUpdate, buttonCancel });
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            string url = m_downloadInfo.m_downloadURL;
            // The setup file is named after the last segment of the URL, e.g. ".../setup.exe" is
            // saved as setup.exe in the temporary folder.
            string setupFile = Path.Combine(m_tmpDownloadFolder, url.Substring(url.LastIndexOf('/') + 1));
            try
            {
                // CreateDirectory does nothing when the folder exists; if it fails, the catch
                // below reports that like a failed download.
                Directory.CreateDirectory(m_tmpDownloadFolder);
                using (WebClient wc = new WebClient())
                {
                    // Sends a User-Agent header, which some web servers require before they serve
                    // a file.
                    wc.Headers.Add("User-Agent: Other");
                    wc.DownloadFile(url, setupFile);
                }
            }
            catch (Exception ex)
            {
                // The form stays open, so the user can press Update again or Cancel.
                labelMessage.Text = "The download failed:\r\n" + url + "\r\n" + ex.Message;
                return;
            }

            // The call does not wait for the setup to exit, so the setup can ask this app to close
            // while it runs.
            if (!ProcessHelper.StartProcess(setupFile, "", false))
            {
                labelMessage.Text = "Could not start " + setupFile;
                return;
            }
            // Reached only once the setup has started; with ShowDialog this closes the form and
            // returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
