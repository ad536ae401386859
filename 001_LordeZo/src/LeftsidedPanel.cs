using System.Linq;

using System.Windows.Forms;

// :. Scroll Bar in Left Side Panel .: - https://www.codeproject.com/Articles/27629/Scroll-Bar-in-Left-Side-Panel
namespace LordeZo
{
	public class LeftSidedPanel : System.Windows.Forms.Panel
	{
		private const int WS_EX_LEFTSCROLLBAR = 0x00004000;
		
		// from Control class
		protected override CreateParams CreateParams
		{
			get
			{
				// CreateParams is read when the handle is created; OR keeps the base styles.
				CreateParams ret = base.CreateParams; // get base params
				ret.ExStyle |= WS_EX_LEFTSCROLLBAR;  // add new style for creating panel
				return ret;
			}
		}
	}
}
