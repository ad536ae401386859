/*
 * Creates, reads and removes an application's entry under the Windows Uninstall key in
 * HKEY_LOCAL_MACHINE. CreateUninstaller opens or creates the subkey named regKeyName and writes
 * its display, version, publisher, icon, link, date and uninstall-command values.
 * GetAppInstalledPath_fromUninstallKeyEntry reads UninstallString back and returns the folder part
 * of that path. DeleteUninstallRegistryEntries removes the whole subkey. Writing under
 * HKEY_LOCAL_MACHINE needs administrator rights.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using NorbeRo;

namespace LordeZo
{
    public class UninstallFuncs
    {
        private const string REGISTRY_UNINSTALL_KEYS_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public static void CreateUninstaller(string pathToICONfile, string displayVersion, string publisher, string uninstallerPathAndFile, string aboutInfoURL, string regKeyName)
        {
            try
            {
                using (RegistryKey parent = Registry.LocalMachine.OpenSubKey(REGISTRY_UNINSTALL_KEYS_PATH, true))
                {
                    if (parent == null)
                    {
                        // This exception is caught by the outer catch and shown in a message box.
                        throw new Exception("Uninstall registry key not found.");
                    }

                    try
                    {
                        RegistryKey key = null;

                        try
                        {
                            string guidText = regKeyName;
                            // An existing entry is reopened for writing, so calling this again
                            // overwrites its values instead of failing.
                            key = parent.OpenSubKey(guidText, true) ?? parent.CreateSubKey(guidText);

                            if (key == null)
                            {
                                MessageBox.Show("Failed to create uninstall entry");
                                return;
                            }

                            // The shown name is regKeyName itself, the same text as the subkey
                            // name.
                            key.SetValue("DisplayName", regKeyName);
                            key.SetValue("ApplicationVersion", displayVersion);
                            key.SetValue("Publisher", publisher);
                            key.SetValue("DisplayIcon", pathToICONfile);
                            key.SetValue("DisplayVersion", displayVersion);
                            key.SetValue("URLInfoAbout", aboutInfoURL);
                            // Eight digits: year, month and day.
                            key.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"));
                            key.SetValue("UninstallString", uninstallerPathAndFile);
                        }
                        finally
                        {
                            // Closes the key even when a SetValue call throws. On the early return
                            // above, key is still null.
                            if (key != null)
                            {
                                key.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Shows errors from opening, creating or writing the subkey. The outer
                        // catch handles failures to open the parent key.
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        public static bool GetAppInstalledPath_fromUninstallKeyEntry(string appRegistryUninstallFolder, out string installedFolder, bool bToWrite)
        {
            // The parent is opened for writing only when the key may have to be created, so a plain
            // read needs no admin rights.
            using (RegistryKey parent = Registry.LocalMachine.OpenSubKey(REGISTRY_UNINSTALL_KEYS_PATH, bToWrite))
            {
                if (parent == null)
                {
                    installedFolder = "";
                    return false;
                }

                try
                {
                    string guidText = appRegistryUninstallFolder;
                    RegistryKey? key = null;
                    if (bToWrite)
                    {
                        // A freshly created subkey has no UninstallString, so in write mode a
                        // missing entry is created and the method still returns false.
                        key = parent.OpenSubKey(guidText, true) ?? parent.CreateSubKey(guidText);
                    }
                    else
                    {
                        key = parent.OpenSubKey(guidText, false);
                    }
                    if (key == null)
                    {
                       
                        installedFolder = "";
                        return false;
                    }

                    // A value stored as a type other than string makes this cast throw; the catch
                    // below turns that into a false result.
                    string? appInstalledPath = (string?)key.GetValue("UninstallString");
                    if(appInstalledPath == null || appInstalledPath == "")
                    {
                        key.Close();
                        installedFolder = "";
                        return false;
                    }
                 

                    // installedFolder is the directory part of the uninstall command's path, as
                    // FileIO.GetPathFromFileAndPath derives it.
                    installedFolder = FileIO.GetPathFromFileAndPath(appInstalledPath);
                    key.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    installedFolder = "";
                    return false;
                }
            }
        }

        public static void DeleteUninstallRegistryEntries(string appRegistryUninstallFolder)
        {
            try
            {
                string registryKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + appRegistryUninstallFolder;
                // DeleteSubKeyTree throws when the subkey does not exist. The empty catch makes
                // that case, and any other failure, return quietly.
                Registry.LocalMachine.DeleteSubKeyTree(registryKeyPath);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
