/*
 * A RadioButton that, after its normal painting, fills a square of its colour at the top-left and
 * then draws its Text in black.
 */
using System.Drawing;
using System.Windows.Forms;
using static LordeZo.COMMON;

namespace LordeZo
{
    public class LEDbutton : RadioButton
    {
        public Color m_blobColor = Color.Blue;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The square's side is the control height minus one.
            int size = Size.Height - 1;
            Rectangle blob = new Rectangle(new Point(0, 0), new Size(size, size));
            Brush b = new SolidBrush(m_blobColor);
            e.Graphics.FillRectangle(b, blob);
            b.Dispose();

            Brush textBrush = new SolidBrush(Color.Black);
            e.Graphics.DrawString(Text, Font, textBrush, Size.Width, 1);
            textBrush.Dispose();
        }
    }
}
