/*
 * Draws a horizontal progress bar into a rectangle: a filled part grows from the left edge to the
 * clamped percentage of the width, and the empty part covers the rest. In two-tone mode each part
 * is split into a top half in its colour and a bottom half at half that colour's red, green and
 * blue values; otherwise each part is one solid fill. Every brush is created and disposed inside
 * the call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using static LordeZo.COMMON;

using NorbeRo;
using static NorbeRo.MATH;

namespace LordeZo
{
    public class CWProgressBar
    {
        public static void DrawAprogressBar(Graphics g,
            Rectangle fullRect,
            double percentageFill,
            Colour foreColour,
            Colour backColour,
            bool bTwoTone)
        {
            // Clamping first keeps fillWidth between zero and the full width, so the empty width
            // below can never go negative.
            percentageFill = LimitDouble(percentageFill, 0, 100);//protect against feeding in silly data

            // The cast truncates, and the empty part takes what is left: width 200 at 37.5% gives
            // fillWidth 75, emptyStartX Left+75 and emptyWidth 125.
            int fillWidth = (int)(fullRect.Width * (percentageFill / 100));
            int emptyStartX = fullRect.Left + fillWidth;
            int emptyWidth = fullRect.Width - fillWidth;

            if (bTwoTone)
            {
                // For an odd height the lower band gets the extra row: height 11 gives a top band
                // of 5 and a bottom band of 6.
                int dividingHeight = fullRect.Height / 2;
                int lowY = fullRect.Top + dividingHeight;
                int lowHeight = fullRect.Height - dividingHeight;
                Brush lightBrush = null;
                Brush darkBrush = null;

                GetTwoBrushTonesOfGivenColour(foreColour, ref lightBrush, ref darkBrush);

                Rectangle topBarsRect = new Rectangle(fullRect.Left, fullRect.Top, fillWidth, dividingHeight);
                g.FillRectangle(lightBrush, topBarsRect);
                Rectangle lowBarsRect = new Rectangle(fullRect.Left, lowY, fillWidth, lowHeight);
                g.FillRectangle(darkBrush, lowBarsRect);
                lightBrush.Dispose();
                darkBrush.Dispose();

                Brush lightBrush2 = null;
                Brush darkBrush2 = null;

                GetTwoBrushTonesOfGivenColour(backColour, ref lightBrush2, ref darkBrush2);

                Rectangle topEmptyRect = new Rectangle(emptyStartX, fullRect.Top, emptyWidth, dividingHeight);
                g.FillRectangle(lightBrush2, topEmptyRect);
                Rectangle lowEmptyRect = new Rectangle(emptyStartX, lowY, emptyWidth, lowHeight);
                g.FillRectangle(darkBrush2, lowEmptyRect);
                lightBrush2.Dispose();
                darkBrush2.Dispose();
            }
            else
            {
                Brush fgBrush = new SolidBrush(Colour.ColourToColor(foreColour));
                Rectangle fgRect = new Rectangle(fullRect.Left, fullRect.Top, fillWidth, fullRect.Height);
                g.FillRectangle(fgBrush, fgRect);
                fgBrush.Dispose();

                Brush bgBrush = new SolidBrush(Colour.ColourToColor(backColour));
                Rectangle bgRect = new Rectangle(emptyStartX, fullRect.Top, emptyWidth, fullRect.Height);
                g.FillRectangle(bgBrush, bgRect);
                bgBrush.Dispose();
            }
        }

        /// <summary>
        /// Hands back two new brushes through the ref parameters, and the caller must dispose both;
        /// the dark tone halves each channel, so 200,100,50 gives 100,50,25.
        /// </summary>
        static void GetTwoBrushTonesOfGivenColour(Colour lightColour, ref Brush lightBrush, ref Brush darkBrush)
        {
            Colour darkColour = new Colour(lightColour.red / 2, lightColour.green / 2, lightColour.blue / 2);
            lightBrush = new SolidBrush(Colour.ColourToColor(lightColour));
            darkBrush = new SolidBrush(Colour.ColourToColor(darkColour));
        }
    }
}
