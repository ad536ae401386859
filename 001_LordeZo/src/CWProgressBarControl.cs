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
        public bool m_bTwoTone = false;  // the fill colour on top and half as bright below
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
            // The value is drawn as its percentage of the Minimum..Maximum range.
            double percentage = 100.0 * (this.Value - this.Minimum) / System.Math.Max(1, this.Maximum - this.Minimum);
            CWProgressBar.DrawAprogressBar(e.Graphics, rect, percentage, colH, colL, this.m_bTwoTone);
        }
    }
}
