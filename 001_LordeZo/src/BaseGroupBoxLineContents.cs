/*
 * Base for group-box line contents: subclasses build their controls in Init and tear them down in
 * Destroy.
 */
using System.Windows.Forms;

namespace LordeZo
{
    public abstract class BaseGroupBoxLineContents
    {
        public abstract void InitGroupBoxLineContents(GroupBox pOurGroupBox);
        public abstract void DestroyGroupBoxLineContents();
        public string m_IDstr = "notset";
        public GroupBox m_pOurGroupBox;
    }

}
