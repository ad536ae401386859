using NorbeRo;

namespace LordeZo
{
    public class SoftwareUpdateHelper
    {
        // 27 July 2012
        // Check to see if newer version of software is available than the version we are running
        // updatesDownloadWebpage = "downloads/programs.html"
        // firstFixedPartOfSetupFileName = "MarkAtWorkInstaller", so we can identify files for the relevant program/software
        public static void CheckFor_andOfferToDo_softwareVersionUpdate(System.Windows.Forms.Form pOwnerForm, bool bModal_noModeless_dialog, string softwareAppName, string tmpDownloadFolder, string rootWebURL, string updatesDownloadWebpage, string firstFixedPartOfSetupFileName, string currentAppAssemblyVersionString, bool bAlsoDownloadAndInstallIt, bool bPrintError, out FileDownloadInfo downloadInfo)
        {
            // Reports failure only through return, never by exception. A failed lookup still
            // leaves downloadInfo set by the out parameter, so callers can read it either way.
            string errStr;
            if (!AutoUpdater.GetNewestUpdateInfo(out downloadInfo, rootWebURL, updatesDownloadWebpage, firstFixedPartOfSetupFileName, out errStr))
            {
                if (bPrintError)
                    System.Windows.Forms.MessageBox.Show(errStr);
                return;
            }
            // With bAlsoDownloadAndInstallIt false, the call only fills downloadInfo. No version
            // comparison runs and no dialog is shown.
            if (bAlsoDownloadAndInstallIt)
            {
                VersionNum currentVersionNum = new VersionNum();
                // A malformed version string ends the call silently, even when bPrintError is
                // true.
                if (!currentVersionNum.SetVersionNum_from4partAppAssemblyString(currentAppAssemblyVersionString))
                    return; // the sting that we read the version num out of, must have been wrongly formatted
                // The dialog opens only for a strictly higher version. An equal version counts as
                // "no new updates".
                if (VersionNum.IsVersion_A_higherThanVersion_B(downloadInfo.m_versionNum, currentVersionNum))
                {
                    DoSoftwareUpdateForm doSoftwareUpdateForm = new DoSoftwareUpdateForm(downloadInfo, pOwnerForm, bModal_noModeless_dialog, softwareAppName, tmpDownloadFolder, updatesDownloadWebpage);
                    // ShowDialog always blocks here, whatever bModal_noModeless_dialog says. That
                    // flag is only passed on to the form.
                    doSoftwareUpdateForm.ShowDialog();
                }
                else
                {
                    if (bPrintError)
                        System.Windows.Forms.MessageBox.Show("No new updates available");
                }
            }
        }
    }

}
