/*
 * Keeps the current user's Run registry entry for an application in line with a wanted setting.
 * The public method checks whether a value named applicationName exists under the Run key, then
 * adds or removes it only when the wanted setting and the current state differ. The stored data is
 * the executable path wrapped in double quotes, so a path with spaces stays one command.
 */
using Microsoft.Win32;

namespace LordeZo
{
    public static class RegistryFuncs
    {

        public static void AddOrRemove_appStartupSettings_ifNotAlreadyDone(bool bShouldStartupWithWindows,
    string applicationName, 
    string executablePath)
        {
            bool    bCurrentlyOurAppIsInStartupList     =   IsApplicationAlreadyInStartupList(applicationName, executablePath);

            if (bShouldStartupWithWindows != bCurrentlyOurAppIsInStartupList)
            {
                if (bShouldStartupWithWindows)
                {
                    AddApplicationToStartup(applicationName, executablePath);
                }
                else
                {
                    RemoveApplicationFromStartup(applicationName);
                }
            }
            //the rest is already set, so we don't need to do anything!
        }

        private static bool IsApplicationAlreadyInStartupList(string applicationName, string executablePath)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
            {
                // GetValue with a null default returns null when no value of that name exists,
                // which counts as not in the list.
                return key.GetValue(applicationName, null) != null;
            }
        }

        private static void AddApplicationToStartup(string applicationName, string executablePath)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
            {
                //Note: "embedded quotes" is similar to this answer:
                // https://stackoverflow.com/questions/4115356/adding-application-to-windows-startup
                key.SetValue(applicationName, "\"" + executablePath + "\"");
            }
        }

        private static void RemoveApplicationFromStartup(string applicationName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                         "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
            {
                // With throwOnMissingValue false, removal does nothing if the value is already
                // gone.
                key.DeleteValue(applicationName, throwOnMissingValue: false);
            }
        }
    }

}
