using System.Drawing;
using NorbeRo;

namespace LordeZo
{
    public class CTextColourHelper
    {
        /// <summary>
        /// The colour of each TextColour name, the same as the RTF log's colour table.
        /// </summary>
        public static Color TextColour_to_Color(TextColour textColour)
        {
            // A new TextColour needs a case here and an entry at the same place in the RTF log's
            // colour table.
            switch (textColour)
            {
                case TextColour.red: return Color.Red;
                case TextColour.darkRed: return Color.DarkRed;
                case TextColour.blue: return Color.Blue;
                case TextColour.darkBlue: return Color.DarkBlue;
                case TextColour.green: return Color.Green;
                case TextColour.darkGreen: return Color.DarkGreen;
                case TextColour.orange: return Color.Orange;
                case TextColour.darkOrange: return Color.DarkOrange;
                case TextColour.silver: return Color.Silver;
                case TextColour.grey: return Color.Gray;
                case TextColour.yellow: return Color.Yellow;
                // Any value not listed gives Black, the first real entry of the RTF colour table.
                default: return Color.Black;
            }
        }
    }
}
