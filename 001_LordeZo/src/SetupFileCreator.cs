/*
 * Builds a self-extracting setup file from a release folder using 7-Zip. DoIt stores its arguments
 * in the fields that every step reads and checks that the needed 7-Zip files exist. It then writes
 * and runs a batch file that archives the release folder, and moves the archive into the setup
 * folder. Finally it writes an SFX config and a second batch file that joins 7zS.sfx, the config
 * and the archive, and runs it. Each step rebuilds its paths from the current directory plus the
 * caller's relative folders, so that directory must stay the same for the whole run.
 */
using System;

using System.Windows.Forms;

using NorbeRo;

namespace LordeZo
{
    public class SetupFileCreator
    {
        /// <summary>
        /// Both folder fields are relative to the current directory, and file names are appended to
        /// them directly, so they need a trailing separator. For example, Release\ gives
        /// Release\Archive.7z, while Release would give ReleaseArchive.7z.
        /// </summary>
        private string m_pathToMainAppReleaseFolder = "";
        private string m_finalSetupFileFolder_relativeToCurrDir = "";
        private string m_finalSetupFileName = "";
        private string m_installerAppToRunOnExtraction = "";
        private string m_installationMessage = "";

        // internal
        private string m_createSetupFileBatchFileName = "create_setup_file.bat";
        private string m_configFile = "config.txt";
        private string m_zipperBatchFileName = "7zipper.bat";
        private string m_zippedArchiveName = "Archive.7z";

        /// <summary>
        /// Returns true and sets resultStringForCaller only when every step got through; a false
        /// return leaves that string as the caller passed it. Any exception not caught inside a
        /// step ends the run with a message box and false.
        /// </summary>
        public bool DoIt(
            string pathToReleaseFolder,
            string pathWhereSetupFileWillBePlaced,
            string setupFileName,
            string installerAppToRunOnExtraction,
            string installationMessage,
            ref string resultStringForCaller)
        {
            m_pathToMainAppReleaseFolder = pathToReleaseFolder;
            m_finalSetupFileFolder_relativeToCurrDir = pathWhereSetupFileWillBePlaced;
            m_finalSetupFileName = setupFileName;
            m_installerAppToRunOnExtraction = installerAppToRunOnExtraction;
            m_installationMessage = installationMessage;
    
            try
            {
                // need this ones
                if (!MakeSure_7zip_filesExist())
                {
                    return false;
                }

                // Each step below catches and reports its own errors. Only a failed archive move
                // stops DoIt, since without the archive there is no setup file to build.
                CreateFileZippingBatchFile();
                DeletePreviousArchiveInstInReleaseFolder();
                Run7zippingBatchFile();
                if (!Copy7zarchiveToFinalInstallFolder())
                {
                    return false;
                }
                
                MakeSure_7zip_filesExist();

                CreateSelfExtractingAndExecutingBatchFile();
                CreateConfigFile();
                Run_createSetupFile_batchFile();

                resultStringForCaller = GetCompletedScreenMessage();
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Encountered an error. Aborting");
                return false; // burn up here since something I didn't expect, hence stop now
            }
        }


        /// <summary>
        /// 7zS.sfx must be in the setup folder, next to the join batch file, while 7z.exe and
        /// 7z.dll must be in the release folder. Each missing file shows its own message, and the
        /// check stops at the first one missing.
        /// </summary>
        private bool MakeSure_7zip_filesExist()
        {
            string currDir = System.IO.Directory.GetCurrentDirectory();

            string path1 = currDir + "\\" + m_finalSetupFileFolder_relativeToCurrDir;
            path1 = FileIO.GetAbosolutePath_withDotDot_partsRemoved(path1);
            if (!System.IO.File.Exists(path1 + "\\7zS.sfx"))
            {
                MessageBox.Show("7zS.sfx does not exist in " + path1 + ".\r\nAborting");
                return false;
            }
            string path2 = currDir + "\\" + m_pathToMainAppReleaseFolder;
            path2 = FileIO.GetAbosolutePath_withDotDot_partsRemoved(path2);
            if (!System.IO.File.Exists(path2 + "\\7z.exe"))
            {
                MessageBox.Show("7z.exe does not exist in " + path2 + ".\r\nAborting");
                return false;
            }
            string path3 = currDir + "\\" + m_pathToMainAppReleaseFolder;
            path3 = FileIO.GetAbosolutePath_withDotDot_partsRemoved(path3);
            if (!System.IO.File.Exists(path3 + "\\7z.dll"))
            {
                MessageBox.Show("7z.dll does not exist in " + path3 + ".\r\nAborting");
                return false;
            }
            return true; // all required files exist
        }

        /// <summary>
        /// The folder part is made absolute with the .. segments resolved, so the message shows a
        /// full path.
        /// </summary>
        private string GetCompletedScreenMessage()
        {
            string resMess = "Setup file created\r\n" +
                                m_finalSetupFileName + "\r\n" +
                                "in folder:\r\n";
            string currDir = System.IO.Directory.GetCurrentDirectory();
            string currDir2 = currDir + "\\" + m_finalSetupFileFolder_relativeToCurrDir;
            currDir2 = FileIO.GetAbosolutePath_withDotDot_partsRemoved(currDir2);
            resMess += currDir2;
            return resMess;
        }

