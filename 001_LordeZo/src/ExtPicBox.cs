/*
 * A PictureBox that hands its painting and mouse input to the CWImageControlBase object in
 * m_imageClass, which draws the picture and keeps the input state. AddEventHandlers must be called
 * to wire the handlers; each further call subscribes them again, so every event would be handled
 * twice. Handlers do nothing unless m_imageClass is set, and most also require the box to be
 * Visible. A press and release at the same pixel becomes a click call on the image object, and an
 * optional 100 ms timer pushes the cursor position to it even when no mouse event arrives.
 */
using System;

using System.Drawing;

using System.Windows.Forms;

using NorbeRo;


namespace LordeZo
{
//-----------------------------------------------------
public class ExtPicBox : PictureBox
{
    /// <summary>
    /// Paint, wheel, mouse and timer handling do nothing while this is null, and each locks on
    /// this object while it runs.
    /// </summary>
    public CWImageControlBase m_imageClass;

    /// <summary>
    /// A WinForms timer, so its Tick runs on the UI thread. It does nothing until
    /// SetUpRefreshAtIntervalsTimer starts it.
    /// </summary>
    Timer m_timerlineTimer = new Timer();

    //---------------------------------------------------
    // for mouse clicks...
    Point m_mousePos_whenLEFTmouseButtonDownOccured = new Point(-99, -99);
	/// <summary>
	/// Both points start at (-99, -99), so a release inside the box, whose coordinates are not
	/// negative, cannot match a press that never happened.
	/// </summary>
	Point m_mousePos_whenRIGHTmouseButtonDownOccured = new Point(-99, -99);

    public int m_picBoxDebugCounter;

    //---------------------------------------------------
    public void AddEventHandlers()
    {
        //=====================================================
        // Add these event handlers
        this.Paint += new PaintEventHandler(this.ExtPicControl_onPaint);

        this.MouseWheel += new MouseEventHandler(this.ExtPicBox_OnMouseWheel);

        this.MouseDown += new MouseEventHandler(this.ExtPicBox_OnMouseDown);

        this.MouseUp += new MouseEventHandler(this.ExtPicBox_OnMouseUp);

        this.MouseMove += new MouseEventHandler(this.ExtPicBox_OnMouseMove);

        this.MouseHover += new EventHandler(this.ExtPicBox_OnMouseHover);

        this.MouseEnter += new EventHandler(ExtPicControl_mouseEnter);
        this.MouseLeave += new EventHandler(ExtPicControl_mouseLeave);

        this.MouseDoubleClick += new MouseEventHandler(this.ExtPicBox_OnMouseDoubleClick);
    }//end AddEventHandlers()

    //-contol level events---------------------------------
    //-----------------------------------------------------
    private void ExtPicControl_onPaint(Object sender, PaintEventArgs e)
    {

        if (Visible && m_imageClass != null)
        {
            lock (m_imageClass)
            {
                // The current size is passed before every draw, so after a resize the image object
                // works with the new Width and Height.
                m_imageClass.GiveNewContainingPictureBoxSize(Width, Height);

                m_imageClass.DrawThePictureControl(this, e);
            }//endlock
        }

    }//end ExtPicControl_onPaint()

    //-----------------------------------------------------
    protected void SetUpRefreshAtIntervalsTimer()
    {
        // Refresh rate is approx 10 Hertz...
        int ms = 100;

        //==============================================================
        // Set up timer callback...

        //-callback function-----------------------
        m_timerlineTimer.Interval = ms;
        // Each call adds another Tick handler, so calling this twice would push the mouse position
        // twice per tick.
        m_timerlineTimer.Tick += new System.EventHandler(GUI_timer_event);

        m_timerlineTimer.Enabled = true;
        m_timerlineTimer.Start();

    }//end public void SetUpRefreshAtIntervalsTimer

    //-----------------------------------------------------
    private void GUI_timer_event(Object myObject, EventArgs myEventArgs)
    {
        if (m_imageClass != null)
        {
            lock (m_imageClass)
            {
                // The position comes from Cursor.Position rather than from an event, so the image
                // object learns where the mouse is about every 100 ms even while no move event
                // fires.
                SetMousePositionInfo();
            }
        }


    }//end GUI_timer_event()

    //-----------------------------------------------------
    private void ExtPicBox_OnMouseWheel(Object sender, MouseEventArgs e)
    {

    if (Visible && m_imageClass != null)
    {
        lock (m_imageClass)
        {
            // Acts only when the wheel event came from this very box, compared by window handle.
            // The sender must be a PictureBox, or the cast throws.
            if (Handle == ((PictureBox)sender).Handle)
            {
                m_imageClass.SetNewWheelMovement(e.Delta);
            }
        }
    }
}//end ExtPicBox_OnMouseWheel()

