/*
 * Provides owner-drawn WinForms buttons plus small UI helpers that share this namespace.
 * StyledButton ignores the base Button painting and redraws itself in OnPaint, either from three
 * stacked colour bands with rounded corners or from stretched images. Its hover flag, selection
 * flag and a 200 ms flash timer only change fields and call Invalidate, so OnPaint is the one
 * place where that state becomes pixels. InfoIcon builds on it to add a tooltip whose caption
 * switches when the icon is clicked. The remaining classes hold mouse and zoom state for a picture
 * control, zoom a time window around the mouse, map language names to flag images, and list or
 * probe serial ports for a device that answers a test string.
 */
using NorbeRo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LordeZo
{
    /// <summary>
    /// Every appearance change here sets a field that OnPaint reads. Setters that do not call
    /// Invalidate (SetBackgroundClearColour, DisableButtonTextDrawing, SetButtonFont,
    /// SetSingleButtonImage__noText_andAutoGen_mouseOverAndGreyedImages) only take effect at the
    /// next repaint, such as the next hover change or flash tick.
    /// </summary>
    public class StyledButton : Button
    {
        /// <summary>
        /// OnPaint draws the text with this field, and InitButton copies it into Font.
        /// SetButtonFont later replaces only this field, not the control's Font property.
        /// </summary>
        protected Font m_buttonFont = new Font("Roboto", 9f, FontStyle.Bold);
        protected bool m_bShouldPrintText = true;
        /// <summary>
        /// OnPaint starts by clearing to this colour. Everything the shape or image leaves
        /// uncovered, such as the areas beside the rounded corners, shows it, so it should match
        /// whatever sits behind the button.
        /// </summary>
        protected Color m_backgroundFormClearColor = Control.DefaultBackColor;

        protected Image m_backgroundImage;
        protected Image m_mouseOverImage;
        /// <summary>
        /// Only SetSingleButtonImage__noText_andAutoGen_mouseOverAndGreyedImages fills this. A
        /// disabled image-mode button made by either constructor therefore has a null image here,
        /// and OnPaint draws no body for it, only the clear colour.
        /// </summary>
        protected Image m_greyedImage;
        /// <summary>
        /// Drawn over the body at nearly full control height and centred horizontally, in both
        /// drawing modes.
        /// </summary>
        protected Image m_topImage;
        protected bool m_bMouseIsOverUs;
        protected Timer m_buttonTimer;
        /// <summary>
        /// When true, OnPaint adds a translucent yellow wash and a yellow outline after the body
        /// and top image but before the text.
        /// </summary>
        protected bool m_bWeveBeenSelected;

        // shapes border  / fill data
        private Color m_filledTopBackgroundColor = Color.FromArgb(250, 250, 250);
        /// <summary>
        /// These three bands make up the resting look in primitive mode: the top band sits under
        /// the upper corners, the middle band is full width, and the bottom band sits under the
        /// lower corners.
        /// </summary>
        private Color m_filledMiddleBackgroundColor = Color.FromArgb(242, 242, 242);
        private Color m_filledBottomBackgroundColor = Color.FromArgb(234, 234, 234);

        /// <summary>
        /// OnPaint swaps in these three band colours instead of the ones above whenever it picks
        /// the mouse-over look, which happens on hover or on the lit half of a flash.
        /// </summary>
        private Color m_filledTopMouseoverColor = Color.FromArgb(230, 230, 230);
        private Color m_filledMiddleMouseoverColor = Color.FromArgb(222, 222, 222);
        private Color m_filledBottomMouseoverColor = Color.FromArgb(214, 214, 214);

        private Color m_curvedButtonBorderColor = Color.Black;

        private int m_buttonBorderThickness = 2;
        private int m_borderPadding = 5;
        /// <summary>
        /// Each corner is a quarter of a 2·width by 2·height ellipse, so these values are the size
        /// of the curved part. The middle band's height comes out positive only when the padded
        /// height exceeds twice the corner height.
        /// </summary>
        private int m_cornerWidth = 30;
        private int m_cornerheight = 15;

        /// <summary>
        /// Selects OnPaint's drawing path. Only SetButtonUsesShapesNotImages sets it to true, and
        /// SetSingleButtonImage__noText_andAutoGen_mouseOverAndGreyedImages sets it back to false.
        /// </summary>
        protected bool m_buttonDrawnWithShapePrimitives_notImages;

        private bool m_bCurrentlyFlashing;
        /// <summary>
        /// m_bAlternatingFlashState is never reset. An even number of toggles therefore returns it
        /// to the value it had before StartFlashing, so each flash run ends on the same phase it
        /// began from.
        /// </summary>
        private const int TOTAL_FLASHES = 10; // multiple of 2
        /// <summary>
        /// StartFlashing loads this counter and each timer tick lowers it by one. Flashing ends on
        /// the tick that finds it at zero, so 10 toggles plus one ending tick take about 2.2 s at
        /// 200 ms.
        /// </summary>
        private int m_flashesRemaining;
        private bool m_bAlternatingFlashState;

        /// <summary>
        /// Fills the pie wedge first and then strokes only its arc, so the wedge's two straight
        /// radii get no border and the corner joins the adjacent band fills without a seam. Angles
        /// are in degrees, measured clockwise from the positive x axis as in GDI+.
        /// </summary>
        protected void DrawFilledCurvedCornerArc(
                PaintEventArgs e,
                Pen borderPen,
                Brush fillBrush,
                Rectangle arcRectangle,
                float startAngle, float turnAngle
                                                )
        {
            e.Graphics.FillPie(
                        fillBrush,
                        arcRectangle,
                        startAngle,
                        turnAngle
                               );

            e.Graphics.DrawArc(
                        borderPen,
                        arcRectangle,
                        startAngle,
                        turnAngle
                              );
        }

        /// <summary>
        /// Builds the rounded button from three bands. The top and bottom bands each have two
        /// quarter-ellipse corners with a rectangle between them, and the middle band is a
        /// full-width rectangle with the side border lines. For a 120×60 client area, padding 5 and
        /// 30×15 corners: top band y 5..20, middle band y 20..35, bottom band y 35..50, and x runs
        /// 5..110.
        /// </summary>
        protected void DrawButtonShape_fromPrimitives(
            PaintEventArgs e, 
            Color topFillColor, Color middleFillColor, Color bottomFillColor,
            int borderThickness, Color borderColor, int borderPadding,
            int cornerCurveWidth, int cornerCurveHeight
                                                                    )
        {
            int leftX = borderPadding;
            int topY = borderPadding;
            // The right and bottom edges subtract the padding twice, while the left and top edges
            // add it once. For a width of 120 with padding 5, that gives leftX 5 and rightX 110,
            // so the shape is not centred.
            int rightX = ClientRectangle.Width - borderPadding * 2;
            int bottomY = ClientRectangle.Height - borderPadding * 2;

            Pen borderPen = new Pen(borderColor, borderThickness);
            Brush topFillBrush = new SolidBrush(topFillColor);
            Brush middleFillBrush = new SolidBrush(middleFillColor);
            Brush bottomFillBrush = new SolidBrush(bottomFillColor);

            // Anti-aliasing smooths the arcs and diagonal pixels. It stays set on the Graphics for
            // the rest of OnPaint, including the top image, the overlay and the text.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            int cornerHeight = cornerCurveHeight;
            int cornerWidth = cornerCurveWidth;

            // draw top's top-left curved corner

            DrawFilledCurvedCornerArc(e, borderPen, topFillBrush,
                    new Rectangle(
                            leftX,
                            topY,
                            2 * cornerWidth, 2 * cornerHeight
                                 ),
                180f,
                90f
                                     );

            // draw top's top-right curved corner

            DrawFilledCurvedCornerArc(e, borderPen, topFillBrush,
                    new Rectangle(
                            rightX - 2 * cornerWidth,
                            topY,
                            cornerWidth * 2, cornerHeight * 2
                                 ),
                270f, 90f
                                     );

            // draw top's rect

            int topHorizDrawWidth = rightX - leftX - 2 * cornerWidth;
            e.Graphics.FillRectangle(topFillBrush,
                                        new RectangleF(
                                                leftX + cornerWidth,
                                                topY,
                                                topHorizDrawWidth,
                                                cornerHeight
                                                      )
                                    );

            // draw top's border lines (horizontal top and two vertical sides)

            e.Graphics.DrawLine(borderPen,
                               new Point(leftX + cornerWidth, topY),
                               new Point(rightX - cornerWidth, topY)
                               ); 

            // This is the space between the upper and lower corner rows. For example, bottomY 50,
            // topY 5 and corner height 15 give 50 − 15 − 20 = 15. A client area too short for two
            // corner heights gives a negative value here.
            int middleVertDrawHeight 
                    = bottomY - cornerHeight - (topY + cornerHeight);

            // The middle band spans the full padded width because there are no corners at its
            // height. The corner pies above and below cover only the outer curved region.
            e.Graphics.FillRectangle(middleFillBrush,
                                        new RectangleF(
                                                leftX,
                                                topY + cornerHeight,
                                                rightX - leftX,
                                                middleVertDrawHeight
                                                      )
                                    );

            // Vertical border lines are drawn only along the middle band. The arcs of the four
            // corner pies supply the border for the rest of each side.
            e.Graphics.DrawLine(borderPen,
                               new Point(leftX, topY + cornerHeight),
                               new Point(leftX, topY + cornerHeight + middleVertDrawHeight)
                               );

            e.Graphics.DrawLine(borderPen,
                               new Point(rightX, topY + cornerHeight),
                               new Point(rightX, topY + cornerHeight + middleVertDrawHeight)
                               );

            // draw bottom's bottom-left curved corner
            int bottomStartY = bottomY - 2 * cornerHeight;
            // The lower corners use a 2w×2h box whose bottom edge lies on bottomY. The 90° and 0°
            // start angles select its lower-left and lower-right quarters, which mirrors the 180°
            // and 270° quarters used at the top.
            DrawFilledCurvedCornerArc(e, borderPen, bottomFillBrush,
                    new Rectangle(
                            leftX,
                           bottomStartY,
                            2 * cornerWidth, 2 * cornerHeight
                                 ),
                90f,
                90f
                                     );

            // draw bottom's bottom-right curved corner
            DrawFilledCurvedCornerArc(e, borderPen, bottomFillBrush,
                    new Rectangle(
                            rightX - 2 * cornerWidth,
                            bottomStartY,
                            2 * cornerWidth, 2 * cornerHeight
                                 ),
                0f,
                90f
                                     );

            // draw bottom's filled rect
            int bottomStartDrawHeight = bottomY - cornerHeight;
            // This rectangle fills between the two lower corner pies. It reuses the top band's
            // width, so both the top and bottom straight runs span leftX + cornerWidth to rightX −
            // cornerWidth.
            e.Graphics.FillRectangle(bottomFillBrush,
                                        new RectangleF(
                                                leftX + cornerWidth,
                                                bottomStartDrawHeight,
                                                topHorizDrawWidth, cornerHeight
                                                      )
                                    );

            // draw bottom's border line
            e.Graphics.DrawLine(borderPen,
                                new Point(
                                        leftX + cornerWidth,
                                        bottomY
                                        ),
                                new Point(
                                        rightX - cornerWidth,
                                        bottomY
                                        )
                                );

            // The pen and brushes are created on every paint call and released here, once all
            // drawing calls have used them.
            borderPen.Dispose();
            topFillBrush.Dispose();
            middleFillBrush.Dispose();
            bottomFillBrush.Dispose();

            return;
        }

        /// <summary>
        /// Thin wrappers that pass either the resting or the mouse-over colour set, together with
        /// the shared border and corner geometry, to DrawButtonShape_fromPrimitives.
        /// </summary>
        protected void Draw_NONmouseOverButton_withPrimitives(PaintEventArgs e)
        {
            DrawButtonShape_fromPrimitives(
                                e,
                                m_filledTopBackgroundColor,
                                m_filledMiddleBackgroundColor,
                                m_filledBottomBackgroundColor,
                                m_buttonBorderThickness,
                                m_curvedButtonBorderColor,
                                m_borderPadding,
                                m_cornerWidth, m_cornerheight
                                          );
        }

        protected void Draw_MouseOverButton_withPrimitives(PaintEventArgs e)
        {
            DrawButtonShape_fromPrimitives(
                                e,
                                m_filledTopMouseoverColor,
                                m_filledMiddleMouseoverColor,
                                m_filledBottomMouseoverColor,
                                m_buttonBorderThickness,
                                m_curvedButtonBorderColor,
                                m_borderPadding,
                                m_cornerWidth, m_cornerheight
                                          );
        }

        /// <summary>
        /// Paints in a fixed order: clear, body (primitives or image), top image, selection
        /// overlay, then text. Each later layer draws over the earlier ones. base.OnPaint is not
        /// called, so the base Button's own text and flat-style drawing never reach the screen in
        /// this method.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Clearing first wipes whatever the base background painting left behind. Everything
            // outside the shape or image then shows m_backgroundFormClearColor.
            e.Graphics.Clear(m_backgroundFormClearColor);

            Image imageToDraw = null;

            // Flashing takes priority: while flashing, the alternating flag alone chooses the
            // look, even when the mouse is away or the button is disabled. Only when not flashing
            // does the result become hover-and-enabled. For example, not flashing, hovered and
            // disabled gives false.
            bool bDrawMouseoverImage 
                        = m_bCurrentlyFlashing &&
                                m_bAlternatingFlashState ?
                                            true : 
                                m_bCurrentlyFlashing &&
                                    !m_bAlternatingFlashState ? 
                                            false :
                                m_bMouseIsOverUs && this.Enabled ?
                                            true : 
                                false;

            // Primitive mode has no greyed variant. A disabled button in this mode shows the
            // resting colours, and only the gray text marks it as disabled.
            if (m_buttonDrawnWithShapePrimitives_notImages)
            {
                if (bDrawMouseoverImage)
                {
                    Draw_MouseOverButton_withPrimitives(e);
                }
                else
                {
                    Draw_NONmouseOverButton_withPrimitives(e);
                }
            }
            else
            {
                // In image mode, disabled takes priority over the flash and hover choice.
                // m_greyedImage is drawn no matter what bDrawMouseoverImage says.
                if (this.Enabled)
                {
                    if (bDrawMouseoverImage)
                    {
                        imageToDraw = m_mouseOverImage;
                    }
                    else
                    {
                        imageToDraw = m_backgroundImage;
                    }
                }
                else
                {
                    imageToDraw = m_greyedImage;
                }

                // A null image, which can come from a constructor argument or the unset greyed
                // image, simply skips the body. The clear colour stays visible.
                if (imageToDraw != null)
                {
                    e.Graphics.DrawImage(
                                    imageToDraw,
                                    0, 0,
                                    this.ClientRectangle.Width,
                                    this.ClientRectangle.Height
                                        );
                }
            }

            

            // Scales the icon to the client height minus 3 px above and below, keeps its aspect
            // ratio, and centres it horizontally. For example, a 100×30 button with a 48×48 icon
            // gives height 24, scale 0.5, width 24, and left x (100 − 24) / 2 = 38.
            if (m_topImage != null)
            {
                int iconPadding = 3;
                int topiconHeight = this.ClientRectangle.Height - 2 * iconPadding;

                double scale 
                        = (double)topiconHeight / (double)m_topImage.Height;

                int topiconWidth = (int)((double)(m_topImage.Width) * scale);
                int topIconLeftX
                    = (this.ClientRectangle.Width - topiconWidth) / 2;

                int topiconTopY = iconPadding;

                e.Graphics.DrawImage(
                                m_topImage,
                                topIconLeftX, topiconTopY,
                                topiconWidth, topiconHeight
                                    );
            }

            // The fill uses alpha 64, so the body still shows through a yellow tint. Both the fill
            // and the 2 px outline use e.ClipRectangle, which is the area being repainted in this
            // call.
            if (m_bWeveBeenSelected)
            {
                Brush yellowBrush = new SolidBrush(Color.FromArgb(64, 255, 255, 0));
                e.Graphics.FillRectangle(yellowBrush, e.ClipRectangle);
                yellowBrush.Dispose();

                SolidBrush brush = new SolidBrush(Color.Yellow);
                Pen pen = new Pen(brush, 2);
                e.Graphics.DrawRectangle(pen, e.ClipRectangle);
                pen.Dispose();
                brush.Dispose();
            }

            // Text is centred both ways inside the client area, with a 5 px margin on the left and
            // right. LineLimit shows only lines that fit completely, so a long caption wraps and
            // loses whole lines instead of showing half-cut ones.
            if (m_bShouldPrintText)
            {
                StringFormat drawFormat = new StringFormat();
                drawFormat.Alignment = StringAlignment.Center;
                drawFormat.LineAlignment = StringAlignment.Center;
                drawFormat.FormatFlags = StringFormatFlags.LineLimit;

                int Xtext = this.ClientRectangle.Width / 2;
                int Ytext = this.ClientRectangle.Height / 2;

                Brush drawingBrush = null;
                // Enabled text uses ForeColor and disabled text is always gray. This is the only
                // disabled cue in primitive mode.
                if (this.Enabled)
                {
                    drawingBrush = new SolidBrush(this.ForeColor);
                }
                else
                {
                    drawingBrush = new SolidBrush(Color.Gray);
                }

                int XleftBorderToAllowForText = 5;
                RectangleF layoutRect 
                    = new RectangleF(
                            XleftBorderToAllowForText,
                            0,
                            this.ClientRectangle.Width - XleftBorderToAllowForText * 2,
                            this.ClientRectangle.Height
                                    );

                e.Graphics.DrawString(
                                    this.Text, m_buttonFont, 
                                    drawingBrush, layoutRect,
                                    drawFormat
                                     );

                drawingBrush.Dispose();
                drawFormat.Dispose();
            }
        }

        /// <summary>
        /// Sets or clears the yellow selection overlay and requests a repaint. Calling it with the
        /// current state only causes a redundant repaint.
        /// </summary>
        public void SelectOrUnselected_button(bool bState)
        {
            m_bWeveBeenSelected = bState;
            this.Invalidate(false);
        }

        /// <summary>
        /// Does not invalidate. The new colour appears at the next repaint, for example on hover.
        /// </summary>
        public void SetBackgroundClearColour(Color formColour)
        {
            m_backgroundFormClearColor = formColour;
        }

        /// <summary>
        /// Switches the button to primitive drawing and replaces the resting and mouse-over band
        /// colours, border and corner geometry in one call. It then repaints. Images stored in the
        /// fields stay in place but are no longer drawn while the flag is set.
        /// </summary>
        public void SetButtonUsesShapesNotImages(
            Color topBackgroundFillColor,
            Color middleBackgroundFillColor,
            Color bottomBackgroundFillColor,
            Color topMouseoverFillColor,
            Color middleMouseoverFillColor,
            Color bottomMouseoverFillColor,
            int borderThickness, Color borderColor, int borderPadding,
            int cornerCurveWidth, int cornerCurveHeight
                                                )
        {
            m_buttonDrawnWithShapePrimitives_notImages = true;

            this.BackgroundImage = null;  
                        // styled button displayed in form designer now
                        // will start to be drawn with primitives

            m_filledTopBackgroundColor = topBackgroundFillColor;
            m_filledMiddleBackgroundColor = middleBackgroundFillColor;
            m_filledBottomBackgroundColor = bottomBackgroundFillColor;

            m_filledTopMouseoverColor = topMouseoverFillColor;
            m_filledMiddleMouseoverColor = middleMouseoverFillColor;
            m_filledBottomMouseoverColor = bottomMouseoverFillColor;

            m_buttonBorderThickness = borderThickness;
            m_curvedButtonBorderColor = borderColor;

            m_borderPadding = borderPadding;
            m_cornerWidth = cornerCurveWidth;
            m_cornerheight = cornerCurveHeight;

            this.Invalidate(false);
        }


        /// <summary>
        /// Image mode with caller-supplied resting and hover images. The greyed image stays null,
        /// so this button draws no body while disabled.
        /// </summary>
        public StyledButton(Image backgroundImage, Image mouseOverImage)
        {
            this.m_backgroundImage = backgroundImage;
            this.m_mouseOverImage = mouseOverImage;
            InitButton();
        }

        /// <summary>
        /// Loads the default resting and hover images from the project resources and then wires up
        /// the button. Derived classes such as InfoIcon also pass through here before their own
        /// constructor body.
        /// </summary>
        public StyledButton()
        {
            this.m_backgroundImage = Properties.Resources.buttonBackground;
            this.m_mouseOverImage = Properties.Resources.buttonMouseOver;
            InitButton();
        }

        /// <summary>
        /// Builds all three image-mode variants from one image and turns off text drawing. Each
        /// variant is a separate Bitmap copy, so later changes to theImage do not affect the
        /// button. This method does not invalidate, so the change shows at the next repaint.
        /// </summary>
        public void SetSingleButtonImage__noText_andAutoGen_mouseOverAndGreyedImages(Image theImage)
        {
            m_buttonDrawnWithShapePrimitives_notImages = false;
            m_bShouldPrintText = false;
            this.m_backgroundImage = new Bitmap(theImage);

            // The mouse-over and greyed variants differ only in the six values handed to
            // ShadedImageColour, which CImage.GetShadedBitmapImage applies to a fresh copy of the
            // source image.
            ShadedImageColour colourToAdd
                        = new ShadedImageColour(1.0, 1.0, 1.0, 60, 60, 60);
            this.m_mouseOverImage = new Bitmap(
                            CImage.GetShadedBitmapImage(
                                new Bitmap(theImage), 
                                colourToAdd)
                                               );

            ShadedImageColour greyColourToAdd
                        = new ShadedImageColour(0.5, 0.5, 0.5, 100, 100, 100);
            this.m_greyedImage = new Bitmap(
                            CImage.GetShadedBitmapImage(
                                new Bitmap(theImage),
                                greyColourToAdd)
                                               );
        }

        /// <summary>
        /// Each constructor path calls this once. A second call would subscribe the mouse handlers
        /// again and start another timer on the same button.
        /// </summary>
        public void InitButton()
        {
            this.BackgroundImage = m_backgroundImage;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.TextImageRelation = TextImageRelation.Overlay;
            // Removing the button from the tab order means it never receives keyboard focus
            // through Tab navigation.
            this.TabStop = false;

            // Zero border size, a fully transparent border colour and a transparent hover colour
            // keep the base Button's flat-style frame and hover tint from adding to what OnPaint
            // draws.
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            this.FlatAppearance.MouseOverBackColor = Color.Transparent;

            this.Font = m_buttonFont;

            this.Invalidate(false);

            // These handlers only flip m_bMouseIsOverUs and repaint. OnPaint decides what hover
            // actually looks like from that flag.
            this.MouseEnter += mouseEnter_button;
            this.MouseLeave += mouseLeave_button;
            this.MouseUp += mouseUp_overButton;

            // A WinForms timer ticks on the UI thread, so button_timerTick can touch control state
            // directly. It runs every 200 ms for the button's whole life and does nothing unless
            // flashing is active.
            m_buttonTimer = new Timer();
            m_buttonTimer.Tick += new EventHandler(button_timerTick);
            m_buttonTimer.Interval = 200;
            m_buttonTimer.Enabled = true;
            m_buttonTimer.Start();
        }

        /// <summary>
        /// Restarting during a run resets the counter to the full count. No repaint is requested
        /// here, so the first visible change arrives with the next timer tick.
        /// </summary>
        public void StartFlashing()
        {
            m_flashesRemaining = TOTAL_FLASHES;
            m_bCurrentlyFlashing = true;
        }

        /// <summary>
        /// Each tick while flashing toggles the look and uses up one flash. The tick that finds the
        /// counter at zero ends the run and restores BackgroundImage.
        /// </summary>
        void button_timerTick(object sender, EventArgs e)
        {
            // A hidden button pauses its flashing. The remaining count is kept and resumes once
            // the button is visible again.
            if (this.Visible && m_bCurrentlyFlashing)
            {
                if (m_flashesRemaining == 0)
                {
                    this.BackgroundImage = m_backgroundImage;
                    m_bCurrentlyFlashing = false;
                }
                else
                {
                    m_bAlternatingFlashState = !m_bAlternatingFlashState;
                    m_flashesRemaining--;
                }

                this.Invalidate(false);
            }
        }

        void mouseEnter_button(object sender, EventArgs e)
        {
            DoMouseEnter_swapImageForMouseOverImage();
        }

        void mouseLeave_button(object sender, EventArgs e)
        {
            DoMouseLeave_restoreBackgroundImage();
        }

        /// <summary>
        /// Shared by the base mouse handlers and InfoIcon's handlers. It only records hover state
        /// and asks for a repaint.
        /// </summary>
        protected void DoMouseEnter_swapImageForMouseOverImage()
        {
            m_bMouseIsOverUs = true;
            this.Invalidate(false);
        }

        protected void DoMouseLeave_restoreBackgroundImage()
        {
            m_bMouseIsOverUs = false;
            this.Invalidate(false);
        }

        void mouseUp_overButton(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Passing null removes the top image on the next paint, which this call requests.
        /// </summary>
        public void SetTopImage(Image image)
        {
            m_topImage = image;
            this.Invalidate(false);
        }

        /// <summary>
        /// Turns off text drawing without a repaint. Once turned off, nothing in this class turns
        /// text drawing back on.
        /// </summary>
        public void DisableButtonTextDrawing()
        {
            m_bShouldPrintText = false;
        }

        /// <summary>
        /// Only affects OnPaint's text. The control's Font property keeps the font InitButton
        /// assigned, and the new font appears at the next repaint.
        /// </summary>
        public void SetButtonFont(Font newFont)
        {
            m_buttonFont = newFont;
        }
    }


    /// <summary>
    /// Maps language names and numeric flag codes to flag bitmaps from the project resources, and
    /// draws them at a fixed 18×12 size.
    /// </summary>
    public class FlagImageDrawer
    {
        /// <summary>
        /// Flag codes run from 0 to NUM_FLAG_IMAGES − 1 with no gaps. Any other value makes
        /// GetFlagImageBitmap return null.
        /// </summary>
        public const int NUM_FLAG_IMAGES = 11;
        public const int FLAG_IMAGE_china = 0;
        public const int FLAG_IMAGE_france = 1;
        public const int FLAG_IMAGE_germany = 2;
        public const int FLAG_IMAGE_italy = 3;
        public const int FLAG_IMAGE_japan = 4;
        public const int FLAG_IMAGE_portugal = 5;
        public const int FLAG_IMAGE_russia = 6;
        public const int FLAG_IMAGE_southKorea = 7;
        public const int FLAG_IMAGE_spain = 8;
        public const int FLAG_IMAGE_uk = 9;
        public const int FLAG_IMAGE_poland = 10;

        /// <summary>
        /// A code outside 0..10 returns null instead of throwing an exception.
        /// </summary>
        public static Bitmap GetFlagImageBitmap(int flagImageType)
        {
            if(flagImageType == FLAG_IMAGE_china)
            {
                return Properties.Resources.China;
            }
            else if(flagImageType == FLAG_IMAGE_france)
            {
                return Properties.Resources.France;
            }
            else if(flagImageType == FLAG_IMAGE_germany)
            {
                return Properties.Resources.Germany;
            }
            else if(flagImageType == FLAG_IMAGE_italy)
            {
                return Properties.Resources.Italy;
            }
            else if(flagImageType == FLAG_IMAGE_japan)
            {
                return Properties.Resources.Japan;
            }
            else if(flagImageType == FLAG_IMAGE_portugal)
            {
                return Properties.Resources.Portugal;
            }
            else if(flagImageType == FLAG_IMAGE_russia)
            {
                return Properties.Resources.Russian_Federation;
            }
            else if(flagImageType == FLAG_IMAGE_southKorea)
            {
                return Properties.Resources.South_Korea;
            }
            else if(flagImageType == FLAG_IMAGE_spain)
            {
                return Properties.Resources.Spain;
            }
            else if(flagImageType == FLAG_IMAGE_uk)
            {
                return Properties.Resources.United_Kingdom;
            }
            else if (flagImageType == FLAG_IMAGE_poland)
            {
                return Properties.Resources.Poland;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false and leaves flagType unchanged when no name matches, so the caller's
        /// initial value survives a miss. The whole string must match exactly after lower-casing,
        /// including the single space in "south korean". Surrounding spaces make it fail. A null
        /// text throws on the first ToLower call.
        /// </summary>
        public static bool GetFlagType_fromText(
                            string text, ref int flagType
                                               )
        {
            // ToLower uses the current culture and runs again for every comparison until a branch
            // matches.
            if (text.ToLower() == "chinese")
            {
                flagType = FLAG_IMAGE_china;
                return true;
            }
            else if (text.ToLower() == "french")
            {
                flagType = FLAG_IMAGE_france;
                return true;
            }
            else if (text.ToLower() == "german")
            {
                flagType = FLAG_IMAGE_germany;
                return true;
            }
            else if (text.ToLower() == "italian")
            {
                flagType = FLAG_IMAGE_italy;
                return true;
            }
            else if (text.ToLower() == "japanese")
            {
                flagType = FLAG_IMAGE_japan;
                return true;
            }
            else if (text.ToLower() == "portuguese")
            {
                flagType = FLAG_IMAGE_portugal;
                return true;
            }
            else if (text.ToLower() == "russian")
            {
                flagType = FLAG_IMAGE_russia;
                return true;
            }
            else if (text.ToLower() == "south korean")
            {
                flagType = FLAG_IMAGE_southKorea;
                return true;
            }
            else if (text.ToLower() == "spanish")
            {
                flagType = FLAG_IMAGE_spain;
                return true;
            }
            else if (text.ToLower() == "english")
            {
                // "english" is the only name here that maps to the UK flag.
                flagType = FLAG_IMAGE_uk;
                return true;
            }
            else if (text.ToLower() == "polish")
            {
                flagType = FLAG_IMAGE_poland;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draws the flag scaled to 18×12 pixels with its top-left corner at (leftX, topY). An
        /// unknown code makes the bitmap null, and Graphics.DrawImage throws ArgumentNullException
        /// for a null image.
        /// </summary>
        public static void DrawFlagImage(
                                Graphics g, 
                                int leftX, int topY, 
                                int flagImageType
                                        )
        {
            Bitmap image = GetFlagImageBitmap(flagImageType);
            g.DrawImage((Image)image, leftX, topY, 18, 12);
        }

        /// <summary>
        /// Must stay equal to the width used in DrawFlagImage so that callers laying out text next
        /// to the flag line up with it.
        /// </summary>
        public static int GetFlagImageWidth()
        {
            return 18;
        }
    }



    /// <summary>
    /// A small 20×20 image-mode StyledButton with no text. Its tooltip shows a hover caption and
    /// switches to a click caption on mouse down.
    /// </summary>
    public class InfoIcon : StyledButton
    {
        /// <summary>
        /// Captions start empty, and the tooltip is only assigned text when a caption is non-empty.
        /// Until SetHoverTooltipText is called, hovering shows no tooltip.
        /// </summary>
        ToolTip m_toolTip;
        string m_toolTip_firstHoverCaption = "";
        string m_toolTip_clickCaption = "";

        public InfoIcon()
        {
            // These fields are set before InitInfoIcon, because InitInfoIcon copies
            // m_backgroundImage into BackgroundImage.
            m_backgroundImage = Properties.Resources.infoIcon;
            m_mouseOverImage = Properties.Resources.infoIconLighter;
            InitInfoIcon();
        }

        public void InitInfoIcon()
        {
            // The base constructor has already run InitButton (hover handlers, flash timer), so
            // only the background image is brought up to date here.
            this.BackgroundImage = m_backgroundImage;
            // Size and location are defaults. The container usually repositions the icon after
            // construction.
            this.Size = new System.Drawing.Size(20, 20);
            this.Location = new Point(100, 100);
            m_bShouldPrintText = false;

            // At this point the hover caption is still empty, so this call sets nothing. The real
            // caption is applied on the first mouse enter after SetHoverTooltipText.
            m_toolTip = new ToolTip();
            
            SetShortInitialVersionOfTooltip();

            // ShowAlways lets the tooltip appear even when the form containing the icon is not the
            // active window.
            m_toolTip.ShowAlways = true;

            // The base handlers from InitButton stay subscribed, so each enter and leave runs both
            // the base handler and this one. Both set the same hover flag.
            this.MouseEnter += mouseEnter_infoIcon;
            this.MouseLeave += mouseLeave_infoIcon;
            this.MouseDown += mouseDown_overIconImage;
            this.MouseUp += mouseUp_overIconImage;

            this.Invalidate(false);
        }

        /// <summary>
        /// Re-applying the short caption on every enter resets the tooltip after a previous click
        /// switched it to the long caption.
        /// </summary>
        void mouseEnter_infoIcon(object sender, EventArgs e)
        {
            DoMouseEnter_swapImageForMouseOverImage();
            SetShortInitialVersionOfTooltip();
        }

        void mouseLeave_infoIcon(object sender, EventArgs e)
        {
            DoMouseLeave_restoreBackgroundImage();
        }

        /// <summary>
        /// Pressing any mouse button over the icon switches to the click caption. The next mouse
        /// enter switches back to the hover caption.
        /// </summary>
        void mouseDown_overIconImage(object sender, MouseEventArgs e)
        {
            SetLongerVersionOfTooltip();
        }

        void mouseUp_overIconImage(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// The setters only store text. The tooltip picks up a new caption on the next enter or
        /// mouse down.
        /// </summary>
        public void SetHoverTooltipText(string hoverText)
        {
            this.m_toolTip_firstHoverCaption = hoverText;
        }

        public void SetClickTooltipText(string clickText)
        {
            this.m_toolTip_clickCaption = clickText;
        }

        /// <summary>
        /// An empty hover caption leaves whatever text the tooltip already holds, which may be the
        /// click caption.
        /// </summary>
        void SetShortInitialVersionOfTooltip()
        {
            if (m_toolTip_firstHoverCaption != "")
            {
                m_toolTip.SetToolTip(this, m_toolTip_firstHoverCaption);
            }
        }

        /// <summary>
        /// Falls back to the hover caption when no click caption is set, so clicking never blanks
        /// an existing tooltip.
        /// </summary>
        void SetLongerVersionOfTooltip()
        {
            if(m_toolTip_clickCaption == "")
            {
                SetShortInitialVersionOfTooltip();
                return;
            }

            m_toolTip.SetToolTip(this, m_toolTip_clickCaption);
        }
    }


    /// <summary>
    /// Stores mouse, wheel, zoom-limit and picture-box size state that a caller pushes in from its
    /// event handlers. Subclasses override the draw and click virtuals to use that state.
    /// </summary>
    public class CWImageControlBase
    {
        /// <summary>
        /// −99 marks the zoom range as unset until SetMinMax_zoomLevel stores real limits.
        /// </summary>
        protected double m_minZoomLevel = -99;
        protected double m_maxZoomLevel = -99;

        // mouse data
        protected bool m_bLeftMouseButtonHeld; // we set this
        protected bool m_bLeftMouseButtonHeld_prevLoop; // caller sets this
        public bool m_bBeenLeftButtonDown_sinceLastTest; // caller sets this
        public bool m_bBeenLeftButtonUp_sinceLastTest; // caller sets this
        public bool m_bBeenMouseDoubleClick_sinceLastTest; // caller sets this

        protected bool m_bRightMouseButtonHeld; // we set this
        protected bool m_bRightMouseButtonHeld_prevLoop; // caller sets this
        public bool m_bBeenRightButtonDown_sinceLastTest; // caller sets this
        public bool m_bBeenRightButtonUp_sinceLastTest; // caller sets this

        /// <summary>
        /// The initial (−99, −99) point and the −99 sizes make IsMouseWithinPicBox return false
        /// until both a mouse position and a box size have been given.
        /// </summary>
        protected Point m_mouseCoordsWithinPicBox = new Point(-99, -99);

        protected int m_picBoxWidth = -99;
        protected int m_picBoxHeight = -99;

        protected int m_wheelMovement;
        protected bool m_bIsMaxMin_zoomLevel;

        /// <summary>
        /// Set by GiveNewHoverCoords. It is separate from m_mouseCoordsWithinPicBox, which only
        /// GiveNewMousePos updates.
        /// </summary>
        public bool m_bMouseIsHoveringOverUs;

        protected Point m_prevMouseHoverPoint_inScreenSpace = new Point(-99, -99);

        /// <summary>
        /// DateTime(0) is DateTime.MinValue, which means no mouse move or hover has been recorded
        /// yet. Both position setters stamp it with DateTime.Now.
        /// </summary>
        public DateTime m_dateTimeOfLastMouseMoveOrHoverEvent = new DateTime(0);
        protected Point m_mouseHoverPoint_inScreenSpace = new Point(-99, -99);

        public bool m_bHasControl_beenZoomedOrPanned;

        /// <summary>
        /// Must be overridden. The base version only shows a message box, and it does so on every
        /// paint that reaches it.
        /// </summary>
        public virtual 
        void DrawThePictureControl(PictureBox pictureBox, PaintEventArgs e)
        {
            MessageBox.Show("Missing a draw picture control override!");
        }

        /// <summary>
        /// The left-click and right-click hooks do nothing in the base class. Subclasses receive
        /// the click position and the control size so they can turn the click into their own
        /// coordinates.
        /// </summary>
        public virtual 
        void DoLeftMouseClick_onPictureControl(
                int XclickPos, int YclickPos,
                int XpicControlSize, int YpicControlSize
                                              )
        {
            // no code
        }

        public virtual void DoRightMouseClick_onPictureControl(
                                int XclickPos, int YclickPos,
                                int XpicControlSize, int YpicControlSize
                                                                )
        {
            // no code
        }

        public void SetLeftMouseButtonHeld(bool bState)
        {
            m_bLeftMouseButtonHeld = bState;
        }

        public bool GetLeftMouseButtonHeld()
        {
            return m_bLeftMouseButtonHeld;
        }

        public void SetRightMouseButtonHeld(bool bState)
        {
            m_bRightMouseButtonHeld = bState;
        }

        public bool GetRightMouseButtonHeld()
        {
            return m_bRightMouseButtonHeld;
        }

        public void SetNewWheelMovement(int val)
        {
            m_wheelMovement = val;
        }

        /// <summary>
        /// Stores the flag together with the bounds. Nothing in this class clamps a zoom level
        /// against them.
        /// </summary>
        public void SetMinMax_zoomLevel(bool bIsMaxMinZoomLevel, double min, double max)
        {
            this.m_bIsMaxMin_zoomLevel = bIsMaxMinZoomLevel;
            m_minZoomLevel = min;
            m_maxZoomLevel = max;
        }

        /// <summary>
        /// Stores the hover state, the hover point and the box size in one call. It does not update
        /// m_mouseCoordsWithinPicBox, so IsMouseWithinPicBox still uses the last GiveNewMousePos
        /// point.
        /// </summary>
        public void GiveNewHoverCoords(
                        bool bMouseIsOverGraphArea,
                        Point mouseHoverCoords,
                        int screenGraphImgWidth,
                        int screenGraphImgHeight
                               )
        {
            m_bMouseIsHoveringOverUs = bMouseIsOverGraphArea;

            m_dateTimeOfLastMouseMoveOrHoverEvent = DateTime.Now;
            m_mouseHoverPoint_inScreenSpace = mouseHoverCoords;

            m_picBoxWidth = screenGraphImgWidth;
            m_picBoxHeight = screenGraphImgHeight;
        }

        /// <summary>
        /// Uses half-open bounds. For a 200×100 box, (199, 99) is inside, while (200, 50) and (−1,
        /// 0) are outside.
        /// </summary>
        public bool IsMouseWithinPicBox()
        {
            return m_mouseCoordsWithinPicBox.X >= 0
                && m_mouseCoordsWithinPicBox.Y >= 0
                && m_mouseCoordsWithinPicBox.X < m_picBoxWidth
                && m_mouseCoordsWithinPicBox.Y < m_picBoxHeight
                        ;
        }

        public Point GetLastMouseCoordWithinPicBox()
        {
            return m_mouseCoordsWithinPicBox;
        }

        /// <summary>
        /// Also refreshes the last-event timestamp, so any mouse move counts as recent activity.
        /// </summary>
        public void GiveNewMousePos(Point mouseHoverCoords)
        {
            m_dateTimeOfLastMouseMoveOrHoverEvent = DateTime.Now;
            m_mouseCoordsWithinPicBox = mouseHoverCoords;
        }

        /// <summary>
        /// This method and GiveNewContainingPictureBoxSize write the same two fields, so whichever
        /// one was called last sets the size.
        /// </summary>
        public void GiveNewPicBoxSize(int picBoxWidth, int pixBoxImgHeight)
        {
            m_picBoxWidth = picBoxWidth;
            m_picBoxHeight = pixBoxImgHeight;
        }

        public void GiveNewContainingPictureBoxSize(
                            int picBoxWidth, int pixBoxImgHeight
                                                    )
        {
            m_picBoxWidth = picBoxWidth;
            m_picBoxHeight = pixBoxImgHeight;
        }
    }


    /// <summary>
    /// Static helpers for time-axis zooming and for drawing boxed value labels onto a CImage.
    /// </summary>
    public class GraphAndTimelineHelper
    {
        /// <summary>
        /// Zooms the time window so that the time under the mouse stays under the mouse. It finds
        /// that time from the old span, then places the new, clamped span so the same fraction of
        /// it lies before the anchor, with the remaining fraction after it.
        /// </summary>
        public static void Zoom_startAndEndTimes_whileKeepingCentred(
                    double Xscale,
                    ref DateTime viewStartTime, ref DateTime viewEndTime,
                    int leftXofZoomArea, int rightXofZoomarea, // of zoom area
                    int mouseXpos
                                                                    )
        {
            // Must be taken before viewStartTime changes, because both the anchor and the new span
            // are derived from the old window.
            TimeSpan prevTimespan = viewEndTime - viewStartTime;

            TimeSpan newTimespan
                        = TimeFuncs.GetTimespanProportion(prevTimespan, Xscale);

            // Clamping before the new start and end are computed keeps the window between one
            // second and 2000 hours, whatever the scale factor.
            KeepTimespanWithinAllowed_graphOrTimeline_limits(ref newTimespan);

            int zoomareaNumPixels = rightXofZoomarea - leftXofZoomArea;
            // mouseXpos is divided directly without subtracting leftXofZoomArea, so it must
            // already be relative to the zoom area. For example, width 400 with mouse 100 gives
            // 0.25 before the anchor and 0.75 after it.
            double mouseXposPropOfZoomArea
                                = (double)(mouseXpos) / (double)zoomareaNumPixels;
            double mouseXposPropOfZoomAreaInverted
                                = 1.0 - mouseXposPropOfZoomArea;

            // to keep graph AND Timeline zoomed such that mouse stays in place
            DateTime timePositionAtMouseX_graphAndTimeline
                                = viewStartTime +
                                    TimeFuncs.GetTimespanProportion(
                                                        prevTimespan,
                                                        mouseXposPropOfZoomArea
                                                                   );

            // new view angle with mouse still pointing same place

            DateTime newView_startTime
                            = timePositionAtMouseX_graphAndTimeline -
                                TimeFuncs.GetTimespanProportion(
                                                        newTimespan,
                                                        mouseXposPropOfZoomArea
                                                               );

            // The end is placed with the complementary fraction, so the new start and end surround
            // the anchor time in the same 0.25 / 0.75 split as before.
            DateTime newView_endTime
                            = timePositionAtMouseX_graphAndTimeline +
                                TimeFuncs.GetTimespanProportion(
                                                        newTimespan,
                                                        mouseXposPropOfZoomAreaInverted
                                                               );

            viewStartTime = newView_startTime;
            viewEndTime = newView_endTime;

            // Final guard so that callers always get an end later than the start. A collapsed or
            // inverted window becomes exactly one second long.
            if (viewEndTime <= viewStartTime)
            {
                viewEndTime = viewStartTime +
                                    new TimeSpan(0, 0, 1);
            }
        }

        /// <summary>
        /// Clamps in place to the range [1 s, 2000 h]. Spans of zero or negative length become one
        /// second.
        /// </summary>
        public static void KeepTimespanWithinAllowed_graphOrTimeline_limits(
                                                ref TimeSpan srcTimespan
                                                                )
        {
            // TimeSpan(2000, 0, 0) means 2000 hours, about 83 days. The four-argument form below
            // means days, hours, minutes and seconds, which is one second.
            TimeSpan maxAllowed = new TimeSpan(2000, 0, 0);
            TimeSpan minAllowed = new TimeSpan(0, 0, 0, 1);

            if (srcTimespan < minAllowed)
            {
                srcTimespan = minAllowed;
                return;
            }

            if (srcTimespan > maxAllowed)
            {
                srcTimespan = maxAllowed;
            }
        }

        /// <summary>
        /// Draws text centred on (Xpos, Ypos) inside a 25 px tall box, 33 px wider than the
        /// estimated text width. The box is drawn first so that the text lands on top of it.
        /// </summary>
        public static void DrawValueText_withRectangularBorder(
                                CImage pDestImage,
                                Font theFont,
                                string theText,
                                int Xpos, int Ypos
                                                              )
        {
            int Xsize = FormStuff.EstimateStringWidthInPixels_givenFont(
                                                        theText,
                                                        theFont,
                                                        2.0  // width slack double
                                                                       );
            int lenTxt = theText.Length;

            // draw valueage thing

            int boxX = Xsize + 33;
            // For an estimated text width of 40, the box is 73 px wide. With Xpos 100, integer
            // halving gives x 64..136 and a text left edge of 80.
            int boxY = 25;

            NorbeRo.CRect rect1
                = new NorbeRo.CRect(
                    Xpos - boxX / 2, Ypos - boxY / 2,
                    Xpos + boxX / 2, Ypos + boxY / 2);

            // The same rectangle is drawn twice: first with light grey and the flag set, then with
            // black and the flag cleared.
            pDestImage.DrawRect(new Colour(200, 200, 200), rect1, true);
            pDestImage.DrawRect(new Colour(0, 0, 0), rect1, false);

            // draw valueage text
            int Xtext = Xpos - Xsize / 2;
            // The text is centred vertically using the font's line height, converted to an int,
            // and centred horizontally using the same width estimate that sized the box.
            int iFontHeight = (int)theFont.GetHeight();
            int Ytext = Ypos - iFontHeight / 2;

            pDestImage.DrawText(theText, Xtext, Ytext, theFont);

        }
    }



    /// <summary>
    /// Lists serial ports, keeps a port combo box in step with them, and finds a port whose device
    /// replies to a test string in the way the caller expects.
    /// </summary>
    public class SerialPortHelper
    {
        /// <summary>
        /// Returns the system port names, each cut at its first null character. A name followed by
        /// stray null characters comes back as just the name, and names without a null character
        /// are unchanged.
        /// </summary>
        public static string[] GetSerialPortNames()
        {
            string[] portList = System.IO.Ports.SerialPort.GetPortNames();

            const char COMNullChar = '\0';

            for (int i = 0; i < portList.Length; i++)
            {
                // Truncating in place keeps the array length and order exactly as the system
                // returned them.
                if (portList[i].Contains(COMNullChar.ToString()))
                {
                    int indexOfNullChar = portList[i].IndexOf(COMNullChar);
                    portList[i] = portList[i].Substring(0, indexOfNullChar);
                }
            }

            return portList;
        }

        /// <summary>
        /// Refills the combo box only when the port list differs from prevCOMportList. When the
        /// list is refilled, it tries to keep the previously selected name and otherwise selects
        /// the first entry. An unchanged list leaves the box and its selection untouched.
        /// </summary>
        public static void RefreshCOMportComboBox_ifTheresBeenAchange(
                        ComboBox comboBoxCOMportSelection,
                        ref List<string> prevCOMportList
                                                                     )
        {
            string prevComPortNameForToolTip = "";

            // The selection text is captured before the refill, because refilling the box replaces
            // its items.
            if (comboBoxCOMportSelection.SelectedIndex >= 0)
            {
                prevComPortNameForToolTip 
                        = comboBoxCOMportSelection.SelectedItem.ToString();
            }


            List<string> comPortList
                        = ArraysHelper.StringArrToStringList(
                                    SerialPortHelper.GetSerialPortNames()
                                                            );

            if (!(
                    ListHelper.AreStringListsTheSame(
                                    comPortList, prevCOMportList
                                                    )
                 ))
            {
                ComboBoxHelper.FillComboBoxFromStringList(comboBoxCOMportSelection,
                                                            comPortList);

                // When the new list is empty the box is refilled but no entry is selected.
                if (comPortList.Count > 0)
                {
                    if (prevComPortNameForToolTip.Length > 0)
                    {
                        ComboBoxHelper.SelectComboBoxEntry_withMatchingText(
                                            comboBoxCOMportSelection,
                                            prevComPortNameForToolTip
                                                                           );
                    }

                    // This catches both the case with no earlier selection and the case where the
                    // earlier port has gone away.
                    if (comboBoxCOMportSelection.SelectedIndex < 0)
                    {
                        ComboBoxHelper.SetNthComboBoxEntry(
                                            comboBoxCOMportSelection, 0
                                                          );
                    }
                }

                // A copy is stored, so the next comparison is against this snapshot and not
                // against a list someone else may change.
                prevCOMportList = ListHelper.GetStringListCopy(comPortList);
            }
        }


        /// <summary>
        /// Tries each port in the order the system lists them. A port is chosen on its first reply
        /// that passes SerialReplyTesterFunc. The test connection is destroyed even on success, so
        /// the caller receives only the port name and must open its own connection. On failure the
        /// ref name is left unchanged, and the worst case waits about ports × timeout.
        /// </summary>
        public static bool ScanCommPortsAndConnect(
                        int BAUD,
                        ref string commPortNameForCaller,
                        string testSendStr,
                        Func<string, bool> SerialReplyTesterFunc,
                        int millisecsTimeoutPerDevice
                                                               
                                                  )
        {
            string[] commPorts = SerialPortHelper.GetSerialPortNames();

            // With no ports at all, it returns at once without touching the ref name.
            if (commPorts.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < commPorts.Length; i++)
            {
                // test for comm system
                SerialPortChat serialPortChatTest = new SerialPortChat();
                string prevCommPortName = commPorts[i];
                serialPortChatTest.InitSerialPortChat(
                                            prevCommPortName,
                                            BAUD,
                                            ""  // leave terminator out - we test when we get binary
                                                        );

                // The test string is queued on the new chat object, and the wait that follows
                // polls for any reply to it.
                serialPortChatTest.AddToOutgoingSerialMessages(testSendStr, 10);


                SerialMessageWithTime receivedMess = new SerialMessageWithTime();

                bool receivedReply
                            = KeepTryingForReceivedReply_orTimeout(
                                            serialPortChatTest,
                                            ref receivedMess,
                                            millisecsTimeoutPerDevice
                                                                  );

                // if we received command type ok, this is them

                if (receivedReply)
                {
                    bool commPortPasses_tests
                            = SerialReplyTesterFunc(receivedMess.m_text);

                    // Each port is released before the next one is tried, whatever the outcome, so
                    // no test connection stays open across iterations.
                    serialPortChatTest.DestroySerialPortAndThreads();

                    if (commPortPasses_tests)
                    {
                        // good all round
                        commPortNameForCaller = prevCommPortName;
                        return true;
                    }
                }
                else
                {
                    serialPortChatTest.DestroySerialPortAndThreads();
                }
            }

            // ran out of CommPorts - not found
            return false;
        }

        /// <summary>
        /// Blocks the calling thread, polling every 10 ms until a message arrives or the timeout
        /// passes. It returns true with the message in receivedMess, and false otherwise. A 500 ms
        /// timeout allows roughly 50 polls.
        /// </summary>
        public static bool KeepTryingForReceivedReply_orTimeout(
                                    SerialPortChat serialPortChat,
                                    ref SerialMessageWithTime receivedMess,
                                    int timeoutInMilliSecs
                                                               )
        {
            // wait for received 'reply of type required'
            DateTime startWaitingTime = DateTime.Now;
            bool loopDone = false;

            while (!loopDone)
            {
                // Sleeping before the first check means even a reply that is already waiting is
                // read only after 10 ms.
                System.Threading.Thread.Sleep(10);

                // The timeout is checked before reading, so no message is fetched once time has
                // run out. With a timeout of 0, the first check after the sleep normally ends the
                // wait without any read.
                if ((int)
                    ((DateTime.Now - startWaitingTime).TotalMilliseconds)
                    > timeoutInMilliSecs)
                {
                    loopDone = true;
                }

                // don't double get
                if (!loopDone)
                {
                    // receivedMess is filled through the out argument. The caller only relies on
                    // its contents when this returns true.
                    if (serialPortChat.GetNewReceivedSerialMessage(
                                            out receivedMess
                                                                  ))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
