using System;  
using System.Windows.Forms;  
using System.Drawing;




namespace LordeZo
{

//---------------------------------------------------------------
public class AutoHeightTextBox : TextBox  
{  
    //--------------------------------------------
    public AutoHeightTextBox()  
    {  
        // The handler is attached in the constructor, so the height follows the contents from the
        // first change.
        this.TextChanged += new System.EventHandler(txtContents_TextChanged);  
        // A single-line TextBox keeps a height fixed by its font, so Multiline is needed for
        // ClientSize height changes to take effect.
        this.Multiline = true;  
        //Disable the scroll bars  
        ScrollBars = ScrollBars.None;  
    }  

    //--------------------------------------------
    /// <summary>  
    /// Autosize the height of the textbox to the text contents  
    /// </summary>  
    /// <param name="txt">The textbox to resize</param>  
    private void AutoSizeTextBox(TextBox txt)  
    {  
        // MeasureText is given no width limit, so lines only break at explicit newlines. For
        // example, three lines at a 15 px line height measure about 45, which gives a client
        // height near 47.
        Size textSize = TextRenderer.MeasureText(txt.Text, txt.Font);  
        // The +2 leaves two pixels below the measured text; the client width is kept as it is.
        txt.ClientSize = new Size(txt.ClientSize.Width, textSize.Height + 2);  
    }//end AutoSizeTextBox()

    //--------------------------------------------
    private void txtContents_TextChanged(object sender, EventArgs e)  
    {  
        // The handler is attached only to this box. A sender that isn't a TextBox gives null here.
        TextBox txtContents = sender as TextBox;  
        AutoSizeTextBox(txtContents);  

    }//end txtContents_TextChanged()
}//end class

//---------------------------------------------------------------

public class ExtComboBox : ComboBox
{
    /// <summary>
    /// The base method is not called, so handlers attached to this control's Paint event never run.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
    }
}//end class

//--------------------------------------------------------------
public class ExtendedListView : ListView
{
    Brush m_headerBackgroundBrush = Colour.GetSolidBrushFromRGB(91, 155, 213);  // '5B9BD5
    Brush m_whiteHeaderTextBrush = Colour.GetSolidBrushFromRGB(255, 255, 255);  // white
    /// <summary>
    /// The fonts, brushes and pen are created once per list view and reused on every owner-draw
    /// call.
    /// </summary>
    System.Drawing.Font m_headersFont = new System.Drawing.Font("Roboto", 11, FontStyle.Bold);

    Pen m_gridlinesPen = new Pen(Color.Black, 1.0f);


    System.Drawing.Font m_standardListviewFont = new System.Drawing.Font("Roboto", 11);
    Brush m_standardListviewBrush = Colour.GetSolidBrushFromRGB(0, 0, 0);  //Black

    //-------------------------------------------------------

    //-------------------------------------------------------
    public ExtendedListView()
    {
        // Double buffering cuts flicker while headers and cells are owner-drawn.
        DoubleBuffered = true;
    }

    //--------------------------------------------------------
    public void DrawCellGridlines(Graphics g, Rectangle bounds)
    {
        // The outline reaches one pixel past the right and bottom edges, so neighbouring cells
        // share their border lines.
        g.DrawRectangle(m_gridlinesPen, new Rectangle(bounds.Location.X, bounds.Location.Y, bounds.Width, bounds.Height));
    }
    //--------------------------------------------------------
    public const int CELLTEXT_alignLeft = 0;
    /// <summary>
    /// These are the only two values GetCellString_Xpos accepts. Any other value shows a message
    /// box and returns the cell's left edge.
    /// </summary>
    public const int CELLTEXT_alignCentre = 1;

