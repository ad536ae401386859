/*
 * Shows message boxes: an OK box kept above other windows, and a Yes/No box whose answer is turned
 * into a bool.
 */
namespace LordeZo
{
    public class MessageBoxHelper
    {
        // MB_TOPMOST
        private const System.Windows.Forms.MessageBoxOptions TopMostOption = (System.Windows.Forms.MessageBoxOptions)0x40000;

        public static void DoTopMostMessageBox(string mess)
        {
            // The empty caption leaves the title bar blank, and the topmost option keeps the box
            // in front of other windows.
            System.Windows.Forms.MessageBox.Show(mess, "",
                   System.Windows.Forms.MessageBoxButtons.OK,
                   System.Windows.Forms.MessageBoxIcon.None,
                   System.Windows.Forms.MessageBoxDefaultButton.Button1,
                     TopMostOption);
        }
        public static bool DoYesNoMessageBox(string message)
        {
            string caption = "";
            var result = System.Windows.Forms.MessageBox.Show(message, caption,
                                         System.Windows.Forms.MessageBoxButtons.YesNo);

            // Any answer other than Yes gives false.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                return true;
            }

            return false;

        }
    }
}
