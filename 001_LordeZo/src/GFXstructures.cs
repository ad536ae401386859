/*
 * Colour holds one RGB triple, with preset colours, conversion to and from System.Drawing.Color,
 * blending and brush helpers. ShadedImageColour holds a scale and an offset for each of red, green
 * and blue. It starts from a fixed default and can be set explicitly, to a bluer preset, to a
 * constrained random set, or shifted by AdjustForSnow; two sets compare field by field. Fields
 * start at -99 to mark values never set, and brushes returned by the helpers belong to the caller,
 * who must dispose them.
 */
using System;

using System.Drawing;


using NorbeRo;


namespace LordeZo
{
//----------------------------------GDI section----------------------------------------

    /// <summary>
    /// Where the text stands against the x given: near and left start it there, centre centres it,
    /// far ends it there.
    /// </summary>
    public enum TEXT_ALIGNMENT
    {
        DRAWTEXT_ALIGNMENT_near,
        DRAWTEXT_ALIGNMENT_left,
        DRAWTEXT_ALIGNMENT_centre,
        DRAWTEXT_ALIGNMENT_far
    }

    //---------------------------------------------------------
    public class Colour
    {
        /// <summary>
        /// -99 remains only when the parameterless constructor is used and nothing is set
        /// afterwards. Such a Colour cannot become a Color, since FromArgb throws for channels
        /// outside 0 to 255.
        /// </summary>
        public int red = -99;
        public int green = -99;
        public int blue = -99;

        //-------------------------------------------------
        public Colour()
        {
        }

        //-------------------------------------------------
        public Colour(Colour src)
        {
            // Copies the three channels by value; a null src throws a NullReferenceException.
            CopyFromSrc(src);
        }

        //-------------------------------------------------
        public Colour(int r, int g, int b)
        {
            SetCol(r, g, b);
        }

        //-------------------------------------------------
        public void CopyFromSrc(Colour src)
        {
            red = src.red;
            green = src.green;
            blue = src.blue;
        }

        //-------------------------------------------------
        public void SetCol(int r, int g, int b)
        {
            red = r;
            green = g;
            blue = b;
        }

        //-------------------------------------------------
        //-------------------------------------------------
        public static Colour Black()
        {
            //0	0	0
            return new Colour(0, 0, 0);
        }
        //-----------------------------
        public static Colour White()
        {
            //255	255	255
            return new Colour(255, 255, 255);
        }
        //-----------------------------
        public static Colour Yellow()
        {
            //255	255	0
            return new Colour(255, 255, 0);
        }
        //-----------------------------
        public static Colour Orange()
        {
            //255	128	0
            return new Colour(255, 128, 0);
        }
        //-----------------------------
        public static Colour Red()
        {
            //255	0	0
            return new Colour(255, 0, 0);
        }
        //--------------------------------------------
        public static System.Drawing.Color ColourToColor(Colour colour)
        {
            //	Color(int a, int r, int g, int b)
            //	Initializes a new structure and sets the indicated ARGB values.
            //	Color(int r, int g, int b)
            //	Initializes a new structure and sets the indicated RGB values.
            //	http://msdn.microsoft.com/en-us/library/k870b6xz.aspx

            return Color.FromArgb(colour.red, colour.green, colour.blue);
        }
        //--------------------------------------------
        public static Colour ColorToColour(System.Drawing.Color color)
        {
            // The channels widen from byte to int and the alpha of color is dropped, so a
            // half-transparent colour comes back as its opaque RGB.
            return new Colour((int)color.R, (int)color.G, (int)color.B);
        }
        //--------------------------------------------
        //-----------------------------------------------------------
        public static Colour GetColour_proportionallyBetweenColours(Colour col1, Colour col2, double proportion)
        {
            Colour newCol = new Colour();
            // Each channel is blended on its own, and the int cast truncates toward zero, so a
            // blended 127.9 becomes 127.
            newCol.red = (int)NorbeRo.MATH.GetProportionOfWayAcross((double)col1.red, (double)col2.red, proportion);
            newCol.green = (int)NorbeRo.MATH.GetProportionOfWayAcross((double)col1.green, (double)col2.green, proportion);
            newCol.blue = (int)NorbeRo.MATH.GetProportionOfWayAcross((double)col1.blue, (double)col2.blue, proportion);

            return newCol;
        }
        //-----------------------------------------------------------
        public static System.Drawing.Brush GetSolidBrushFromRGB(int red, int green, int blue)
        {
            // The new SolidBrush belongs to the caller, who must dispose it. Channels outside 0 to
            // 255 throw.
            return new System.Drawing.SolidBrush(ColourToColor(new Colour(red, green, blue)));
        }
        //-----------------------------------------------------------
        //-----------------------------------------------------------
        public static System.Drawing.Brush GetSolidBrushFromColor(System.Drawing.Color theColor)
        {
            // Only R, G and B are passed on, so the brush is opaque whatever the alpha of
            // theColor.
            return GetSolidBrushFromRGB(theColor.R, theColor.G, theColor.B);
        }
    }//end class



    //---------------------------------------------------------
    public class ShadedImageColour
    {
        /// <summary>
        /// The six fields hold -99 only after the copy constructor is given null; every other
        /// constructor overwrites them.
        /// </summary>
        public double m_redScale = -99;
        public double m_greenScale = -99;
        public double m_blueScale = -99;
        public int m_redOffset = -99;
        public int m_greenOffset = -99;
        public int m_blueOffset = -99;

