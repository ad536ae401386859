using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NorbeRo;

namespace LordeZo
{
    /// <summary>
    /// Progress bar drawn by CWProgressBar in m_foreColor over m_backColor instead of in the
    /// Windows theme.
    /// </summary>
    public class CWProgressBarControl : ProgressBar
    {
        public bool m_bTwoTone = false;  // you can show -100 to +100 values
        public Color m_foreColor = Color.Green;
        public Color m_backColor = Color.Gray;

        public CWProgressBarControl()
        {
            // Set the ControlStyle to UserPaint to override the default Windows behavior
            SetStyle(ControlStyles.UserPaint, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // ClipRectangle can be just the invalidated part of the control, so the bar is laid
            // out over the whole client area and the paint is clipped to that part.
            Rectangle rect = this.ClientRectangle;
            Colour colH = Colour.ColorToColour(this.m_foreColor);
            Colour colL = Colour.ColorToColour(this.m_backColor);
            CWProgressBar.DrawAprogressBar(e.Graphics, rect, this.Value, colH, colL, false);
        }
    }
}
