using System.Drawing;
using System.Windows.Forms;

namespace LordeZo
{
	/// <summary>
	/// A label that wraps its text at MaximumSize.Width and grows in height to show all of it.
	/// </summary>
	public class GrowLabel : Label
	{
		public override Size GetPreferredSize(Size proposedSize)
		{
			if (MaximumSize.Width <= 0)
				return base.GetPreferredSize(proposedSize);

			Size textSize = TextRenderer.MeasureText(Text, Font, new Size(MaximumSize.Width - Padding.Horizontal, 0), TextFormatFlags.WordBreak);
			return new Size(textSize.Width + Padding.Horizontal, textSize.Height + Padding.Vertical);
		}
	}
}