        /// <summary>
        /// Removing the old Archive.7z matters because 7z a adds to an existing archive instead of
        /// starting a new one, so stale files could be carried over.
        /// </summary>
        private void DeletePreviousArchiveInstInReleaseFolder()
        {
            try
            {
                string currDir = System.IO.Directory.GetCurrentDirectory();
                string fileNameTobeDeleted = currDir + "\\" + m_pathToMainAppReleaseFolder + m_zippedArchiveName;
                if (System.IO.File.Exists(fileNameTobeDeleted))
                {
                    System.IO.File.Delete(fileNameTobeDeleted);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error creating previous archive");
            }
        }
        private bool Copy7zarchiveToFinalInstallFolder()
        {
            try
            {
                string currDir = System.IO.Directory.GetCurrentDirectory();
                string fileNameToMove = currDir + "\\" + m_pathToMainAppReleaseFolder + m_zippedArchiveName;
                string finalDestFolder = currDir + "\\" + m_finalSetupFileFolder_relativeToCurrDir;
                string destFilename = finalDestFolder + m_zippedArchiveName;
                // The existing destination is deleted first because File.Move with two arguments
                // throws when the target file exists.
                System.IO.Directory.CreateDirectory(finalDestFolder); // make sure exists
                if (System.IO.File.Exists(destFilename))
                {
                    System.IO.File.Delete(destFilename);
                }
                System.IO.File.Move(fileNameToMove, destFilename);
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Error moving 7z archive to Install folder");
                return false;
            }
        }
        private void Run7zippingBatchFile()
        {
            try
            {
                ProcessHelper.StartProcess(this.Get7zippingBatchFilePath(), "", true);
            }
            catch (Exception)
            {
                MessageBox.Show("Error running 7-zip batch file");
            }
        }
        private void Run_createSetupFile_batchFile()
        {
            try
            {
                ProcessHelper.StartProcess(
                    System.IO.Directory.GetCurrentDirectory() + "\\" + m_finalSetupFileFolder_relativeToCurrDir + m_createSetupFileBatchFileName, "", true);
            }
            catch (Exception)
            {
                MessageBox.Show("Error running " + m_createSetupFileBatchFileName);
            }
        }

        /// <summary>
        /// The zipper batch file is written into the release folder, which is where the archive is
        /// picked up before being moved.
        /// </summary>
        private string Get7zippingBatchFilePath()
        {
            return (System.IO.Directory.GetCurrentDirectory() + "\\" + m_pathToMainAppReleaseFolder + m_zipperBatchFileName);
        }

        /// <summary>
        /// Strips any double quotes and wraps the value in quotes, so a name with spaces stays one
        /// argument; null becomes an empty quoted string. For example, My "Setup".exe becomes "My
        /// Setup.exe".
        /// </summary>
        private static string QuoteForBatchFile(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "") + "\"";
        }

        private void CreateFileZippingBatchFile()
        {
            try
            {
                // 7z a -r -m0=lzma packs everything under the batch file's working directory into
                // Archive.7z, recursively and with LZMA compression, and exit then closes the
                // console.
                string contentsOfZipperBatchFile = "7z a -r -m0=lzma " + m_zippedArchiveName + " *.*" + "\r\n" + "exit" + "\r\n";
                FileIO.WriteStringToFile(this.Get7zippingBatchFilePath(), contentsOfZipperBatchFile);
            }
            catch (Exception)
            {
                MessageBox.Show("Error creating 7-zip batch file");
            }
        }

        private void CreateSelfExtractingAndExecutingBatchFile()
        {
            try
            {
                // copy /b joins the files byte for byte in the order sfx module, config, archive,
                // which is the layout a 7-Zip SFX setup file takes.
                string contentsOfCreateSetupBatchFile = "copy /b 7zS.sfx + " + m_configFile + " + " + m_zippedArchiveName + " " + QuoteForBatchFile(m_finalSetupFileName) + "\r\n" + "exit" + "\r\n";
                FileIO.WriteStringToFile(
                    System.IO.Directory.GetCurrentDirectory()
                        + "\\" + m_finalSetupFileFolder_relativeToCurrDir + m_createSetupFileBatchFileName, contentsOfCreateSetupBatchFile);
            }
            catch (Exception)
            {
                MessageBox.Show("Error creating " + m_createSetupFileBatchFileName);
            }
        }

        private void CreateConfigFile()
        {
            try
            {
                // This is the 7-Zip SFX config block. BeginPrompt shows the installation message
                // before extracting, and RunProgram names the program started afterwards; both
                // values are inserted as given between quotes.
                string contentsOfConfigBatchFile =
                    ";!@Install@!UTF-8!" + "\r\n" +
                    "Title=\"Archive Extractor\"" + "\r\n" +
                    "BeginPrompt=\"" + m_installationMessage + "\"" + "\r\n" +
                    "RunProgram=\"" + m_installerAppToRunOnExtraction + "\"" + "\r\n" +
                    ";!@InstallEnd@!" + "\r\n"
                    ;
                FileIO.WriteStringToFile(
                    System.IO.Directory.GetCurrentDirectory() + "\\" + m_finalSetupFileFolder_relativeToCurrDir + m_configFile,
                    contentsOfConfigBatchFile);
            }
            catch (Exception)
            {
                MessageBox.Show("Error creating " + m_configFile);
            }
        }


    }
}
