using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;


using NorbeRo;



namespace LordeZo
{
//---------------------------------------------------
public class FormLine : System.Windows.Forms.Control
{
    /// <summary>
    /// Drawing happens during construction on e.Graphics. Negative height is clamped so the line
    /// never rises, but width is not clamped. For example, x 10, y 20, width 100 and height -5 give
    /// a line from (10,20) to (110,20).
    /// </summary>
    public FormLine(PaintEventArgs e, int x, int y, int width, int height)
    {
        if (height < 0)
        {
            height = 0;
        }

        // get the graphics object...
        System.Drawing.Graphics g = e.Graphics;

        // ControlDark follows the system colour scheme.
        Pen pen = new Pen(System.Drawing.Color.FromKnownColor(KnownColor.ControlDark), 1.0f);

        g.DrawLine(pen, x, y, x + width, y + height);
        pen.Dispose();

    }//end constructor

}//end class

//--------------------------------------------------------------
public class LogBox : RichTextBox
{
    /// <summary>
    /// This holds only the newest messages that fit the box height. It is guarded by a lock because
    /// messages may be added from several places.
    /// </summary>
    List<SCREEN_MESSAGE> m_logList = new List<SCREEN_MESSAGE>();//main empty listbox

    //-------------------------------------------
    public void AddLogMessage(string logText, NorbeRo.TextColour textCol)
    {
        // first add the message to our queue...
        lock (m_logList)
        {
            // Add a new item to the list...
            m_logList.Add(new SCREEN_MESSAGE(logText, DateTime.Now, textCol));

            // Remove items beyond the limits
            bool bSafety = false;
            // The oldest messages are trimmed until Count times FontHeight is at most Height minus
            // 10. For example, FontHeight 15 and Height 160 keep 10 messages. Reaching zero
            // messages also stops the loop.
            while (bSafety == false)
            {
                // Assessed whether the font is too big, and the messages would fall off the bottom
                // of the box.

                int fontSize = FontHeight;

                if ((fontSize * m_logList.Count) <= Height - 10 || m_logList.Count == 0)
                {
                    bSafety = true;
                }
                else
                {
                    // Index 0 holds the oldest message, so it goes first.
                    m_logList.RemoveAt(0);
                }
            }//end while
        }

        // Fill the window...
        RichTextBoxHelper.FillRichTextBox_withMessageList(this, m_logList, true, true);

    }//end AddLogMessage

}//end class



//--------------------------------------------------------------
public class ProgressPanelBar : Panel
{
    /// <summary>
    /// This stays null until SetUpProgressPanelBar runs, and FormatAndPositionSize_theProgressPanel
    /// reads it.
    /// </summary>
    List<TextBox> m_textBoxes;     // one TextBox per stage

    //-----------------------------------------------
    public ProgressPanelBar()
    {
    }

    //-----------------------------------------------
    public void SetUpProgressPanelBar( List<string> stagesList, int currentStage_indexedFrom1,
                                 Color pastCompletedStageColor, Color currentStageColor, Color futureUncompletedStageColor,
                                 Color pastCompletedStageTextColor, Color currentStageTextColor, Color futureUncompletedStageTextColor, 
                                 System.Drawing.Font theFont )
    {

        // 1. Make a TextBox for each string...
        m_textBoxes = new List<TextBox>();

        // Colour the current, completed and future stages differently...

        for (int index = 0; index < stagesList.Count; index++)
        {
            TextBox box = new TextBox();
            box.Text = stagesList[index];
            box.BorderStyle = BorderStyle.FixedSingle;
            box.Font = theFont;
            box.TextAlign = HorizontalAlignment.Center;

            // Stages count from 1. With current stage 2, index 0 is past, index 1 is current and
            // the rest are future. A value of 0 marks all stages as future, and one past the count
            // marks all as past.
            if (index + 1 == currentStage_indexedFrom1)
            {
                box.BackColor = currentStageColor;

                box.ForeColor = currentStageTextColor;
            }
            else if (index + 1 < currentStage_indexedFrom1)
            {
                box.BackColor = pastCompletedStageColor;

                box.ForeColor = pastCompletedStageTextColor;
            }
            else
            {
                box.BackColor = futureUncompletedStageColor;

                box.ForeColor = futureUncompletedStageTextColor;
            }

            m_textBoxes.Add(box);
        }//end for index...

        //  Add the TextBoxes to the panel...
        for (int index = 0; index < stagesList.Count; index++)
        {
            Controls.Add(m_textBoxes[index]);
        }//end for index...

        //  Position properly; as box appearance attributes and size/position
        // might be change later on...
        FormatAndPositionSize_theProgressPanel();

    }//end SetUpProgressPanelBar()

    //-----------------------------------------------
    public void FormatAndPositionSize_theProgressPanel()
    {
        // Integer division leaves the remainder unused at the right. For example, Width 305 with 3
        // stages gives boxes of 101 and leaves 2 px spare.
        int boxWidth = Width / m_textBoxes.Count;

        // Set the size and positon of the TextBoxes...
        for (int index = 0; index < m_textBoxes.Count; index++)
        {
            int xPos = boxWidth * index;

            // Every box gets the full panel height. Calling this again after a resize lays the
            // boxes out afresh.
            GUIhelper.SetControl_sizeAndPosition_WH(
                m_textBoxes[index], xPos, 0, boxWidth, Height
            );
        }//end for (index...)

    }//end FormatAndPositionSize_theProgressPanel()


}//end class
}