        //----------------------------------------------------------
        public ShadedImageColour()
        {
            SetFixedDefaultColour();
        }
        //----------------------------------------------------------
        public ShadedImageColour(ShadedImageColour src)
        {
            // A null src leaves all six fields at -99 instead of taking the fixed default.
            if (src != null)
            {
                m_redScale = src.m_redScale;
                m_greenScale = src.m_greenScale;
                m_blueScale = src.m_blueScale;
                m_redOffset = src.m_redOffset;
                m_greenOffset = src.m_greenOffset;
                m_blueOffset = src.m_blueOffset;
            }
        }
        //----------------------------------------------------------
        public ShadedImageColour(double redScale, double greenScale, double blueScale, int redOffset, int greenOffset, int blueOffset)
        {
            SetShadeColour( redScale, greenScale, blueScale, redOffset, greenOffset, blueOffset);
        }
        //----------------------------------------------------------
        public void SetShadeColour(double redScale, double greenScale, double blueScale, int redOffset, int greenOffset, int blueOffset)
        {
            m_redScale = redScale;
            m_greenScale = greenScale;
            m_blueScale = blueScale;
            m_redOffset = redOffset;
            m_greenOffset = greenOffset;
            m_blueOffset = blueOffset;
        }
        //----------------------------------------------------------
        public void SetRandomColour()
        {
            //int newVal = rand to be within 0-100
            // to scale to 0.50 to 1.5, see http://www.wolframalpha.com
            /*
                for n=0 to 100
                  n/100 * 1 + 0.50
             */
            bool bGotViableResult = true;
            int iSafety = 0;

            do
            {
                // Every pass draws from the shared generator in Globals.m_rand.
                System.Random rand = Globals.m_rand;

                // rand.Next(100) gives 0 to 99, so each scale lies between 0.50 and 1.49; for
                // example, 37 gives 0.87.
                m_redScale = (rand.Next(100) / 100.0) + 0.50;
                m_greenScale = (rand.Next(100) / 100.0) + 0.50;
                m_blueScale = (rand.Next(100) / 100.0) + 0.5;

                //random but normalised to -50 to 50, to scale to 0-255 , add 50
                m_redOffset = rand.Next(100) - 50;
                // Red and green offsets lie between -50 and 49. The blue offset adds 20 to the
                // same draw, giving -30 to 69.
                m_greenOffset = rand.Next(100) - 50;

                //========================================
                // Make this one always a bit bluish - most obvious in snow...
                // Need to keep the Blue level below Green...
                m_blueOffset = rand.Next(100) - 50 + 20;
                //========================================

                // now check for a viable result
                // shade for red has to be less than that for green and blue
                // or the effect can be WAY too red...
                iSafety++;
                bGotViableResult = true;

                // A draw is retried when red's scale or offset exceeds green's or blue's, but only
                // on the first two passes, where iSafety is 1 and then 2. On the third pass
                // iSafety is 3, so that draw is kept even if red is largest, and at most three
                // draws are made.
                if (m_redScale > m_greenScale ||
                    m_redScale > m_blueScale ||
                    m_redOffset > m_greenOffset ||
                    m_redOffset > m_blueOffset)
                {
                    if (iSafety < 3)
                    {
                        bGotViableResult = false;
                    }
                }
            }
            while (bGotViableResult == false);
        }//end SetRandomColour()

        //---------------------------------------------------------
        public void SetFixedDefaultColour()
        {
            // This is used if no RAND_GENERAL entry given, giving a greener hue...
            m_redScale = 1.0;
            // Unit scales with a green offset of 255 and zero red and blue offsets. The
            // parameterless constructor starts from these values.
            m_greenScale = 1.0;
            m_blueScale = 1.0;
            m_redOffset = 0;
            m_greenOffset = 255;
            m_blueOffset = 0;
        }

        //---------------------------------------------------------
        public void SetBlueColour()
        {
            // Gives a bluer hue...
            m_redScale = 1.0;
            m_greenScale = 1.0;
            m_blueScale = 1.0;
            m_redOffset = 0;
            m_greenOffset = 0;
            // Same unit scales as the default, but the only offset is 100 on blue, with none on
            // green.
            m_blueOffset = 100;
        }

        //===================================================================
        public bool IsColourTheSame(ShadedImageColour other)
        {
            // Scales are compared with exact double equality, so equal-looking values reached by
            // different arithmetic can count as different. other must not be null.
            if (m_redScale != other.m_redScale)
                return false;
            if (m_greenScale != other.m_greenScale)
                return false;
            if (m_blueScale != other.m_blueScale)
                return false;

            if (m_redOffset != other.m_redOffset)
                return false;
            if (m_greenOffset != other.m_greenOffset)
                return false;
            if (m_blueOffset != other.m_blueOffset)
                return false;

            return true;
        }//end IsColourTheSame()

        //---------------------------------------------------------
        public void AdjustForSnow()
        {
            //--New rule, pick a hue that is more black & white, but leaning toward blue/green...
            m_redOffset += 50;
            m_greenOffset += 50;
            m_blueOffset += 50;

            // Every call shifts each offset by 50 and multiplies each scale by 1.5, so repeated
            // calls compound: a scale of 1.0 becomes 1.5 and then 2.25, and an offset of -50
            // becomes 0 and then 50.
            m_redScale *= 1.5;
            m_greenScale *= 1.5;
            m_blueScale *= 1.5;

        }//end AdjustForSnow()
    }//end class
}//end namespace
