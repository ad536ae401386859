using NorbeRo;
using System;
using System.Linq;

namespace LordeZo
{
    public class PrinterHelper
    {
        // Holds the printer chosen by SelectPrinter; it starts with the system default printer.
        static System.Drawing.Printing.PrintDocument m_printDocument = new System.Drawing.Printing.PrintDocument();

        /// <summary>
        /// Opens the Printer's Properties [Dialog Window], and applies the
        /// values that were set by the user to the given printer settings.
        /// HANDLE NOTE: HGLOBAL values are unstable, you should lock/unlock
        ///              and ALWAYS free this value.
        /// </summary>
        /// <param name="printerSettings">Desired printer settings.</param>
        /// <param name="theForm">Form that you wish the dialog to be bound to.</param>
        public static void OpenPrinterPropertiesDialog(System.Drawing.Printing.PrinterSettings printerSettings, System.Windows.Forms.Form theForm)
        {
            // Obtain DEVMODE & verify non-null handle.
            //	* Due to the fact the System.Drawing.Printer class doesn't really employ the new printer
            //	  features of Windows XP/2000, we can use the handle that is already stored
            //	  there and not worry about a null handle.
            IntPtr hDevMode = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);
            //	* Lock memory handle and copy the values the object is already aware of.
            IntPtr pDevMode = GlobalLock(hDevMode);

            // Get size needed for DEVMODE and PrinterInfo and allocate memory.
            IntPtr hDevModeNew = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                    DocumentProperties(theForm.Handle, IntPtr.Zero, printerSettings.PrinterName, pDevMode, ref pDevMode, 0)
                );

            // OPEN DOCUMENT PROPERTIES WINDOW
            DocumentProperties(theForm.Handle, IntPtr.Zero, printerSettings.PrinterName, hDevModeNew, ref pDevMode, 14);

            // Receive user values and clean up.
            GlobalUnlock(hDevMode);

            // SetHdevmode copies from the handle, so hDevModeNew can be freed right after these
            // two calls.
            printerSettings.SetHdevmode(hDevModeNew);
            printerSettings.DefaultPageSettings.SetHdevmode(hDevModeNew);

            // Frees the handle from GetHdevmode. It was unlocked first.
            GlobalFree(hDevMode);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(hDevModeNew);
        }
        // Get the first avaiable installed printer name
        public static string GetNameOf_firstAvailablePrinter()
        {
            // Returns an empty string when no printer is installed.
            if( System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            return "";

            return System.Drawing.Printing.PrinterSettings.InstalledPrinters[0];
        }
        // Fill a combo box with available installed printer names. Also, select the given printer name
        public static void FillComboBoxWithPrinterList_andSelectGivenPrinterName(System.Windows.Forms.ComboBox comboBox, string printerNameToSelect)
       {
            System.Drawing.Printing.PrintDocument prtDoc = new System.Drawing.Printing.PrintDocument();

           // Only "notset" is checked here. A name that matches no printer just leaves the
           // selection unchanged.
           bool bSelect = printerNameToSelect != "notset";
            comboBox.Items.Clear();
            int n = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count;
            for (int i = 0; i < n; i++)
            {
                string name = System.Drawing.Printing.PrinterSettings.InstalledPrinters[i];
                comboBox.Items.Add(name);
                if (name == printerNameToSelect)
                {
                    // If duplicate names existed, IndexOf would pick the first match.
                    comboBox.SelectedIndex = comboBox.Items.IndexOf(name);
                }
            }
        }
        // Select the given (installed) printer for use
        public static void SelectPrinter(string printerName)
        {
            // The setting stays with the shared PrintDocument, which GetCurrentPrinter reads.
            m_printDocument.PrinterSettings.PrinterName = printerName;
        }
        // Get the name of the currently set (installed) printer for use
        public static string GetCurrentPrinter()
        {
            // The printer chosen by SelectPrinter, or the system default if none was chosen.
            return m_printDocument.PrinterSettings.PrinterName;
        }
        // Is the given printer online ?
        public static bool IsPrinterOnline(string printerName)
        {
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * from Win32_Printer");

            foreach (System.Management.ManagementBaseObject printer in searcher.Get())
            {
                // Names are compared without case. A printer not found counts as offline.
                if (printer["Name"].ToString().ToLower() == printerName.ToLower())
                    return printer["WorkOffline"].ToString().ToLower() == "false";
            }
            return false;
        }

        #region DLLImport statements.

        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern Int32 DocumentProperties(nint hwnd, nint hPrinter, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pDeviceName, nint pDevModeOutput, ref nint pDevModeInput, Int32 fMode);

        /// <summary>
        /// Locks a global memory handle, and provides you with a usable
        /// 'pointer'.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        /// <summary>
        /// Unlocks a global memory handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        /// <summary>
        /// Frees a global memory handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool GlobalFree(IntPtr hMem);

        #endregion // DLLImport
    }
}
