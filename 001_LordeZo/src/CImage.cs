/*
 * Wraps a GDI+ Bitmap as a 32-bit ARGB drawing surface. Sprites are loaded into it, keyed for
 * transparency, mirrored, scaled, shaded, then blitted onto other CImage surfaces or PictureBox
 * graphics. Create accepts only 32 bits, and LoadImage redraws each file onto a fresh
 * Format32bppArgb canvas; m_width, m_height and m_bpp cache the bitmap's size for the size checks.
 * Most blit overloads end in the five-argument BlitImage. That method first brings the bitmap's
 * horizontal flip in line with the requested mirrored state, then keys out black or white on the
 * image's first draw, then draws with or without an alpha colour matrix. The static brushes,
 * border pen and scratch colour and point are shared by every instance and are built lazily by the
 * first constructor or by DrawButtonRect.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NorbeRo;

namespace LordeZo
{
    
    /// <summary>
    /// Holds one bitmap plus the per-image state that blits depend on: the transparency key and
    /// whether it has been applied, the alpha level, and the last mirrored state. Each instance
    /// owns its bitmap; Destroy or the finalizer disposes it.
    /// </summary>
    public class CImage
    {
        /// <summary>
        /// Shared key colours. ResetTransparentColour makes one of these two transparent, picked by
        /// m_transparentColour.
        /// </summary>
        public static Colour m_blackColour = new Colour(0, 0, 0);
        public static Colour m_whiteColour = new Colour(255, 255, 255);
        /// <summary>
        /// Scratch colour shared by all instances. CreatePensAndBrushesIfNotDoneYet overwrites it
        /// with mid grey to build the border pen, so its value only holds within one call.
        /// </summary>
        public static Colour m_tmpColour = new Colour();

        /// <summary>
        /// Create accepts only 32 and stores it here, LoadImage ends with 32, and Destroy resets it
        /// to 0. CopyRawBytesIntoCImage divides it by 8 to get the number of bytes per pixel.
        /// </summary>
        public int m_bpp = 8; //BYTES per pixel.. for audio code, 2 byte for 16-bit sound effect values
        /// <summary>
        /// The drawing surface. It is null until Create, LoadImage or CreateCImageFromBitmap sets
        /// it, and null again after Destroy or after Create is given an unsupported depth. It is
        /// public, so callers can draw on it directly.
        /// </summary>
        public Bitmap m_Bitmap;

        /// <summary>
        /// Cached size used by the getters and the size checks. Create and LoadImage keep it equal
        /// to the bitmap's size; Destroy sets it to zero.
        /// </summary>
        protected int m_width;
        protected int m_height;
        public bool m_bIsPartOfGroupImage;

        /// <summary>
        /// Chooses which colour SetTransparentColour keys out: TRANSPARENTCOLOURwhite picks white,
        /// and any other value picks black.
        /// </summary>
        public int m_transparentColour = TRANSPARENTCOLOURblack;
        public CRect m_subRect;
        /// <summary>
        /// -99 is the no-alpha sentinel, and BlitImage then draws plainly. Any other value becomes
        /// the alpha multiplier in the colour matrix, so 0.5 draws at half opacity.
        /// </summary>
        public float m_alphaLevel = -99f;
        /// <summary>
        /// Reused on every alpha blit so that no matrix or attributes object is allocated per draw.
        /// BlitImage rewrites the values it needs before each use.
        /// </summary>
        private ColorMatrix m_colorMatrix = new ColorMatrix();
        private ImageAttributes m_imageAttrib = new ImageAttributes();
        /// <summary>
        /// Scratch rectangles reused by BlitOntoAndFillDest and FillDest so that filling blits
        /// allocate no CRect. Their contents only hold within one call.
        /// </summary>
        public CRect m_tmpSrcCRect = new CRect();
        public CRect m_tmpDestCRect = new CRect();
        private CRect m_tmpSrcRect = new CRect();
        private CRect m_tmpDestRect = new CRect();
        public const int TRANSPARENTCOLOURblack = 1;
        public const int TRANSPARENTCOLOURwhite = 2;

        /// <summary>
        /// Set by the first SetTransparentColour call, so MakeTransparent runs once per image and
        /// not on every blit.
        /// </summary>
        protected bool m_bBeenMadeTransparent = false;

        public const int MIRROREDSTATEoff = 0;
        public const int MIRROREDSTATEon = 1;
        /// <summary>
        /// The mirrored state the bitmap is currently flipped to; 0 matches an unflipped bitmap.
        /// BlitImage compares the requested state with this value to decide whether to flip.
        /// </summary>
        protected int m_lastMirroredState = 0;

        /// <summary>
        /// Set by PreCreateMirroredCImage to a horizontally flipped copy of this image.
        /// </summary>
        public CImage m_mirroredCImage = null;
        public bool m_bIsMirroredCImage = false;

        /// <summary>
        /// Shared by all instances. DrawRotatedImage sets it to the rotation centre and then to the
        /// drawing origin, so its value only holds within one call.
        /// </summary>
        public static Point m_tmpPoint = new Point();

        //this wrapper function around memcpy is needed for messing with bitmaps through byte arrays
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr memcpy(
            IntPtr dest,
            IntPtr src,
            UIntPtr count);


        // we need a few solid brushes.. this is to
        // save allocating a new one each time we want
        // to paint our Rectangles

        protected static Pen m_buttonBorderPen = null;

        public static SolidBrush m_buttonBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// Fill used by DrawButtonRect for buttons that are under the mouse or held selected.
        /// </summary>
        public static SolidBrush m_mouseOverButtonBrush = new SolidBrush(Color.DarkBlue);

        /// <summary>
        /// Filled by MakeMenuButtonFadeBrushes. DrawButtonRect indexes these arrays with
        /// fadeImageIndex and alwaysChangingColIndex, which must lie between 0 and 9.
        /// </summary>
        public static SolidBrush[] m_fadeBrush = new SolidBrush[NUM_MENU_BUTTON_FADE_COLOURS];

        public static SolidBrush[] m_alwaysChangingBrushArr = new SolidBrush[NUM_BUTTON_ALWAYS_CHANGING_COLOURS];


        /// <summary>
        /// These are compile-time constants, so the array fields declared above them still get
        /// length 10.
        /// </summary>
        public const int NUM_MENU_BUTTON_FADE_COLOURS = 10;
        public const int NUM_BUTTON_ALWAYS_CHANGING_COLOURS = 10;


        /// <summary>
        /// Every constructor runs CreatePensAndBrushesIfNotDoneYet, so the static pen and brushes
        /// exist once any CImage has been made.
        /// </summary>
        public CImage()
        {
            CreatePensAndBrushesIfNotDoneYet();
        }


        public CImage(CImage src) // create copy of
        {
            // A zero-sized source leaves the copy with no bitmap. Otherwise the copy is drawn
            // through src's normal blit, which keys src for transparency as a side effect, flips
            // src back if an earlier blit left it mirrored, and applies src's alpha level, if one
            // is set, to the copied pixels.
            if (src.m_width > 0 && src.m_height > 0)
            {
                Create(src.m_width, src.m_height, src.m_bpp);
                m_transparentColour = src.m_transparentColour;

                // put X at top left of image
                src.BlitOntoDest(this, 0, 0);
            }

            CreatePensAndBrushesIfNotDoneYet();
        }


        /// <summary>
        /// The finalizer disposes the bitmap, so a Bitmap taken out through m_Bitmap can be
        /// disposed later when this wrapper is collected; GetShadedBitmapImage's is not.
        /// </summary>
        ~CImage()
        {
            Destroy();
        }

        
        /// <summary>
        /// Replaces the image only when it is null or its size differs. The old instance is not
        /// destroyed here; its finalizer disposes the bitmap later. Example: a 320x200 image asked
        /// for 640x480 is swapped for a new 32-bit one, while a request for 320x200 keeps the image
        /// and its contents.
        /// </summary>
        public static void CreateOrRecreate_Image_ToCorrectSize(ref CImage theImage, int width, int height)
        {
            bool bImageNeedsCreating = false;

            if (  theImage == null )
                bImageNeedsCreating = true;
            else if ( theImage.m_width != width || theImage.m_height != height )
                bImageNeedsCreating = true;

            if ( bImageNeedsCreating == true )
            {
                theImage = new CImage();
                theImage.Create(width, height, 32);
            }
        }


        /// <summary>
        /// Turns a position plus a size into edges. Left 10, top 20, width 30 and height 40 give
        /// right 40 and bottom 60, so right and bottom lie one past the last covered pixel.
        /// </summary>
        public static void SetCRect(ref CRect crect, int left, int top, int width, int height)
        {
            crect.left = left;
            crect.top = top;
            crect.right = left + width;
            crect.bottom = top + height;
        }
        
        
        /// <summary>
        /// True when there is no bitmap, for example after Destroy or after Create was given a
        /// depth other than 32.
        /// </summary>
        public bool IsNull()
        {
            if (m_Bitmap == null)
                return true;

            return false;
        }


        // must call this if image is being reused
        public void Destroy()
        {
            // Disposing frees the GDI+ bitmap at once instead of waiting for the finalizer.
            // m_transparentColour, m_alphaLevel and m_bBeenMadeTransparent keep their values. A
            // reused image that was already keyed is therefore not keyed again by its next blit
            // unless ResetTransparentColour is called.
            if (m_Bitmap != null)
            {
                m_Bitmap.Dispose();
                m_Bitmap = null;
            }

            m_width = 0;
            m_height = 0;
            m_bpp = 0;
        }


        /// <summary>
        /// Sets the caller's reference to null in every case, including when it was already null.
        /// </summary>
        public static void DestroyCImage(ref CImage im)
        {
            if (im != null)
            {
                im.Destroy();
            }
            im = null;
        }


        public int GetWidth() { return m_width; }

        public int GetHeight() { return m_height; }

        public int GetBPP() { return m_bpp; }

        /// <summary>
        /// The edges run to m_width and m_height, one past the last pixel, which matches SetCRect's
        /// convention.
        /// </summary>
        public CRect GetRect()
        {
            return new CRect(0, 0, m_width, m_height);
        }
        
        /// <summary>
        /// For a 640x480 image this gives right 639 and bottom 479, the coordinates of the last
        /// pixel, unlike GetRect.
        /// </summary>
        public CRect GetMaxDrawableRect() //returns rectangle where x and y can also be drawn
        {
            return new CRect(0, 0, (m_width - 1), (m_height - 1));
        }


        // create an image and load it
        public static CImage GetLoadedImage(string path)
        {
            // Starts from null so that LoadImage creates the instance. If the file fails to load,
            // a message is shown and the returned image may have no bitmap.
            CImage newImage = null;
            LoadImage(ref newImage, path);
            return newImage;
        }


        /// <summary>
        /// Reads through Bitmap.GetPixel, which throws for coordinates outside the bitmap. It makes
        /// one call per pixel, so loops over whole images are slow.
        /// </summary>
        protected Colour GetPixel(int x, int y)
        {
            System.Drawing.Color cl;
            cl = m_Bitmap.GetPixel(x, y);
            return Colour.ColorToColour(cl);
        }


        /// <summary>
        /// Writes an opaque pixel, because ColourToColor gives alpha 255. A pixel that was
        /// transparent becomes visible.
        /// </summary>
        protected void SetPixel(int x, int y, Colour colour)
        {
            System.Drawing.Color cl;
            cl = ColourToColor(colour);

            m_Bitmap.SetPixel(x, y, cl);
        }


        // get colour of pixel at x, y. store in colour.red, colour.green, etc
        protected void GetPixel(int x, int y, Colour colour)
        {
            // Fills the caller's Colour instead of returning a new one, so loops can reuse one
            // object. The alpha channel is not copied.
            System.Drawing.Color pixel;
            pixel = m_Bitmap.GetPixel(x, y);
            colour.red = pixel.R;
            colour.green = pixel.G;
            colour.blue = pixel.B;
        }


        public void CreateOpenGLversionOfCImage()
        {
        }


        // to convert my engine-native Colour to the other pixel colour format of DotNet
        public static Color ColourToColor(Colour colour)
        {
            // Alpha is always 255 here, so every colour converted this way is opaque.
            return Color.FromArgb(colour.red, colour.green, colour.blue);
        }


        /// <summary>
        /// Rejects a rectangle only when it lies wholly past one edge of the destination. A partial
        /// overlap counts as in view, and GDI+ clips the rest. Edges equal to the limits pass, for
        /// example right 0, or left equal to the width.
        /// </summary>
        protected bool IsDestRectInView(CRect rect, CImage destImage)
        {
            if (rect.right < 0)
                return false;

            if (rect.left > destImage.GetWidth())
                return false;

            if (rect.bottom < 0)
                return false;

            if (rect.top > destImage.GetHeight())
                return false;

            return true;
        }


        /// <summary>
        /// These three overloads fill in defaults for transparency and mirroring, then pass the
        /// call on to the five-argument version.
        /// </summary>
        public void BlitImage(CImage destImage, CRect destRect, CRect srcRect)
        {
            BlitImage(destImage, destRect, srcRect, false, MIRROREDSTATEoff);
        }


        public void BlitImage(CImage destImage, CRect destRect, CRect srcRect, int mirroredState)
        {
            BlitImage(destImage, destRect, srcRect, false, mirroredState);
        }


        public void BlitImage(CImage destImage, CRect destRect, CRect srcRect, bool bTransparent)
        {
            BlitImage(destImage, destRect, srcRect, bTransparent, MIRROREDSTATEoff);
        }


        /// <summary>
        /// Draws the whole image at its own size with its top-left corner at xpos, ypos, going
        /// through BlitOntoDest and BlitImage.
        /// </summary>
        public void BlitAtCoords(CImage destImage, int xpos, int ypos)
        {
            using (Graphics g = Graphics.FromImage(destImage.m_Bitmap))
            {
                BlitOntoDest(destImage, 0, 0, GetWidth(), GetHeight(), xpos, ypos);
            }
        }


        public void BlitAtCoords(CImage destImage, double xpos, double ypos)
        {
            // The casts truncate toward zero, so 3.9 becomes 3 and -2.7 becomes -2.
            BlitAtCoords(destImage, (int)xpos, (int)ypos);
        }


        /// <summary>
        /// Takes the same path as BlitAtCoords: the whole source, unscaled, with its top-left
        /// corner at xpos, ypos.
        /// </summary>
        public void BlitOntoDest(CImage destImage, int xpos, int ypos)
        {
            using (Graphics g = Graphics.FromImage(destImage.m_Bitmap))
            {
                BlitOntoDest(destImage, 0, 0, GetWidth(), GetHeight(), xpos, ypos);
            }
        }


        public void DrawRotatedImage(CImage destImage, float angle, int xpos, int ypos)
        {
            DrawRotatedImage(destImage, angle, xpos, ypos, false);
        }


        /// <summary>
        /// Unlike BlitImage, this ignores mirroring and alpha and always draws the whole bitmap,
        /// but it still keys the transparent colour first.
        /// </summary>
        public void DrawRotatedImage(CImage destImage, float angle, int xpos, int ypos, bool bReverseClockwiseness)
        {
            SetTransparentColour();

            // Create new Matrix
            System.Drawing.Drawing2D.Matrix rotationMatrix = new System.Drawing.Drawing2D.Matrix();
            float imageScale = 3.0f;
            int imageWidth = GetWidth();
            int imageHeight = GetHeight();

            // Translate is applied first and RotateAt is then prepended to it. Each point is
            // therefore rotated about the image centre in the image's own coordinates and then
            // moved by xpos, ypos.
            rotationMatrix.Translate(xpos, ypos);
            m_tmpPoint.X = GetWidth() / 2;
            m_tmpPoint.Y = GetHeight() / 2;

            //ensure float is between zero and 360
            float scaledAngle = -99.0f;

            // With y pointing down, GDI+ turns positive angles clockwise, so the angle is negated
            // to make a positive angle turn counter-clockwise. For example, 90 becomes -90 and
            // then 270, which is the same rotation. The reversed case passes the angle through
            // unchanged, so it turns clockwise.
            if (bReverseClockwiseness == false)
            {
                scaledAngle = -angle;
                if (scaledAngle < 0.0f)
                    scaledAngle += 360.0f;
            }
            else
            {
                scaledAngle = angle;
            }
            
            // Rotate
            rotationMatrix.RotateAt(scaledAngle, m_tmpPoint);

            using (Graphics g = Graphics.FromImage(destImage.m_Bitmap))
            {
                // The transform is set on this Graphics object only, so later drawing on the
                // destination is not affected.
                g.Transform = rotationMatrix;

                m_tmpPoint.X = 0;
                m_tmpPoint.Y = 0;
                // The image is drawn at the origin the transform maps from; parts rotated past the
                // destination edges are clipped.
                g.DrawImage(m_Bitmap, m_tmpPoint);
            }
        }


        public void BlitImage(CImage destImage, CRect destRect, CRect srcRect, bool bTransparent, int mirroredState)
        {
			// Keeps the bitmap's horizontal flip in step with the requested state: a change of
			// state flips it, and a repeated state leaves it alone. For example, with last state
			// 0, a request for 1 flips and records 1; another request for 1 draws the already
			// flipped bitmap; a request for 0 flips it back. m_Bitmap itself is replaced, so
			// everything else that reads this image sees the flipped pixels.
			if (mirroredState != m_lastMirroredState)
            {
				RotateFlipCopy(ref m_Bitmap, RotateFlipType.RotateNoneFlipX);
			}
            else
            {
				// A rotate that neither rotates nor flips, so the pixels stay as they are.
				m_Bitmap.RotateFlip(RotateFlipType.RotateNoneFlipNone);
			}

			m_lastMirroredState = mirroredState;


			// Keys the transparent colour out on this image's first blit only.
			SetTransparentColour();

            using (Graphics g = Graphics.FromImage(destImage.m_Bitmap))
            {
				Rectangle dest = destRect.ToRectangle();
				
                if ( IsDestRectInView(destRect, destImage) == true )
                {
                    Rectangle source = srcRect.ToRectangle();

                    if (IsDestRectInView(destRect, destImage) == true)
                    {
                        // The identity values on red, green, blue and the homogeneous term, with
                        // Matrix33 scaling each pixel's alpha by m_alphaLevel. A level of 0.25
                        // keeps a quarter of each pixel's opacity.
                        if (m_alphaLevel != -99f)
                        {
                            m_colorMatrix.Matrix00 = m_colorMatrix.Matrix11 = m_colorMatrix.Matrix22 = m_colorMatrix.Matrix44 = 1.0f;
                            m_colorMatrix.Matrix33 = m_alphaLevel;//set alpha level
                            m_imageAttrib.SetColorMatrix(m_colorMatrix);
                            g.DrawImage(m_Bitmap, dest, source.Left, source.Top, source.Width, source.Height, GraphicsUnit.Pixel, m_imageAttrib);
                        }
                        else
                        {
                            // Only this plain path checks for a zero or negative size; such
                            // rectangles draw nothing.
                            if (dest.Width > 0 && dest.Height > 0)
                            {
                                // Stretches the source rectangle to fit the destination rectangle,
                                // so rectangles of different sizes scale the image.
                                g.DrawImage(m_Bitmap, dest, source, GraphicsUnit.Pixel);
                            }
                        }
                    }
                }
            }
        }


        public void FillScreenWithImage(CImage destImage)
        {
            // Stretches the whole image over the whole destination. For example, 64x32 drawn onto
            // 640x480 scales by 10 horizontally and 15 vertically.
            BlitOntoAndFillDest(destImage);
        }


        public void BlitOntoAndFillDest(CImage destImage)
        {
            SetCRect(ref m_tmpSrcCRect, 0, 0, GetWidth(), GetHeight());
            SetCRect(ref m_tmpDestCRect, 0, 0, destImage.GetWidth(), destImage.GetHeight());
            BlitImage(destImage, m_tmpDestCRect, m_tmpSrcCRect, false);
        }


        public void BlitOntoDest(CImage destImage, int srcX, int srcY, int srcWidth, int srcHeight, int destX, int destY)
        {
            // The destination gets the same size as the source, so this blit never scales.
            CRect srcRect = new CRect(srcX, srcY, srcX + srcWidth, srcY + srcHeight);
            CRect destRect = new CRect(destX, destY, destX + srcWidth, destY + srcHeight);
            BlitImage(destImage, destRect, srcRect);
        }
        

        /// <summary>
        /// The source rectangle starts at srcX, srcY with the image's full width and height, and is
        /// stretched to destWidth x destHeight.
        /// </summary>
        public void BlitWholeSrcOntoDest(CImage destImage, int srcX, int srcY, int destX, int destY, int destWidth, int destHeight)
        {
            int srcWidth = GetWidth();
            int srcHeight = GetHeight();
            BlitOntoDest(destImage, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight);
        }


        public void BlitOntoDest(CImage destImage, int srcX, int srcY, int destX, int destY, int destWidth, int destHeight, int mirroredState)
        {
            int srcWidth = GetWidth();
            int srcHeight = GetHeight();
            BlitOntoDest(destImage, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, mirroredState);                                                                   
        }


        public void BlitOntoDest(CImage destImage, int srcX, int srcY, int srcWidth, int srcHeight, int destX, int destY, int destWidth, int destHeight)
        {
            BlitOntoDest(destImage, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, MIRROREDSTATEoff);
        }


        public void BlitOntoDest(CImage destImage, int srcX, int srcY, int srcWidth, int srcHeight, 
                                                                    int destX, int destY, int destWidth, int destHeight, int mirroredState)
        {
            // The source and destination sizes can differ here, so the blit can scale: 32x32 drawn
            // into 64x16 doubles the width and halves the height.
            CRect srcRect = new CRect(srcX, srcY, srcX + srcWidth,
                                                    srcY + srcHeight);

            CRect destRect = new CRect(destX, destY,
                                                    destX + destWidth,
                                                    destY + destHeight);

            BlitImage(destImage, destRect, srcRect, mirroredState);
        }


        /// <summary>
        /// Same stretch-to-fill as BlitOntoAndFillDest, but using its own pair of scratch
        /// rectangles.
        /// </summary>
        public void FillDest(CImage destImage)
        {
            m_tmpSrcRect.SetPosition(0, 0, GetWidth(), GetHeight());
            m_tmpDestRect.SetPosition(0, 0, destImage.GetWidth(), destImage.GetHeight());
            BlitImage(destImage, m_tmpDestRect, m_tmpSrcRect);
        }


        public static void FlipImage(ref CImage image, ref CImage tmpImage)
        {
            // Rotate180FlipX turns the image upside down, which is the same as RotateNoneFlipY.
            RotateFlipCopy(ref image.m_Bitmap, RotateFlipType.Rotate180FlipX);
        }


        // The flip is made on a copy, which then replaces the bitmap: on Mono a flip in place is
        // lost on an ARGB bitmap that has been drawn on.
        static void RotateFlipCopy(ref Bitmap bitmap, RotateFlipType rotateFlipType)
        {
            // Clone keeps the pixel format, so an ARGB bitmap stays ARGB with its alpha values,
            // and the caller's variable is pointed at the flipped copy through ref.
            Bitmap flipped = (Bitmap)bitmap.Clone();
            flipped.RotateFlip(rotateFlipType);
            bitmap = flipped;
        }


        static protected void CreatePensAndBrushesIfNotDoneYet()
        {
            // The pen is created last and tested first, so it also serves as the flag that the
            // brushes already exist.
            if (m_buttonBorderPen == null)
            {
                MakeMenuButtonFadeBrushes();

                m_tmpColour.SetCol(128, 128, 128);
                // create menu border
                m_buttonBorderPen = new Pen(ColourToColor(m_tmpColour));

            }
        }


		public static void MakeMenuButtonFadeBrushes()
		{
			// The fade brushes go from (128,128,255) at i=0 to (236,236,255) at i=9, a light blue
			// that gets paler step by step.
			for (int i = 0; i < NUM_MENU_BUTTON_FADE_COLOURS; i++)
			{
				int increment = 12;
				Colour colour = new Colour(128 + (i * increment), 128 + (i * increment), 255);
				m_fadeBrush[i] = new SolidBrush(ColourToColor(colour));
			}


			// The first five changing brushes are the greys 64, 70, 76, 82 and 88.
			for (int i = 0; i < 5; i++)
			{
				int increment = 6;
				Colour colour = new Colour(64 + (i * increment), 64 + (i * increment), 64 + (i * increment));
				m_alwaysChangingBrushArr[i] = new SolidBrush(ColourToColor(colour));
			}

			// Slots 5 to 9 reuse slots 4 to 0, so stepping the index from 0 to 9 runs the grey
			// from 64 up to 88 and back down to 64. The array holds only five distinct brushes.
			for (int i = 0; i < 5; i++)
			{
				m_alwaysChangingBrushArr[i + 5] = m_alwaysChangingBrushArr[4 - i];
			}
		}


		/// <summary>
		/// Called at the start of each blit and each rotated draw; after the first call it only
		/// tests the flag.
		/// </summary>
		protected void SetTransparentColour()
        {
            // the image class has to draw at least once before we can
            // make it transparent, so I put this automatic
            // transparency dept into Draw()

            if (m_bBeenMadeTransparent == false)
            {
                m_bBeenMadeTransparent = true;
                ResetTransparentColour();
            }
        }


        /// <summary>
        /// MakeTransparent turns every pixel exactly equal to the key colour fully transparent, so
        /// near-black pixels such as (1,1,1) stay visible. It can be called directly to key the
        /// image again after its pixels change.
        /// </summary>
        public void ResetTransparentColour()
		{
			if (m_transparentColour == TRANSPARENTCOLOURwhite)
            {
				System.Drawing.Color colour = ColourToColor(m_whiteColour);
				m_Bitmap.MakeTransparent(colour);
			}
            else
            {
				System.Drawing.Color colour = ColourToColor(m_blackColour);
				m_Bitmap.MakeTransparent(colour);
			}
		}


        public void ClearToColour(Colour colour)
        {
            Rectangle rectangle = new Rectangle(0, 0, GetWidth(), GetHeight());
            Clear_subImageRect_toColour(colour, rectangle);        
        }


        public void Clear_subImageRect_toColour(Colour colour, System.Drawing.Rectangle rectangle)
        {
            // An opaque brush drawn with the default source-over compositing replaces every pixel
            // in the rectangle, including transparent ones.
            SolidBrush brush = new SolidBrush(ColourToColor(colour));


            using (Graphics g = Graphics.FromImage(m_Bitmap))
            {               
                // paint brush onto new image
                g.FillRectangle(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            }
        }


        /// <summary>
        /// Sets the fields of the Colour the caller passes; no new object is made.
        /// </summary>
        protected static void SetColour(ref Colour col, int red, int green, int blue)
        {
            col.red = red;
            col.green = green;
            col.blue = blue;
        }


        // shades an image by multiplying pixels by supplied float values corresponding to rgb
        public static void ShadeImage(CImage originalImage, ShadedImageColour shadeSettings)
        {
            // Each channel becomes (value + offset) * scale, truncated and then clamped to 0..255.
            // Red 100 with offset 20 and scale 1.5 gives 180; red 200 with offset 0 and scale 1.5
            // gives 300, which is clamped to 255.
            double redScale = shadeSettings.m_redScale;
            double greenScale = shadeSettings.m_greenScale;
            double blueScale = shadeSettings.m_blueScale;

            double redOffset = shadeSettings.m_redOffset;
            double greenOffset = shadeSettings.m_greenOffset;
            double blueOffset = shadeSettings.m_blueOffset;

            Colour imgCol = new Colour();
            Colour shadeCol = new Colour();

            for (int y = 0; y < originalImage.GetHeight(); y++)
            {
                for (int x = 0; x < originalImage.GetWidth(); x++)
                {
                    // get pixel colour of original source image
                    originalImage.GetPixel(x, y, imgCol);

                    // All three channels must be non-zero, so black pixels and colours such as
                    // pure red (255,0,0) are left untouched. Black pixels therefore still match
                    // the black key.
                    if (imgCol.red != 0 && imgCol.green != 0
                        && imgCol.blue != 0)//(pixels that are not black)
                    {
                        int newCol_red = (int)((double)(imgCol.red + redOffset)* redScale);
                        int newCol_green = (int)((double)(imgCol.green + greenOffset) * greenScale);
                        int newCol_blue = (int)((double)(imgCol.blue + blueOffset) * blueScale);

                        //clamp values to zero and 255.. if under zero set to zero, if over 255 set to 255
                        if (newCol_red < 0)
                            newCol_red = 0;

                        if (newCol_red > 255)
                            newCol_red = 255;


                        if (newCol_green < 0)
                            newCol_green = 0;

                        if (newCol_green > 255)
                            newCol_green = 255;


                        if (newCol_blue < 0)
                            newCol_blue = 0;

                        if (newCol_blue > 255)
                            newCol_blue = 255;

                        shadeCol.SetCol(newCol_red, newCol_green, newCol_blue);
                        
                        // Shaded pixels are written opaque, so a transparent pixel with non-zero
                        // channels becomes visible after shading.
                        originalImage.SetPixel(x, y, shadeCol);
                    }
                }
            }
        }


        public static Bitmap GetShadedBitmapImage(Bitmap srcBitmap, ShadedImageColour shadeSettings)
        {
            // Shading works on a copy, so the source bitmap is left unchanged; the returned Bitmap
            // goes to the caller, so the temporary CImage's finalizer must not dispose it.
            CImage myImage = CreateCImageFromBitmap(srcBitmap);

            ShadeImage(myImage, shadeSettings);

            GC.SuppressFinalize(myImage);
            return myImage.m_Bitmap;
        }


        // replace specified colour in image with another colour
        public static void ReplaceImageColour(CImage image, Colour oldColour, Colour newColour)
        {
            // Matching compares red, green and blue only. Alpha is ignored, and the replacement is
            // written opaque.
            Colour colour = new Colour();

            for (int y = 0; y < image.GetHeight(); y++)
            {
                for (int x = 0; x < image.GetWidth(); x++)
                {
                    // get colour at pixel
                    image.GetPixel(x, y, colour);

                    // if colour at pixel is same as colour we are searching for
                    // replace with new colour
                    if (colour.red == oldColour.red
                        && colour.green == oldColour.green
                        && colour.blue == oldColour.blue)
                    {
                        image.SetPixel(x, y, newColour);
                    }
                }
            }
        }



        public static void RecolourCImage(ref CImage srcImage, Colour newCol)
        {
            // memImage starts as null and is passed by ref, so CopyCImageToMemImage has to supply
            // it before ColourMemImage is called. The result is written back into srcImage's own
            // bitmap.
            MemImage memImage = null;
            MemImage.CopyCImageToMemImage(srcImage, ref memImage);

            memImage.ColourMemImage(newCol);


            MemImage.CopyMemImageToCImage(memImage, srcImage);
        }



        public static CImage GetGreyedCopyOfCImage(ref CImage srcImage)
        {
            // Works on a copy, so srcImage's pixels are untouched. It follows the same copy-out,
            // change, copy-back order as RecolourCImage.
            CImage newImg = srcImage.CreateImageCopy();

            MemImage memImage = null;
            MemImage.CopyCImageToMemImage(newImg, ref memImage);

            memImage.GetGreyedMemImage();


            MemImage.CopyMemImageToCImage(memImage, newImg);

            return newImg;
        }


        public void CopyCImageToPictureBox_noStretching(System.Windows.Forms.PictureBox picBox, int leftX, int topY, 
                                                            Graphics picBoxGraphicsTarget, InterpolationMode interpolationMode)
        {
            // Keeps the image at its own size, placed at the offset; pixels past the box edges are
            // clipped.
            CopyCImage_to_pictureBox(picBox, leftX, topY, picBoxGraphicsTarget, interpolationMode, false);
        }


        public void CopyCImageToPictureBox(System.Windows.Forms.PictureBox picBox, int leftX, int topY, 
                                                Graphics picBoxGraphicsTarget, InterpolationMode interpolationMode)
        {
            CopyCImage_to_pictureBox(picBox, leftX, topY, picBoxGraphicsTarget, interpolationMode, true);
        }


        public void CopyCImage_to_pictureBox(System.Windows.Forms.PictureBox picBox, int leftX, int topY, 
                                                Graphics picBoxGraphicsTarget, InterpolationMode interpolationMode, bool bAllowStretching)
        {
            Rectangle srcRect = new Rectangle(0, 0, m_Bitmap.Width, m_Bitmap.Height);
            // With stretching the target area runs from the offset to the box edge, so the image is
            // stretched to fill it; without, it keeps the image's own size.
            Rectangle pictureBoxRect = bAllowStretching ? new Rectangle(leftX, topY, picBox.Width - leftX, picBox.Height - topY)
                                                        : new Rectangle(leftX, topY, m_Bitmap.Width, m_Bitmap.Height);

            Copy_partOfCImage_toPartOfPictureBox((RECT)srcRect, picBoxGraphicsTarget, (RECT)pictureBoxRect, interpolationMode);
        }
        

        // draws src image into graphics variable.. this will be a picture box of this class
        public void Copy_partOfCImage_toPartOfPictureBox(RECT srcRect, Graphics picBoxGraphicsTarget, RECT picBoxRect, InterpolationMode interpolationMode)
        {
            // A null bitmap draws nothing. The interpolation mode is set on the caller's Graphics
            // object and stays set after this method returns.
            if (m_Bitmap != null)
            {
                GraphicsUnit g = GraphicsUnit.Pixel;
                picBoxGraphicsTarget.InterpolationMode = interpolationMode;
                picBoxGraphicsTarget.DrawImage(m_Bitmap, (Rectangle)picBoxRect, (Rectangle)srcRect, g);
            }
        }


        public static void Copy_partOfCImage_toOtherCImage(CImage srcImage, RECT srcRect, CImage destImage, RECT destRect, InterpolationMode interpolationMode)
        {
            // now draw onto dest image
            using (Graphics g = Graphics.FromImage(destImage.m_Bitmap))
            {
                // The interpolation mode only matters when the two rectangles differ in size.
                g.InterpolationMode = interpolationMode;
                g.DrawImage(srcImage.m_Bitmap, (Rectangle)destRect, (Rectangle)srcRect, GraphicsUnit.Pixel);
            }
        }
                

        // A fast way of replacing entire array of bytes in
        // a 32 bit image, good for operations like a 'draw'
        // or resizing all sprites in an image
        public void CopyRawBytesIntoCImage(byte[] newBytes)
        {
            // number of bytes in a 32 bit bitmap
            int numBytes = (m_bpp / 8) * m_width * m_height;

            // check array
            if (newBytes.Length != numBytes)
            {
                // A size mismatch shows a message and leaves the image unchanged. For a 32-bit
                // 100x50 image the array must hold 4*100*50 = 20000 bytes.
                MessageBox.Show("image size or format incorrect for copying");
                return;
            }

            // create rect of size of image	
            System.Drawing.Rectangle areaOfImageToCopyInto = new Rectangle(0, 0,
                                                                m_width,
                                                                m_height);

            // This is used to manually setting a whole bitmap with an array of bytes
            BitmapData orgData = m_Bitmap.LockBits(areaOfImageToCopyInto,
                                                        ImageLockMode.ReadWrite,
                                                        m_Bitmap.PixelFormat);
            // At 32 bits per pixel each row is a multiple of 4 bytes, so the rows sit back to back
            // from Scan0 and one copy fills the whole image. In Format32bppArgb memory, each
            // pixel's bytes are stored as blue, green, red, alpha.
            IntPtr ptr = orgData.Scan0;

            // copies new bytes into the mem bmp buffer
            Marshal.Copy(newBytes, 0, ptr, numBytes);

            // Unlocking commits the written bytes to the bitmap; until then, GDI+ drawing on the
            // bitmap is not allowed.
            m_Bitmap.UnlockBits(orgData);
        }



        // GETTING ARRAY OF BYTES FROM BITMAP: 
        // note: pixels in byte array are stored in reverse order red, blue, green
        private int[] BmpToBytes_Unsafe(Bitmap bmp)
        {
            // Locking as Format32bppRgb converts the data on the fly when the bitmap's own format
            // differs, so each pixel reads as four bytes.
            BitmapData bmpdata = bmp.LockBits(new Rectangle(new Point(), bmp.Size),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
            // Stride includes any row padding, so this byte count covers every locked row.
            int numbytes = bmpdata.Stride * bmp.Height;
            byte[] bytedata = new byte[numbytes];
            System.Runtime.InteropServices.Marshal.Copy(bmpdata.Scan0,
                bytedata, 0, numbytes);

            bmp.UnlockBits(bmpdata);
            
            return ArraysHelper.GetIntArrayFromByteArray(bytedata);
        }



        // create a blank image with data of width height and bpp
        public void Create(int width, int height, int bpp)
        {
            // Sizes below 1 are raised to 1, so Create(0, 5, 32) makes a 1x5 bitmap.
            if (width < 1)
            {
                width = 1;
            }
            if (height < 1)
            {
                height = 1;
            }

            if (bpp == 32)
            {
                // ARGB, as MakeTransparent needs it on Mono: there it turns the keyed pixels of
                // an RGB bitmap opaque white.
                m_Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);

            }
            else
            {
                // Any depth other than 32 shows a message, drops the bitmap and returns before the
                // size fields are set, so those fields keep their earlier values.
                MessageBox.Show("only 32-bit is supported!");
                m_Bitmap = null;
                return;
            }


            // The size fields are set only after the bitmap exists, so they always agree with it.
            m_width = width;
            m_height = height;
            m_bpp = bpp;
        }
        

        public static CImage CreateCImageFromBitmap(Bitmap srcBitmap)
        {
            CImage newImage = new CImage();
            // The pixels are copied into a new bitmap, so the caller keeps ownership of srcBitmap.
            // The copy is 32-bit.
            newImage.m_Bitmap = new Bitmap(srcBitmap, srcBitmap.Width, srcBitmap.Height);
            // The transparency key stays at its default, black.
            newImage.m_bpp = 32;
            newImage.m_width = srcBitmap.Width;
            newImage.m_height = srcBitmap.Height;

            return newImage;
        }


        /// <summary>
        /// creates a new 32 bit image corresponding to the specified scaled dimensions.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        /// <returns></returns>
        public static CImage Create32bitImageScaledToSize(CImage src, int newWidth, int newHeight)
        {
            CImage newImage = new CImage();
            newImage.m_transparentColour = src.m_transparentColour; // copy the transparency flag
            newImage.Create(newWidth, newHeight, 32);
            // The source is stretched over the whole new image, so the aspect ratio follows
            // newWidth and newHeight. For example, 100x50 scaled to 40x40 shrinks the width to 0.4
            // and the height to 0.8.
            src.BlitOntoAndFillDest(newImage);
            return newImage;
        }


        // makes sure this image is same size as that specified,
        // and if not it recreates it
        public void CreateOrRecreateImage_ifNeeded_toMakeMatchingSizeAndFormat(int width, int height, int bpp)
        {
            // if image does not exist.. create it
            if (m_Bitmap == null)
            {
                // A missing bitmap always goes through Create.
                Create(width, height, bpp);
            }
            else // exists.. recreate it if needed
            {
                // check dims and format are right
                if (m_width != width || m_height != height || m_bpp != bpp)
                {
                    // An existing bitmap is recreated only when the width, height or depth
                    // differs, and its old pixels are then replaced by a blank bitmap.
                    Create(width, height, bpp);
                }
            }
        }


        /// <summary>
        /// Destroys the caller's old image first, so its bitmap is freed before the new one is
        /// made.
        /// </summary>
        public static void NewAndCreateImage(ref CImage image, int width, int height, int bpp)
        {
            if (image != null)
            {
                image.Destroy();
                image = null;
            }

            image = new CImage();
            image.Create(width, height, bpp);
        }


        /// <summary>
        /// Blitting from this image keys its transparent colour first, so key-coloured pixels
        /// arrive already transparent. The copy is unscaled. The key is copied after the blit, and
        /// the sub-image is keyed again on its own first blit.
        /// </summary>
        public CImage CreateSubImage(int srcX, int srcY, int srcWidth, int srcHeight)
        {
            // create new image
            CImage subImage = new CImage();
            subImage.Create(srcWidth, srcHeight, m_bpp);

            BlitOntoDest(subImage, srcX, srcY, srcWidth, srcHeight, 0, 0);
            subImage.m_transparentColour = m_transparentColour;

            return subImage;
        }


        public CImage CreateImageScaledToHeight(int destHeight)
        {
            CRect srcRect = new CRect(0, 0, m_width, m_height);

            // The width follows the height ratio to keep the aspect: 200x100 scaled to height 50
            // gives ratio 0.5 and width 100, truncated toward zero.
            double ratio = (double)destHeight / m_height;
            int destWidth = (int)(m_width * ratio);

            CRect destRect = new CRect(0, 0, destWidth, destHeight);

            CImage image = new CImage();
            image.Create(destWidth, destHeight, m_bpp);
            BlitImage(image, destRect, srcRect);
            image.m_transparentColour = m_transparentColour;
            return image;
        }


        public CImage CreateImageScaledToHeight(double destHeightScale)
        {
            CRect srcRect = new CRect(0, 0, m_width, m_height);

            // Both sides scale by the same factor and are truncated: 0.5 applied to 201x101 gives
            // 100x50. A size that truncates to 0 is raised to 1 by Create while destRect stays 0
            // wide, so the plain blit then draws nothing.
            double ratio = destHeightScale;
            int destWidth = (int)(m_width * ratio);
            int destHeight = (int)(m_height * ratio);

            CRect destRect = new CRect(0, 0, destWidth, destHeight);

            CImage image = new CImage();
            image.Create(destWidth, destHeight, m_bpp);
            BlitImage(image, destRect, srcRect);
            image.m_transparentColour = m_transparentColour;
            return image;
        }
        

        public CImage CreateMirroredCImage()
        {
            // make copy of this image
            CImage cImage = CreateImageCopy();

            // mirror
            RotateFlipCopy(ref cImage.m_Bitmap, RotateFlipType.RotateNoneFlipX);
            // The copy is flipped through RotateFlipCopy, so this image's own bitmap keeps its
            // orientation.
            cImage.m_transparentColour = m_transparentColour;

            return cImage;
        }


        public CImage CreateRotatedCImage(float angle)
        {
            // The new image has the same size as the source, so corners turned past the edges are
            // cut off. The reversed flag passes the angle as given, so positive angles turn
            // clockwise, about the centre and with no offset.
            CImage cImage = CreateImageWithSameSizeAndFormat();
            cImage.m_transparentColour = m_transparentColour;
            DrawRotatedImage(cImage, angle, 0, 0, true);
           
            return cImage;
        }


        public CImage CreateImageWithSameSizeAndFormat()
        {
            // Returns a blank bitmap of the same size and depth; the key colour and alpha level
            // are not copied.
            CImage newImage = new CImage();
            newImage.Create(m_width, m_height, m_bpp);

            return newImage;
        }


        public CImage CreateImageCopy()
        {
            // make copy of this image
            CreateImageWithSameSizeAndFormat();


            // The copy goes through the unmirrored BlitImage, so a bitmap left flipped by an
            // earlier mirrored blit is flipped back first. This image's alpha level, if set, also
            // fades the copied pixels and is then carried over to the copy as well. The key colour
            // stays at the default.
            CImage newImage = new CImage();
            newImage.Create(m_width, m_height, m_bpp);

            CRect srcRect = new CRect(0, 0, m_width, m_height);
            CRect destRect = new CRect(0, 0, m_width, m_height);

            BlitImage(newImage, destRect, srcRect);
            newImage.m_alphaLevel = m_alphaLevel;

            return newImage;
        }


        public void PreCreateMirroredCImage()
        {
            // The flag is set on this image, not on the mirrored copy.
            m_mirroredCImage = CreateMirroredCImage();
            m_bIsMirroredCImage = true;
        }


        // note: for know only in 32bpp mode
        public void Create(int width, int height, int bpp, Colour colour)
        {
            // create image
            Create(width, height, bpp);

            // fill with colour
            ClearToColour(colour);
        }


        public void DrawLine(CLine srcLine, Colour col)
        {
            // The defaults are a 1-pixel pen and a solid line.
            DrawLine(srcLine, col, 1f);
        }


        public void DrawLine(CLine srcLine, Colour col, float lineWidth)
        {
            DrawLine(srcLine, col, lineWidth, false);
        }


        public void DrawLine(CLine srcLine, Colour col, float lineWidth, bool bDottedLine)
        {
            // NaN coordinates drop the line before the float casts further down.
            if (double.IsNaN(srcLine.m_start.x) || double.IsNaN(srcLine.m_start.y) || double.IsNaN(srcLine.m_end.x) || double.IsNaN(srcLine.m_end.y))
                return;

            bool bStartXreal = MATH.IsDouble_smallEnoughToBe_castedToFloat(srcLine.m_start.x);
            bool bStartYreal = MATH.IsDouble_smallEnoughToBe_castedToFloat(srcLine.m_start.y);

            bool bEndXreal = MATH.IsDouble_smallEnoughToBe_castedToFloat(srcLine.m_end.x);
            bool bEndYreal = MATH.IsDouble_smallEnoughToBe_castedToFloat(srcLine.m_end.y);

            // The whole line is dropped if any coordinate fails the float-size check, because
            // every coordinate is cast to float for GDI+.
            if (bStartXreal == false || bStartYreal == false || bEndXreal == false || bEndYreal == false)
            {
                return;
            }

            // Any negative coordinate drops the whole line instead of clipping it; for example, a
            // line from (10,10) to (-1,5) is not drawn.
            if (srcLine.m_start.x < 0 || srcLine.m_start.y < 0 || srcLine.m_end.x < 0 || srcLine.m_end.y < 0)
                return; // need to clip lines that are too far off the bitmap to exist

            // plotting pixels off the bitmap has caused errors,
            // so lines that are off the bitmap are skipped
            if (srcLine.m_start.x > m_Bitmap.Width || srcLine.m_end.x > m_Bitmap.Width)
                return;

            // Coordinates equal to the width or height still pass; only values beyond them drop
            // the line.
            if (srcLine.m_start.y > m_Bitmap.Height || srcLine.m_end.y > m_Bitmap.Height)
                return;

            SolidBrush lineBrush = new SolidBrush(Colour.ColourToColor(col));
            Pen linePen = new Pen(lineBrush, lineWidth);

            if (bDottedLine == true)
            {
                // Dash and gap lengths are multiples of the pen width, so {1,1} alternates one pen
                // width drawn with one pen width skipped.
                float[] dashValues = { 1, 1 };
                linePen.DashPattern = dashValues;
            }

            using (Graphics g = Graphics.FromImage(m_Bitmap))
            {
                g.DrawLine(linePen, (float)srcLine.m_start.x, (float)srcLine.m_start.y, 
                                        (float)srcLine.m_end.x, (float)srcLine.m_end.y);
            }

            lineBrush.Dispose();
        }


        /// <summary>
        /// Filled ellipses use the rectangle converted by ToRectangle, while outlines use its left,
        /// top, Width() and Height().
        /// </summary>
        public void DrawElipse(Colour colour, CRect rect, bool bFilled)
        {
            using (Graphics g = Graphics.FromImage(m_Bitmap))
            {
                Color bitmapColour = Colour.ColourToColor(colour);

                if (bFilled == true)
                {
                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(bitmapColour);
                    g.FillEllipse(brush, rect.ToRectangle());
                    brush.Dispose();
                }
                else
                {
                    Pen pen = new Pen(bitmapColour);
                    g.DrawEllipse(pen, rect.left, rect.top, rect.Width(), rect.Height());
                }
            }
        }


        public void DrawRect(Colour colour, CRect rect, bool bFilled)
        {
            // Alpha 255 makes the default rectangle opaque.
            DrawRect(colour, rect, bFilled, false, 255);
        }


        public void DrawRect(Colour colour, CRect rect, bool bFilled, bool bTransparent, int alphaZeroTo255)
        {
            GFXfuncs.Draw_rectOntoBitmap(m_Bitmap, colour, rect, bFilled, bTransparent, alphaZeroTo255);
        }


        public void DrawPoly(Colour colour, System.Drawing.Point[] points, bool bFilled)
        {
            using (Graphics g = Graphics.FromImage(m_Bitmap))
            {

                // FillPolygon uses alternate fill mode, so areas where the outline crosses itself
                // can be left unfilled.
                if (bFilled == true)
                {
                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(Colour.ColourToColor(colour));
                    g.FillPolygon(brush, points);
                    brush.Dispose();
                }
                else
                {
                    Pen pen = new Pen(Colour.ColourToColor(colour));
                    g.DrawPolygon(pen, points);
                }
            }
        }


        public static void DrawButtonRect(CImage destImage, CRect destRect, bool bButtonIsFading, 
                                            int fadeImageIndex, bool bMouseOver, int alwaysChangingColIndex, bool bShouldRemainSelected)
        {
            // Makes sure the pen used by DrawRectOutline exists, because this static method can
            // run before any CImage has been constructed.
            CreatePensAndBrushesIfNotDoneYet();

            using (Graphics g = Graphics.FromImage(destImage.m_Bitmap))
            {
                // Fading takes priority over mouse-over and selection, which take priority over
                // the always-changing colour. The chosen index must lie between 0 and 9.
                if ( bButtonIsFading == true )
                {
                    SolidBrush brush = m_fadeBrush[fadeImageIndex];
                    g.FillRectangle(brush, destRect.ToRectangle());
                }
                else if ( bMouseOver == true || bShouldRemainSelected == true )
                {
                    g.FillRectangle(m_mouseOverButtonBrush, destRect.ToRectangle());
                }
                else // normal changing button (used in weapons factory to show slected parts)
                {
                    SolidBrush brush = m_alwaysChangingBrushArr[alwaysChangingColIndex];
                    g.FillRectangle(brush, destRect.ToRectangle());
                }

                // The outline is drawn after the fill through its own Graphics object on the same
                // bitmap, so it sits on top of the fill.
                DrawRectOutline(destImage, destRect);
            }
        }


        public static void DrawRectOutline(CImage destImage, CRect destRect)
        {
            // Needs m_buttonBorderPen, which CreatePensAndBrushesIfNotDoneYet creates, so a CImage
            // must have been constructed or DrawButtonRect called first. The lines run through the
            // corner coordinates themselves.
            using (Graphics g = Graphics.FromImage(destImage.m_Bitmap))
            {
                g.DrawLine(m_buttonBorderPen, destRect.left, destRect.top,
                    destRect.right, destRect.top);
                g.DrawLine(m_buttonBorderPen, destRect.right, destRect.top,
                    destRect.right, destRect.bottom);
                g.DrawLine(m_buttonBorderPen, destRect.right, destRect.bottom,
                    destRect.left, destRect.bottom);
                g.DrawLine(m_buttonBorderPen, destRect.left, destRect.bottom,
                    destRect.left, destRect.top);
            }
        }


        public void DrawText(string messageText, int Xpos, int Ypos, System.Drawing.Font font, Color color)
        {
            // The defaults are horizontal, near-aligned text.
            DrawText(messageText, Xpos, Ypos, font, color, false, TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_near);
        }


        public void DrawText(string messageText, int Xpos, int Ypos, Font font)
        {
            DrawText(messageText, Xpos, Ypos, font, TEXT_ALIGNMENT.DRAWTEXT_ALIGNMENT_near);
        }


        public void DrawText(string messageText, int Xpos, int Ypos, Font font, TEXT_ALIGNMENT horizAlignment)
        {
            DrawText(messageText, Xpos, Ypos, font, Color.Black, false, horizAlignment);
        }


        public void DrawText(string messageText, int Xpos, int Ypos, System.Drawing.Font font, Color color, bool bVertical, TEXT_ALIGNMENT horizAlignment)
        {
            using (Graphics g = Graphics.FromImage(m_Bitmap))
            {
                GFXfuncs.DrawText(g, messageText, Xpos, Ypos, font, color, bVertical, horizAlignment);
            }
        }

        
        public void DrawTextUsingFormatFlags(string messageText, int Xpos, int Ypos,
                                                                System.Windows.Forms.TextFormatFlags tf, Font font)
        {
            using (Graphics g = Graphics.FromImage(m_Bitmap))
            {
                Point pt = new Point(Xpos, Ypos);

                // TextRenderer draws with GDI rather than GDI+, so its text can measure
                // differently from DrawText's. The background colour passed is transparent.
                System.Windows.Forms.TextRenderer.DrawText(g, messageText,
                                font,
                                pt,
                                Color.Black,
                                Color.Transparent,
                                tf);
            }
        }


        /// <summary>
        /// The rotation turns the text about its own origin, and the appended translation then
        /// moves it to x, y, so the text pivots about its top-left corner placed at x, y.
        /// </summary>
        public void DrawRotatedTextAt(float angle, string txt, int x, int y, Font the_font, Brush the_brush)
        {
            using (Graphics gr = Graphics.FromImage(m_Bitmap))
            {
                // Save the graphics state.
                GraphicsState state = gr.Save();
                gr.ResetTransform();

                // Rotate the result.
                gr.RotateTransform(angle);

                // Translate to desired position. Be sure to append
                // the rotation so it occurs after the rotation.
                gr.TranslateTransform(x, y, MatrixOrder.Append);

                // Draw the text at the origin.
                gr.DrawString(txt, the_font, the_brush, 0, 0);

                // Restore the graphics state.
                gr.Restore(state);
            }
        }


        public static void LoadImage(ref CImage image, string path)
        {
            // -99 for width and height means the file's own size is kept, and black is the default
            // key.
            LoadImage(ref image, path, -99, -99, TRANSPARENTCOLOURblack);
        }


        public static void LoadImage(ref CImage image, string path, int transparentColour)
        {
            LoadImage(ref image, path, -99, -99, transparentColour);
        }


        public static void LoadImage(ref CImage image, string path, int newWidth, int newHeight)
        {
            LoadImage(ref image, path, newWidth, newHeight, TRANSPARENTCOLOURblack);
        }


        public static void LoadImage(ref CImage image, string path, int newWidth, int newHeight, int transparentColour)
        {
            try
            {
                // An existing instance is reused and keeps fields such as m_alphaLevel and
                // m_lastMirroredState.
                if (image == null)
                    image = new CImage();

                image.m_transparentColour = transparentColour;
                // Relative paths therefore resolve one folder above the working directory; for
                // example, "gfx/a.png" opens "../gfx/a.png".
                path = "../" + path; // image paths start within project directory, but i want to start from /bin


                // Image.FromFile keeps the file open until the image is disposed; the Dispose call
                // further down releases it.
                image.m_Bitmap = (Bitmap)System.Drawing.Image.FromFile(path);

                if (image.m_Bitmap == null)
                {
                    return;
                }


                image.m_width = image.m_Bitmap.Width;
                image.m_height = image.m_Bitmap.Height;

                // test bits per pixel
                System.Drawing.Imaging.PixelFormat pf = image.m_Bitmap.PixelFormat;
                // m_bpp records the loaded format for a moment but is always overwritten with 32
                // below, when m_Bitmap becomes the 32-bit canvas.
                switch (pf)
                {
                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        image.m_bpp = 8;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        image.m_bpp = 24;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                        image.m_bpp = 32;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                        image.m_bpp = 32;
                        break;
                    default:
                        image.m_bpp = 0;
                        break;
                }

                //fill with transparent colour as have seen it happening on loading
                //that the created bitmap derived from the image has garbage in it
                int w = image.m_Bitmap.Width;
                int h = image.m_Bitmap.Height;
                // With -99 the canvas keeps the file's size. Other values set only the canvas
                // size; the picture is not stretched. For example, a 32x32 file with newWidth 64
                // leaves a 32-pixel strip of key colour on the right, which is keyed out on the
                // first blit.
                if (newWidth != -99)
                    w = newWidth;
                if (newHeight != -99)
                    h = newHeight;
                // The cleared canvas replaces the bitmap loaded from the file, which is disposed.
                Bitmap bmp = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                {
                    // The canvas is cleared to the key colour, so any area the picture does not
                    // cover turns transparent when the image is first blitted.
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        //assign transparent colour
                        if (transparentColour == TRANSPARENTCOLOURwhite)
                        {
                            Color c = ColourToColor(Colour.White());
                            g.Clear(c);
                        }
                        else
                        {
                            Color c = ColourToColor(Colour.Black());
                            g.Clear(c);
                        }
                        
                        g.DrawImageUnscaled(image.m_Bitmap, 0, 0);//need this to preserve the transparency
                    }
                    image.m_Bitmap.Dispose();
                    image.m_Bitmap = bmp;
                    image.m_width = w;
                    image.m_height = h;
                    image.m_bpp = 32;
                }
            }
            catch
            {
                // Any failure, including a missing file or an image that is not a bitmap, only
                // shows a message naming the prefixed path. The caller's image then exists but may
                // have no bitmap.
                System.Windows.Forms.MessageBox.Show("failed to load image: " + path);
            }
        }


        public bool SaveImage(string pathAndFile)
        {
            try
            {
                // Always saves as JPEG whatever the file extension, so transparency is lost in the
                // saved file.
                m_Bitmap.Save(pathAndFile, ImageFormat.Jpeg);
                return true;
            }
            catch (Exception)
            {
                // Any exception, such as a bad path or a null bitmap, returns false.
                return false;
            }
        }

    }//end of public class
}
