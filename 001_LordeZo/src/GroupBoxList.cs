using System.Collections.Generic;

using System.Windows.Forms;


namespace LordeZo
{
	/// <summary>
	/// Lines are kept in list order, and after any removal each line's position index equals its
	/// list position.
	/// </summary>
	public class GroupBoxList
	{
		// =======================
		private Panel m_pOuterPanel;
		private List<SingleGroupBoxLineLineHolder> m_groupBoxLines = new List<SingleGroupBoxLineLineHolder>();



		// ======================================
		// - args:
		//		- bShouldWrite_ID_inEachPanel	- just useful for debugging / testing
		public GroupBoxList(Panel pOuterPanel, bool bShouldWrite_ID_inEachPanel)
		{
			m_pOuterPanel = pOuterPanel;
		}
		



		// ###########################################



		// ==============================================
		public void AddGroupBoxLine_andInitContents(BaseGroupBoxLineContents pBasePanelContents, string panelNameStr, int panelHeight, int panelLeftMargin, int panelRightMargin)
		{
			// A duplicate ID is ignored without any signal. Callers can check first with
			// DoesGroupBoxLineWithMatching_ID_alreadyExist.
			if (DoesGroupBoxLineWithMatching_ID_alreadyExist(pBasePanelContents.m_IDstr))	// each panel has to have a unique ID string. if not, return prematurely
			{
				return;
			}

			// The index is the current count, so a new line always goes to the bottom.
			int newGroupBoxLineIndex = m_groupBoxLines.Count;
			SingleGroupBoxLineLineHolder newGroupBox = new SingleGroupBoxLineLineHolder(m_pOuterPanel, newGroupBoxLineIndex, pBasePanelContents.m_IDstr, pBasePanelContents, panelNameStr, panelHeight, panelLeftMargin, panelRightMargin);


			// - threadsafe
			lock(m_groupBoxLines)
			{
				m_groupBoxLines.Add(newGroupBox);	// add the newly created GroupBoxLine to our list
			}

			// - the outer panel may need scrolling stuff recalculating
			Redraw_allGroupBoxLines();
		}


		public int GetNumGroupBoxLine()
		{
			return m_groupBoxLines.Count;
		}

		public SingleGroupBoxLineLineHolder GetRefToNthGroupBoxLine(int n)
		{
			// Not locked; n must be 0 to Count-1 or List throws.
			return m_groupBoxLines[n];
		}



		// - try to get a groupBoxLine with a matching ID string. if no match, return null
		public SingleGroupBoxLineLineHolder GetRefToGroupBoxLine_withMatchIDstr(string str)
		{
			for(int i=0; i<m_groupBoxLines.Count; i++)
			{
				SingleGroupBoxLineLineHolder check = m_groupBoxLines[i];
				if(check.m_ourIDstr == str)
				{
					return check;
				}
			}

			// not found
			return null;
		}

		public void RemoveGroupBoxLine_withMatchingID(string IDstr)
		{
			bool bFound = false;
			int foundInd = -99;

			// - threadsafe
			lock (m_groupBoxLines)
			{
				for (int i = 0; i < m_groupBoxLines.Count; i++)
				{
					SingleGroupBoxLineLineHolder check = m_groupBoxLines[i];
					if (check.m_ourIDstr == IDstr)
					{
						// The scan continues after a match. Add refuses duplicate IDs, so at most
						// one line matches.
						foundInd = i;
						bFound = true;
					}
				}


				if (bFound)
				{
					// Controls come off first, then the entry. Reindexing then closes the gap,
					// e.g. removing index 1 of 3 moves old index 2 to 1.
					m_groupBoxLines[foundInd].RemoveDeviceControls();
					m_groupBoxLines.RemoveAt(foundInd);

					// Locks again inside this lock; Monitor is re-entrant on the same thread, so
					// this cannot deadlock.
					UpdateAllGroupBoxLinesWithTheirCurrentListIndex();
				}
			}
			
			Redraw_allGroupBoxLines();
		}


		public void RemoveAllGroupboxLines()
		{
			// - threadsafe
			lock (m_groupBoxLines)
			{
				while (m_groupBoxLines.Count > 0)
				{
					SingleGroupBoxLineLineHolder aGroupBoxLine = m_groupBoxLines[0];
					// Unlike single removal, this also destroys each line's contents.
					aGroupBoxLine.m_panelContents.DestroyGroupBoxLineContents();
					aGroupBoxLine.RemoveDeviceControls();
					m_groupBoxLines.RemoveAt(0);
				}
			}
			Redraw_allGroupBoxLines();
		}





		// =======================================
		public void Redraw_allGroupBoxLines()
		{
			// - it can be useful to allow the caller to force a global redraw (e.g. app resizes window)
			m_pOuterPanel.Invalidate(false);
		}


		// - called when we need to insert/remove/shift this device's controls in the guiControls
		private void UpdateAllGroupBoxLinesWithTheirCurrentListIndex()
		{
			//we need to adjust the vertical positions of all ControlGroup controls stored in this tab, and redraw them
			// any that have a position index greater than the one that we are inserting/removing are moved on/back one

			// - threadsafe
			lock (m_groupBoxLines)
			{
				for (int i = 0; i < m_groupBoxLines.Count; i++)
				{
					m_groupBoxLines[i].GiveNewPositionIndex_andPositionPanelFromThis(i);
				}
			}
		}



		// =============
		public bool DoesGroupBoxLineWithMatching_ID_alreadyExist(string thisIDstr)
		{
			// - threadsafe
			lock (m_groupBoxLines)
			{
				for (int i = 0; i < m_groupBoxLines.Count; i++)
				{
					if (m_groupBoxLines[i].m_ourIDstr == thisIDstr)
						return true;
				}

				return false;
			}
		}
	}
}
