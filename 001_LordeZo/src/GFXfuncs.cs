/*
 * Static GDI+ helpers that draw a rectangle outlined, filled opaque or filled with an alpha level,
 * onto a Bitmap or any Graphics. They also draw text with a chosen horizontal alignment and an
 * optional vertical direction. Each call creates and disposes its own pen, brush or string format.
 */
using System.Drawing;

using NorbeRo;


namespace LordeZo
{
    public class GFXfuncs
    {
        //----------------------------------------------------------------------------------------
        // GRAPHICS (GDI) SECTION...
        //----------------------------------------------------------------------------------------
        public static void Draw_rectOntoBitmap(Bitmap destBitmap, Colour colour, CRect rect, bool bFilled, bool bTransparent, int alphaZeroTo255)
        {
            // The using block disposes the Graphics made for the bitmap once the rectangle is
            // drawn; the bitmap itself stays with the caller.
            using (Graphics g = Graphics.FromImage(destBitmap))
            {
                GFXfuncs.Draw_rectToDestGraphicsObject(g, colour, rect, bFilled, bTransparent, alphaZeroTo255);
            }
        }//end Draw_rectOntoBitmap()

        //-------------------------------------------------------------
        public static void Draw_rectToDestGraphicsObject(System.Drawing.Graphics g, Colour colour, CRect rect, bool bFilled, bool bTransparent, int alphaZeroTo255)
        {
            // ColourToColor goes through Color.FromArgb, so any channel outside 0 to 255 throws
            // before anything is drawn.
            Color col1 = Colour.ColourToColor(colour);

            // An outline ignores bTransparent and alphaZeroTo255, and is drawn opaque with a
            // one-pixel pen.
            if (!bFilled)
            {
                Pen pen = new Pen(col1);
                g.DrawRectangle(pen, new Rectangle(rect.left, rect.top, rect.Width(), rect.Height()));

                pen.Dispose();
            }
            else
            {
                if (bTransparent)
                {
                    Color col2;
                    col2 = Colour.ColourToColor(colour);

                    // alphaZeroTo255 sets only the alpha on the same RGB. 255 is fully opaque, 128
                    // lets about half of what lies beneath show through, and values outside 0 to
                    // 255 throw.
                    SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(alphaZeroTo255, col2));

                    g.FillRectangle(brush, new Rectangle(rect.left, rect.top, rect.Width(), rect.Height()));

                    brush.Dispose();
                }
                else
                {
                    SolidBrush brush = new SolidBrush(col1);
                    g.FillRectangle(brush, new Rectangle(rect.left, rect.top, rect.Width(), rect.Height()));

                    brush.Dispose();
                }
            }

        }//end Draw_rectToDestGraphicsObject()

        //-------------------------------------------------------------
        public static void DrawText(System.Drawing.Graphics g, string messageText, int Xpos, int Ypos, System.Drawing.Font font, System.Drawing.Color color, bool bVertical, TEXT_ALIGNMENT horizAlignment)
        {
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(color);
            System.Drawing.StringFormat textFormat = new System.Drawing.StringFormat();

            // No branch matches DRAWTEXT_ALIGNMENT_near, so it keeps the StringFormat default of
            // Near, the same result as left.
            if (horizAlignment == TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_left)
            {
                textFormat.Alignment = StringAlignment.Near;
            }
            else if (horizAlignment == TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_centre)
            {
                textFormat.Alignment = StringAlignment.Center;
            }
            else if (horizAlignment == TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_far)
            {
                textFormat.Alignment = StringAlignment.Far;
            }

            if (bVertical)
            {
                // Setting FormatFlags this way replaces any other format flags rather than adding
                // to them.
                textFormat.FormatFlags = StringFormatFlags.DirectionVertical;

            }

            //-------------------
            g.DrawString(messageText, font, brush, new System.Drawing.PointF(Xpos, Ypos), textFormat);

            brush.Dispose();
            textFormat.Dispose();

        }//end DrawText()
    }//end class
}
