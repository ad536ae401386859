using System;


namespace InstallerSharedSettings
{
    public class InstallerConsts
    {
        public const string ASSEMBLY_STRING_companyName = "SelmeLor Ltd";
        /// <summary>
        /// Built when the code is compiled, so changing the company name also changes this text.
        /// </summary>
        public const string ASSEMBLY_STRING_copyrightMessage = "Copyright © " + ASSEMBLY_STRING_companyName + " 2020";


        public const string ASSEMBLY_STRING_versionString = "1.0.0.9";
        public const string FRIENDLY_VERSION_STRING = "v" + ASSEMBLY_STRING_versionString;    // for use on webservers
        public const string ASSEMBLY_STRING_fileVersionString = ASSEMBLY_STRING_versionString;

        public const string ASSEMBLY_STRING_title = "TypeAccent";
        public const string ASSEMBLY_STRING_product = "TypeAccent";
        public const string MainForm_titleString = "TypeAccent";
        public const string m_desktopIconName_orShortenedAppName = "TypeAccent";
        public const string ASSEMBLY_STRING_description = "Accent-typing tool for windows";
        public const string MAIN_FORM_TITLE_BAR_TEXT_DESCRIPTION = "Accent-typing tool for windows";
        /// <summary>
        /// This text goes into the setup file name as it stands, so it must contain only characters
        /// that are valid in a file name.
        /// </summary>
        public const string BUILD_DATE = "8-February-2022";


        /// <summary>
        /// This is where the app will be installed to. The IExpress installer uses this location to do a default installation to
        /// </summary>
        public static string GetInstallPath_ieUsers_AppData_Roaming_TypeAccent()
        {
            // GetFolderPath returns the roaming AppData folder for the current user with no
            // trailing separator, so the backslash is added here.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\TypeAccent";
        }

        /// <summary>
        /// The uninstaller registry key reuses this value. Renaming it changes both the Add/Remove
        /// Programs entry and the key the uninstaller looks up.
        /// </summary>
        public const string m_AppFolderName = "TypeAccent"; //NOTE: this acts as the name of the APP in add/remove programs, and which sub folder in "C:\Program Files\" that the main exe and and DLLs will go in to.

        public const string m_mainAppAssemblyAndEXEfileName = "TypeAccent.exe";
        public const string m_tmp_deleted_during_uninstall_folder = @"C:\tmp\deleted\SelmeLor\TypeAccent_Uninstall\";

        public const string m_pathToHelpWebpage = "";
        //===============================INSTALLER ITEMS==================================

        public const string m_UninstallerRegistryKeyFolder = m_AppFolderName;  //please don't change this from *_AppFolderName*  because it is used in the uninstaller process, as the key to find the installation folder.

        // see Get stuff on the tailend of the ms build call for getting the new IExpress setup file name
        public static string m_finalSetupFileName = GetSetupFile_fileName();

        /// <summary>
        /// This prefix is shared by every generated setup file name, whatever the version or date.
        /// </summary>
        public static string GetFirstCommonPart_ofSetupFileName()
        {
            return (m_AppFolderName + "_Setup_");
        }


        public const string m_installerAppToRunOnExtraction = "Installer.exe";


        public const string m_uninstallerFileName = "UninstallLauncher.exe";

        public const string m_installationMessage = "Do you want to install the " + ASSEMBLY_STRING_product + ":\r\n" + FRIENDLY_VERSION_STRING + " ?";
        public static string GetSetupFile_fileName()
        {
            string strReplaceDotsWithDashes = FRIENDLY_VERSION_STRING.Replace('.', '-');

            return (GetFirstCommonPart_ofSetupFileName()
                   + strReplaceDotsWithDashes + "__" + BUILD_DATE + ".exe")
                  .Replace(' ', '_');
        }

        public static string GetJustLargeVersionNumberStr()
        {
            const char comma = '.';
            string[] breakDownStrin = ASSEMBLY_STRING_versionString.Split(comma);
            if (breakDownStrin.Length >= 1) return breakDownStrin[0];

            return ASSEMBLY_STRING_versionString;     // return the WHOLE string if we can't find the exact substring. 
        }


        public const bool m_bTheInstaller_allowsBrowsingOfAlternativeInstallLocation = false;

        public const string m_pathToMainAppBuildFolder_relativeToSetupCreatorBuildPath = @"..\..\..\..\Build\";
        public const string m_finalSetupInstallPath_relativeToSetupCreatorBuildPath = @"..\..\..\..\Install\";


        public const string m_websiteHomePage = "https://typeaccent.selmelor.com";
        public const string m_webURLforUninstaller = "https://typeaccent.selmelor.com";
        public const string m_updatesDownloadWebPage = "https://typeaccent.selmelor.com/downloadTest.htm";

        public const string m_iconFileName = "quickAccentIcon.ico";

        public const string m_tmpFolderForDownloadedUpdate = @"C:\tmp\typeAccent_update_download";

        /// <summary>
        /// The updater and the app must use the same ID and the same string below. If either side
        /// changes alone, the close-down request will not be recognised.
        /// </summary>
        public const int WM_COPYDATA_closeDownMessageID = 11111;    // THIS IS A PROPER NUMBER USED TO COMMUNICATE WITH THE UPDATER PROCESS!!! COULD BE DIFFERENT BETWEEN APPS !!!
        public const string WM_COPYDATA_closeDownMessStr = "CLOSEDOWN_TYPEACCENT";   // USED TO COMMUNICATE WITH THE UPDATER PROCESS... USE THIS TO ASK THE APP TO SHUT DOWN... TO ALLOW AUTO UPDATE TO REPLACE FILES.. IT SHOULD CHECK A NUMBER OF THINGS BEFORE USING THIS!



    }
}
