/*
 * Creates one GroupBox inside an outer panel, stacks it as a row at a given index, and then hands
 * the box to a BaseGroupBoxLineContents to fill. Rows sit at index times panel height with no gap,
 * and each row's width is the outer panel's width minus both margins. Calling
 * GiveNewPositionIndex_andPositionPanelFromThis again moves the row and recomputes its width from
 * the panel's current width.
 */
using System.Windows.Forms;

namespace LordeZo
{
    public class SingleGroupBoxLineLineHolder
    {

        public const int PANEL_ITEM_Y_SPACING = 0;

        private int m_panelLeftMargin = 5;
        private int m_panelRightMargin = 5;
        private int m_panelHeight = 60;

        private Panel                   m_pOuterPanel;
        private GroupBox                m_ourGroupBox;
        private int                     m_ourPositionIndex      =   -99;
        public  BaseGroupBoxLineContents m_panelContents;
        public string                   m_ourIDstr              =   "notset";





        /// <summary>
        /// The group box is added and positioned before the contents' Init runs, so the contents
        /// receive a box that already has its size.
        /// </summary>
        public SingleGroupBoxLineLineHolder(Panel pOuterPanel,
                                                                int ourPositionIndex, 
                                                                string IDstr,
                                                                BaseGroupBoxLineContents pPanelContents, 
                                                                string panelNameStr,
                                                                int panelHeight,
                                                                int panelLeftMargin,
                                                                int panelRightMargin)
        {
            m_pOuterPanel = pOuterPanel;
            m_ourPositionIndex = ourPositionIndex;
            m_ourIDstr = IDstr;
            m_panelHeight = panelHeight;
            m_panelLeftMargin = panelLeftMargin;
            m_panelRightMargin = panelRightMargin;

            m_ourGroupBox = new GroupBox();
            m_pOuterPanel.Controls.Add(m_ourGroupBox);

            m_ourGroupBox.Text = panelNameStr;

            GiveNewPositionIndex_andPositionPanelFromThis(ourPositionIndex);

            m_panelContents = pPanelContents;
            m_panelContents.InitGroupBoxLineContents(m_ourGroupBox);
        }


        /// <summary>
        /// Only detaches the group box from the outer panel; the other rows keep their positions
        /// until they are re-indexed.
        /// </summary>
        public void RemoveDeviceControls()
        {
            m_pOuterPanel.Controls.Remove(m_ourGroupBox);
        }

        /// <summary>
        /// Example: index 3 with height 60 gives Y = 180; a 400-pixel-wide panel with margins 5 and
        /// 5 gives width 390.
        /// </summary>
        public void GiveNewPositionIndex_andPositionPanelFromThis(int newIndex)
        {
            m_ourPositionIndex = newIndex;
            int panelPosY = m_ourPositionIndex * m_panelHeight;
            int theWidth = m_pOuterPanel.Width - m_panelLeftMargin - m_panelRightMargin;

            m_ourGroupBox.Location = new System.Drawing.Point(m_panelLeftMargin, panelPosY);
            m_ourGroupBox.Size = new System.Drawing.Size(theWidth, m_panelHeight);
        }



    }
}