    //--------------------------------------------------------
    private int GetCellString_Xpos(Rectangle cellBounds, int horizAlignment, string text, System.Drawing.Font font)
    {
        // Here there are 2 valid alignments, others caught in an else...
        if (horizAlignment == CELLTEXT_alignLeft)
        {
            // text is positioned 8 pixels to the right of a 
            // left side cell because the gridlines are assumed
            // to be 1 pixel width and we keep a little space to
            // give a little more breathing room

            return cellBounds.X + 8;
        }
        else if (horizAlignment == CELLTEXT_alignCentre)
        {
            // This is the cell's centre x in control coordinates, not half its width. For example,
            // X 100 and Width 80 give 140.
            int cellHalfWidth = cellBounds.X + (cellBounds.Width / 2);

            // The width is estimated from the character count, not measured, so centring is
            // approximate. A centre of 140 with an estimate of 60 gives x 110.
            int textWidthInPixels = TextBoxHelper.GetApproxTextWidthGivenFont(font, text.Length);

            return cellHalfWidth - (textWidthInPixels / 2);
        }
        else
        {
            MessageBox.Show("invalid alignment!");
            // (this is really a coding bug)

            return cellBounds.X;
        }
    }//end GetCellString_Xpos

    //--------------------------------------------------------
    public void DrawCustomCellText(Graphics g, Rectangle bounds, string text, int horizAlignment)
    {
        int Ypos;
        int Xpos = GetCellString_Xpos(bounds, horizAlignment, text, m_standardListviewFont);

        // Text is drawn from the cell top, with no vertical centring.
        Ypos = bounds.Top;

        g.DrawString(text, m_standardListviewFont, m_standardListviewBrush,
                         Xpos, Ypos);
    }//end DrawCustomCellText()

    //--------------------------------------------------------
    public void DrawCustomCellColouredText(Graphics g, Rectangle bounds, string text, System.Drawing.Color theColor, int horizAlignment)
    {
        int Ypos;
        int Xpos = GetCellString_Xpos(bounds, horizAlignment, text, m_standardListviewFont);

        Ypos = bounds.Top;

        Brush brush = Colour.GetSolidBrushFromColor(theColor);

        //------------------------------------------------------------
        g.DrawString(text, m_standardListviewFont, brush, Xpos, Ypos);
        //------------------------------------------------------------

        brush.Dispose();
    }//end DrawCustomCellColouredText()

    //--------------------------------------------------------
    public void DrawlistviewColumnHeader(DrawListViewColumnHeaderEventArgs e, int horizAlignment )
    {
        // Fill in the background...
        e.Graphics.FillRectangle(m_headerBackgroundBrush, new Rectangle(e.Bounds.Location, e.Bounds.Size));

        DrawCellGridlines(e.Graphics, e.Bounds);

        // Draw the text...
        int columnIndex = e.ColumnIndex;

        // The header text is read from Columns by index rather than from e.Header.
        string text = Columns[columnIndex].Text;

        int Xpos = GetCellString_Xpos(e.Bounds, horizAlignment, text, m_headersFont);
        int Ypos = e.Bounds.Top;

        e.Graphics.DrawString(text, m_headersFont, m_whiteHeaderTextBrush, Xpos, Ypos);
    }//end DrawlistviewColumnHeader()

    //==============================================================
    /// <summary>  
    /// Adjust all column widths to exactly fill the whole width of the outer rectangle.  
    /// </summary>  
    public void AdjustAllColumnWidths_coExactlyFillsOuterRect()
    {
        int totalColumnWidths = 0;

        for (int colIndex = 0; colIndex < Columns.Count; ++colIndex) 
        {
            totalColumnWidths += Columns[colIndex].Width;
        }//end for colIndex

        //---------------------------------------------------------
        // Here
        // outer rect width = 1.0
        // inner columns total width = totalColumnWidths
        //
        // To get inner columns to match outside towidth, we must
        // multiple to correct by this proportion
        // (so that each inner column is proportionally the same size)
        //            
        double outerToTotalColumnsRatio = (double)Width / totalColumnWidths;

        //---------------------------------------------------------
        for (int columnIndex = 0 ; columnIndex < Columns.Count; ++columnIndex) 
        {
            // The (int) cast truncates, so the total can fall a few pixels short. With Width 500
            // and three columns of 100, each becomes 166, giving 498.
            Columns[columnIndex].Width = (int)(Columns[columnIndex].Width * outerToTotalColumnsRatio);
        }//end for (int columnIndex = 0 ; ...)

    }//end AdjustAllColumnWidths_coExactlyFillsOuterRect()
}//end class
}//end namespace
