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
            // out inside that area and not over the full control.
            Rectangle rect = e.ClipRectangle;
            CWData.Colour colH = CWData.Colour.ColorToColour(this.m_foreColor);
            CWData.Colour colL = CWData.Colour.ColorToColour(this.m_backColor);
            CWProgressBar.DrawAprogressBar(e.Graphics, rect, this.Value, colH, colL, false);
        }
    }
}
