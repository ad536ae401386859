/*
 * Lists and removes COM port entries recorded under the Windows Ports registry key. The registry
 * value names are read and kept only if they start with COM. The ports that SerialPortHelper
 * currently reports are subtracted from them, and whatever remains is offered to the user and
 * deleted value by value. Failures while reading or deleting are caught and turned into false
 * results or message boxes rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;

using NorbeRo;

namespace LordeZo
{
    public class COMportsInRegistry
    {
        private const string COM_PORTS_KEYS_PATH = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Ports";

        /// <summary>
        /// Returns true with the filtered value names. It returns false with an empty list when the
        /// key is missing or anything throws; the missing-key exception is caught by the outer
        /// handler.
        /// </summary>
        public static bool GetAllCOMportNames_includingNonPresentOnes(
            out List< string> COmportsList)
        {
            COmportsList = new List<string>();

            try
            {
                // Open the subKey for read (false) write (true)
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(
                    COM_PORTS_KEYS_PATH, true))
                {
                    if (regKey == null)
                    {
                        throw new System.Exception(@"COM ports registry key not found.");
                    }
                    try
                    {
                        // Get the valule names from the opened subkey
                        List<string> valueNames = ArraysHelper.StringArrToStringList(regKey.GetValueNames());
                        COmportsList = GetSubList_containingOnlyStringsStartingWith_COM(valueNames);
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        // removes things that don't start with COM. 
        // targetted at removing entries like:
        //  "HI_SIM1023"   or   "COM6 (used by bth modem (Bluetooth))" which are on some machines
        public static List<string> GetSubList_containingOnlyStringsStartingWith_COM(List<string> inStr)
        {
            List<string> res = new List<string>();
            // Matching is case-sensitive on the first three characters. For example, COM3: is
            // kept, HI_SIM1023 is dropped, and a two-character name like CO is skipped by the
            // length check.
            for (int i = 0; i < inStr.Count; i++)
            {
                string curStr = inStr[i];
                if (curStr.Length >= 3)
                {
                    if (curStr.Substring(0, 3) == "COM")
                    {
                        res.Add(curStr);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// numDeleted counts only the values actually removed. A name that fails to delete, for
        /// example because it is not in the key, is skipped silently. The method still returns true
        /// after the loop even if nothing was deleted, and returns false only when opening the key
        /// fails.
        /// </summary>
        public static bool DeleteMatchingCOMportsFromRegistry(
            List<string> COMportsToDelete,
            out int numDeleted)
        {
            numDeleted = 0;

            try
            {
                // Open the subKey for read (false) write (true)
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(
                    COM_PORTS_KEYS_PATH, true))
                {
                    if (regKey == null)
                    {
                        throw new System.Exception(@"COM ports registry key not found (2).");
                    }
                    try
                    {
                        for (int i = 0; i < COMportsToDelete.Count; i++)
                        {
                            try
                            {
                                string curCOMname = COMportsToDelete[i];
                                regKey.DeleteValue(curCOMname);
                                numDeleted++;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static void DeleteAllNonPresentCOMports(bool bGiveYesNoChoice)
        {
            List<string> COmportsInReg;
            if (GetAllCOMportNames_includingNonPresentOnes(
                    out COmportsInReg) == false)
            {
                MessageBox.Show("Error. COM ports could not be read.");
                return;
            }

            var compCOMportNamesInReg = ArraysHelper.StringArrToStringList(
                SerialPortHelper.GetSerialPortNames());
            // Appends a colon to each present port, so COM3 becomes COM3:, letting the names be
            // compared with the registry value names during the subtraction.
            for (int i = 0; i < compCOMportNamesInReg.Count; i++)
            {
                compCOMportNamesInReg[i] = compCOMportNamesInReg[i] + ":";
            }
            var nonPresentCOMportsInReg = StringFuncs.SubstractStringList_fromStringList(
                COmportsInReg,
                compCOMportNamesInReg);

            if (nonPresentCOMportsInReg.Count == 0)
            {
                MessageBox.Show("No NON-PRESENT COM ports to delete");
                return;
            }

            bool bDeleteAll = false;
            // When bGiveYesNoChoice is false, everything found is deleted without asking.
            if (bGiveYesNoChoice == true)
            {
                if (MessageBoxHelper.DoYesNoMessageBox(
                    "Found NON-PRESENT COM ports:\r\n\r\n" +
                        StringFuncs.GetStringList_asCommaSeperatedString(nonPresentCOMportsInReg) +
                        "\r\n\r\n" +
                        "Delete all?"
                        ) == true)
                {
                    bDeleteAll = true;
                }
            }
            else
            {
                bDeleteAll = true;
            }

            int numDeleted = 0;
            // numDeleted stays 0 when the user declines or the delete call fails, which leads to
            // the No COM ports were deleted message.
            if (bDeleteAll == true)
            {
                int NumDeletedRes;
                if (DeleteMatchingCOMportsFromRegistry(
                        nonPresentCOMportsInReg,
                        out NumDeletedRes) == true)
                {
                    numDeleted = NumDeletedRes;
                }
            }

            if (numDeleted > 0)
            {
                MessageBox.Show(String.Format("{0} COM ports have been deleted. Please restart the PC for this to take effect",
                    numDeleted));
                return;
            }
            MessageBox.Show("No COM ports were deleted");
            return;
        }
    }
}
