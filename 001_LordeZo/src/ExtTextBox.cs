/*
 * A TextBox that paints itself: it can draw a border of chosen colour and width, then draws its
 * Text through GFXfuncs.DrawText, with the anchor x and alignment picked from TextAlign.
 */
using System.Drawing;
using System.Windows.Forms;

using static LordeZo.COMMON;

namespace LordeZo
{
    public class ExtTextBox : TextBox
    {
        public ExtTextBox()
        {
            // UserPaint makes the control raise OnPaint, so the border and text drawn there are
            // what the box shows.
            SetStyle(ControlStyles.UserPaint, true);
        }

        public bool m_bHasBorder = false;
        public Color m_borderColor = Color.Wheat;
        public float m_borderWidth = 1f;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (m_bHasBorder)
            {
                Pen borderPen = new Pen(m_borderColor, m_borderWidth);
                // Insets the rectangle by the pen width minus one so thicker pens stay inside the
                // control: width 3 gives an origin of 2,2 and a size of Width-3 by Height-3.
                int lineWidthAdjust = (int)(m_borderWidth - 1);
                Rectangle cRect = new Rectangle(new Point(lineWidthAdjust, lineWidthAdjust),
                    new Size((Width - 1 - lineWidthAdjust), (Height - 1 - lineWidthAdjust)));
                e.Graphics.DrawRectangle(borderPen, cRect);
                borderPen.Dispose();
            }
            Font font = Font;
            var foreColour = ForeColor;
            // The x anchor follows the alignment: 0 for near, Width/2 for centre and Width for
            // far, always at the top edge.
            if (TextAlign == HorizontalAlignment.Center)
            {
                GFXfuncs.DrawText(e.Graphics, Text, Width / 2, 0, font, foreColour, false, TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_centre);
            }
            else if (TextAlign == HorizontalAlignment.Left)
            {
                GFXfuncs.DrawText(e.Graphics, Text, 0, 0, font, foreColour, false, TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_near);
            }
            else if (TextAlign == HorizontalAlignment.Right)
            {
                GFXfuncs.DrawText(e.Graphics, Text, Width, 0, font, foreColour, false, TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_far);
            }
            else
            {
                GFXfuncs.DrawText(e.Graphics, "textAlignError", 0, 0, font, foreColour, false, TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_near);
            }
        }
    }
}
