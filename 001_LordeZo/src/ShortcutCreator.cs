using NorbeRo;
using System;
using System.Reflection;
using System.Windows.Forms;
using IWshRuntimeLibrary;
// for shortcuts to work, you have to imclude a "com reference"
// names: Windows Script Host Object Model  and  Microsoft Shell Controls And Automation

namespace LordeZo
{
    /// <summary>
    /// Static helpers for making, deleting and renaming .lnk shortcuts through the Windows Script
    /// Host COM object, so the project needs that COM reference to build.
    /// </summary>
    public static class ShortcutCreator
    {
        [System.Runtime.InteropServices.DllImport("Shell32.dll")]
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        /// <summary>
        /// Creates the shortcut under the target's own base name first, then renames it, so the
        /// desktop ends up with only "nameOnDesktop.lnk".
        /// </summary>
        public static void CreateDesktopShortcut(string targetPathAndFileName, string nameOnDesktop)
        {
            CreateDesktopShortcut(targetPathAndFileName);
            // This has to give the same base name that CreateShortcut used for the .lnk, or the
            // rename below will not find the file.
            string justFilename = FileIO.GetFileName_withFileExtensionStrippedOff(FileIO.GetFilenameFromFileAndPath(targetPathAndFileName));
            RenameShortcut(justFilename, nameOnDesktop);
        }

        public static string GetDesktopFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        public static void CreateDesktopShortcut(string originalFilePathAndName)
        {
            string desktopPath = GetDesktopFolder();
            CreateShortcut(originalFilePathAndName, desktopPath);
        }

        // use separate function below for placing shortcut in ther root user folder, which is: "USERPROFILE"
        public static void CreateShortcut(string originalFilePathAndName, string destinationSavePath)
        {
            // The shortcut takes the target's file name minus its extension, so "C:\App\Tool.exe"
            // gives "Tool.lnk".
            var shortcutName = System.IO.Path.GetFileNameWithoutExtension(originalFilePathAndName);
            string originalFilesDirectory = System.IO.Path.GetDirectoryName(originalFilePathAndName);

            // our path - "C:\Users\Public\Desktop\Shortcut.lnk"
            string shortcutPath = destinationSavePath + System.IO.Path.DirectorySeparatorChar + shortcutName + ".lnk";

            WshShell wshShell = new WshShell();
            // CreateShortcut only builds the object in memory, and nothing is written to disk
            // until Save is called below.
            IWshShortcut shortcut = wshShell.CreateShortcut(shortcutPath) as IWshShortcut;

            // at least target and working directory...
            if (shortcut != null)
            {
                shortcut.TargetPath = originalFilePathAndName;
                shortcut.WorkingDirectory = originalFilesDirectory;
                shortcut.Save();
            }
        }

        /// <summary>
        /// Any extension on fileName is stripped and ".lnk" is added, so "Tool.exe" and "Tool" both
        /// remove "Tool.lnk". A missing file is ignored.
        /// </summary>
        public static void DeleteShortcut(string fileName, string destinationSavePath)
        {
            string shortcutName = FileIO.GetFileName_withFileExtensionStrippedOff(fileName);
            string shortcutPath = destinationSavePath + System.IO.Path.DirectorySeparatorChar + shortcutName + ".lnk";
            if (System.IO.File.Exists(shortcutPath))
            {
                System.IO.File.Delete(shortcutPath);
            }
        }

        public static void DeleteDesktopShortcut(string fileName)
        {
            string justFilename = fileName;
            // justFilename is never passed on. DeleteShortcut gets fileName and applies its own
            // ".lnk".
            if (FileIO.HasMatchingFileExtension(fileName, ".lnk"))
            {
                justFilename += ".lnk";
            }

            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            DeleteShortcut(fileName, desktopPath);
        }

        public static void DeleteStartupShortcut(string fileName)
        {
            var startupPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            DeleteShortcut(fileName, startupPath);
        }

        /// <summary>
        /// Both names are bare, without ".lnk", and the shortcut is in the Desktop special folder,
        /// where CreateDesktopShortcut puts it.
        /// </summary>
        public static void RenameShortcut(string oldName, string newName)
        {
            string root = GetDesktopFolder();

            // lets assume we're always talking about the root desktop...
            string oldPathAndFile = root + System.IO.Path.DirectorySeparatorChar + oldName + ".lnk";
            string newPathAndFile = root + System.IO.Path.DirectorySeparatorChar + newName + ".lnk";

            var exists = System.IO.File.Exists(oldPathAndFile);
            // If the names are the same nothing happens. Otherwise an existing target is deleted
            // first, because File.Move throws when the destination exists.
            if (oldPathAndFile != newPathAndFile)
            {
                if (System.IO.File.Exists(newPathAndFile))
                {
                    // overwrite, if it already exists
                    System.IO.File.Delete(newPathAndFile);
                }

                // This throws FileNotFoundException if the old shortcut is missing, and the exists
                // value above is not checked.
                System.IO.File.Move(oldPathAndFile, newPathAndFile);
            }
        }

        // in the startup folder to start running on windows startup
        public static void CreateStartupShortcut()
        {
            var startupDirPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            // Location can be null when there is no entry assembly, and that null goes straight to
            // CreateShortcut.
            string? appPath = Assembly.GetEntryAssembly()?.Location;
            CreateShortcut(appPath, startupDirPath);
        }

        // Call this to have Windows actually redraw the desktop after adding a shortcut or renaming something.
        public static void RefreshTheDesktop()
        {
            // This sends SHCNE_ASSOCCHANGED with SHCNF_FLUSH so the shell reloads its icons and
            // shortcuts, and the call blocks until that is done.
            SHChangeNotify(0x8000000, 0x1000, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
