using System.Drawing;
using NorbeRo;

namespace LordeZo
{
    public class CCommon
    {
        public static void SwapRectangles(ref Rectangle rect1, ref Rectangle rect2)
        {
            Rectangle temp = rect1;
            rect1 = rect2;
            rect2 = temp;
        }

        /// <summary>
        /// Marks the rectangle as not set: position and size all Globals.iNOTSET.
        /// </summary>
        public static void SetRectangletoNotSet(ref Rectangle rect)
        {
            rect = new Rectangle(Globals.iNOTSET, Globals.iNOTSET, Globals.iNOTSET, Globals.iNOTSET);
        }
    }
}