    //-----------------------------------------------------
    private void ExtPicBox_OnMouseDown(Object sender, MouseEventArgs e)
    {

    if (Visible && m_imageClass != null)
    {
        lock (m_imageClass)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A left press marks the button as held, raises the since-last-test flag, and
                // keeps the press position for the click test in ExtPicBox_OnMouseUp.
                m_imageClass.SetLeftMouseButtonHeld(true);
                m_imageClass.m_bBeenLeftButtonDown_sinceLastTest = true;

                m_mousePos_whenLEFTmouseButtonDownOccured.X = e.X;
                m_mousePos_whenLEFTmouseButtonDownOccured.Y = e.Y;

                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                m_imageClass.SetRightMouseButtonHeld(true);

                m_imageClass.m_bBeenRightButtonDown_sinceLastTest = true;

                m_mousePos_whenRIGHTmouseButtonDownOccured.X = e.X;
                m_mousePos_whenRIGHTmouseButtonDownOccured.Y = e.Y;
            }
        }
    }

    }//end ExtPicBox_OnMouseDown()

    //-----------------------------------------------------
    private void ExtPicBox_OnMouseUp(Object sender, MouseEventArgs e)
    {

        if (Visible && m_imageClass != null)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_imageClass.SetLeftMouseButtonHeld(false);
                m_imageClass.m_bBeenLeftButtonUp_sinceLastTest = true;


                //the case where there was no mouse movement....
                if (e.X == m_mousePos_whenLEFTmouseButtonDownOccured.X &&
                    e.Y == m_mousePos_whenLEFTmouseButtonDownOccured.Y)
                {
                    // A release at exactly the press pixel counts as a click. Pressing at (40, 12)
                    // and releasing at (41, 12) makes no click call, though the held and button-up
                    // state above is still updated.
                    DoExtPicBoxMouseLeftClickAction(e);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                m_imageClass.SetRightMouseButtonHeld(false);
                m_imageClass.m_bBeenRightButtonUp_sinceLastTest = true;

                //the case where there was no mouse movement....
                if (e.X == m_mousePos_whenRIGHTmouseButtonDownOccured.X &&
                    e.Y == m_mousePos_whenRIGHTmouseButtonDownOccured.Y)
                {
                    DoExtPicBoxMouseRightClickAction(e);
                }
            }
        }///end if (Visible && m_imageClass != null)

    }//end ExtPicBox_OnMouseUp()

    //-----------------------------------------------------
    private void ExtPicBox_OnMouseDoubleClick(Object sender, MouseEventArgs e)
    {
        if (Visible && m_imageClass != null)
        {
            // Only the flag is set here. A double click also raises the ordinary down and up
            // events, so the image object receives those too.
            m_imageClass.m_bBeenMouseDoubleClick_sinceLastTest = true;
        }
    }//end ExtPicBox_OnMouseDoubleClick()

    //---------------------------------------------------
    private void SetMousePositionInfo()
    {
        //----------------------------------------------------------
        Point pC = this.PointToClient(Cursor.Position);

        // so give the loader and control the mouse position
        // relative to ITS DISPLAYED WINDOW (not its screen or world space)
        m_imageClass.GiveNewMousePos(pC);

    }//end SetMousePositionInfo()

    //---------------------------------------------------
    private void SetPictureBoxPositionInfo()
    {
        //----------------------------------------------------------
        // so give the loader and control the picture box size
        m_imageClass.GiveNewPicBoxSize(Width, Height);

    }//end SetPictureBoxPositionInfo()

    //---------------------------------------------------
    private void ExtPicBox_OnMouseMove(Object sender, MouseEventArgs e)
    {

        if (Visible && m_imageClass != null)
        {
            // Each move sends the new client position and stamps the time; the hover handler
            // updates the same time stamp.
            SetMousePositionInfo();

            // tell the GL screen that we got ourselves a mouse move...
            m_imageClass.m_bMouseIsHoveringOverUs = true;
            m_imageClass.m_dateTimeOfLastMouseMoveOrHoverEvent = DateTime.Now;
        }

    }//end ExtPicBox_OnMouseMove(Object sender, MouseEventArgs e)

    //---------------------------------------------------
    public System.Drawing.Point GetMousePointInsidePicBox()
    {
        // Reads the cursor at call time and converts it to client coordinates, so the point can
        // lie outside the box, with negative values or values beyond Width and Height.
        Point p = PointToClient(System.Windows.Forms.Cursor.Position);
        return p;
    }//end GetMousePointInsidePicBox()

    //-----------------------------------------------------
    private void ExtPicControl_mouseEnter(Object sender, EventArgs e)
    {
    }
    //-----------------------------------------------------
    private void ExtPicControl_mouseLeave(Object sender, EventArgs e)
    {
    }

    //---------------------------------------------------
    private void ExtPicBox_OnMouseHover(Object sender, EventArgs e)
    {

        // Hover only refreshes the time stamp and leaves m_bMouseIsHoveringOverUs as it is.
        if (Visible && m_imageClass != null)
        {
            // tell the GL screen that we got ourselves a mouse move...
            m_imageClass.m_dateTimeOfLastMouseMoveOrHoverEvent = DateTime.Now;
        }

    }//end ExtPicBox_OnMouseHover

    //--------------------------------------------------------
    private void DoExtPicBoxMouseLeftClickAction(MouseEventArgs me)
    {
        if (Visible)
        {
            Point p = me.Location;
            // Relies on the caller having checked m_imageClass for null, and passes the click
            // position together with the current box size.
            m_imageClass.DoLeftMouseClick_onPictureControl(p.X, p.Y, Width, Height);
        }

    }//end DoExtPicBoxMouseLeftClickAction()

    //--------------------------------------------------------
    private void DoExtPicBoxMouseRightClickAction(MouseEventArgs me)
    {
        if (Visible)
        {
            Point p = me.Location;
            m_imageClass.DoRightMouseClick_onPictureControl(p.X, p.Y, Width, Height);
        }
    }//end DoExtPicBoxMouseRightClickAction()

}//end class
}//end namespace
