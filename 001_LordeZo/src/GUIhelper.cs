using System.Windows.Forms;

namespace LordeZo
{
    public class GUIhelper
    {
        /// <summary>
        /// Puts the control's top-left corner at (x, y) and gives it the width and height.
        /// </summary>
        public static void SetControl_sizeAndPosition_WH(Control control, int x, int y, int width, int height)
        {
            control.SetBounds(x, y, width, height);
        }
    }
}
