using System;
using System.Linq;


using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using NorbeRo;

namespace LordeZo
{
    // WARNING: there is NO bound checking in this class (GetPixel, SetPixel etc).Wo try be sure to never pass
    // in values outside of the image!!
    public class MemImage
    {
        /// <summary>
        /// Pixels are stored row-major, index = y * width + x. Example: width 640, (10,2) gives
        /// index 1290.
        /// </summary>
        public uint[] m_data;
        public int m_width = -99;
        public int m_height = -99;

        public MemImage(int width, int height) // construct from a specified size
        {
            CreateImage(width, height);
            ClearImage();
        }


        // to the best of my knowledge, copy constructor initalising functions (such as: public MemImage(MemImage& src)) aren't supported in C#
        public MemImage(MemImage src) // copy constructor
        {
            CreateImage(src.m_width, src.m_height);
            // Copies byte count = elements * 4. uint and int are both 4 bytes, so using
            // sizeof(int) is exact.
            Buffer.BlockCopy(src.m_data, 0, m_data, 0, ((src.m_data.Length)) * sizeof(int));
        }

        public static void CopyCImageToMemImage(CImage cimage, ref MemImage memImage)
        {
            if (cimage.IsNull())
            {
                return;
            }
            if (cimage.m_bpp != 32)
            {
                return; // only 32 bits per pixel images are supported
            }
            CopyBitmapToMemImage(cimage.m_Bitmap, ref memImage);
        }

        public static void CopyBitmapToMemImage(Bitmap srcBitmap, ref MemImage memImage)
        {
            int width = srcBitmap.Width;
            int height = srcBitmap.Height;
            if (memImage == null)
            {
                memImage = new MemImage(width, height);
            }
            else if (memImage.m_width != width || memImage.m_height != height)
            {
                memImage.CreateImage(width, height);
            }

            Rectangle rect = new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height);
            BitmapData bmpData = srcBitmap.LockBits(rect, ImageLockMode.ReadWrite, srcBitmap.PixelFormat);
            // Copies m_data.Length ints straight from Scan0. This assumes 32bpp and a stride of
            // width*4, with no row padding. The uint[] is reinterpreted as int[] through the
            // object cast, which the CLR allows for same-size arrays.
            Marshal.Copy(bmpData.Scan0, (int[])(object)memImage.m_data, 0, memImage.m_data.Length);
            srcBitmap.UnlockBits(bmpData);
        }

        public static void CopyMemImageToCImage(MemImage memImage, CImage cimage)
        {
            if (cimage.IsNull())
            {
                // A null CImage is created as 32bpp first, so the bpp check below passes for it.
                cimage.Create(memImage.m_width, memImage.m_height, 32);
            }
            if (cimage.m_bpp != 32)
            {
                return; // only 32 bits per pixel images are supported
            }
            CopyMemImageToBitmap(memImage, ref cimage.m_Bitmap);
        }

        public static void CopyMemImageToBitmap(MemImage memImage, ref Bitmap destBitmap)
        {
            bool bCreateNewBitmap = false;
            if (destBitmap == null)
            {
                bCreateNewBitmap = true;
            }
            else if (destBitmap.Width != memImage.m_width || destBitmap.Height != memImage.m_height)
            {
                bCreateNewBitmap = true;
            }

            if (bCreateNewBitmap)
            {
                // A new bitmap is only made when the size differs. An existing bitmap of the right
                // size keeps its own pixel format, and the raw copy assumes it is 32bpp.
                destBitmap = new Bitmap(memImage.m_width, memImage.m_height, PixelFormat.Format32bppRgb);
            }

            Rectangle rect = new Rectangle(0, 0, memImage.m_width, memImage.m_height);
            BitmapData bmpData = destBitmap.LockBits(rect, ImageLockMode.ReadWrite, destBitmap.PixelFormat);
            IntPtr ptr = bmpData.Scan0;
            Marshal.Copy((int[])(object)memImage.m_data, 0, ptr, memImage.m_data.Length);
            destBitmap.UnlockBits(bmpData);
        }

        // be sure to still use this function through out code, since may not always be keeping track of exposed public varaibles
        public int GetWidth()
        {
            return this.m_width;
        }
        public int GetHeight()
        {
            return this.m_height;
        }

        public void CreateImage(int width, int height)
        {
            // Does not clear old data. The array is new, so it starts zeroed, but the constructor
            // clears it anyway.
            m_data = new uint[width * height];
            m_width = width;
            m_height = height;
        }

        public uint GetPixel(int x, int y)  // bound checking not implemented here
        {
            return (m_data[y * m_width + x]);
        }

        public int GetPixelGreyLevel(int x, int y) // 0xFF = white, 0x00 = black. Assumes image is greyscale type, so just takes blue val (since that's what used bitmapFileToCCD function)
        {
            // Takes the lowest byte, which is blue in the 32bpp layout.
            return ((int)(GetPixel(x, y)) & 0xFF);
        }
        public void SetPixel(int x, int y, uint val)  // bound checking not implemented here
        {
            m_data[y * m_width + x] = val;
        }
        public void ClearImage()
        {
            Array.Clear(m_data, 0, m_data.Length);
        }

        public void SetRGB(int x, int y, int red, int green, int blue) // BYTE red, BYTE green, BYTE blue) 
        {
            // The top byte, alpha, is 255 (opaque). Packing puts red in bits 16-23 and blue in
            // bits 0-7, e.g. (255,128,0) gives 0xFFFF8000.
            UInt32 colVal = ((0xFFu << 24) +
                ((UInt32)(red) << 16) +
                ((UInt32)(green) << 8) +
                ((UInt32)(blue)));
            SetPixel(x, y, colVal);
        }

        public void GetRGB(int x, int y, out int red, out int green, out int blue)
        {
            UInt32 colVal = GetPixel(x, y);
            red = (int)((int)(colVal >> 16) & 0xFF);
            green = (int)((int)(colVal >> 8) & 0xFF);
            blue = (int)(colVal & 0xFF);
        }


        public void ColourMemImage(Colour newCol)
        {
            int red, green, blue;

            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    GetRGB(x, y, out red, out green, out blue);
                    // only do colour changing on grey parts
                    if (red == green && green == blue)
                    {
                        // Only mid-grey pixels are recoloured, with level 51..229. Near-black and
                        // near-white are left as they are.
                        if ((red > 50) && (red < 230))
                        {
                            // The new colour is offset by the grey level minus 80. Example: grey
                            // 100 with newCol (200,0,0) gives (220,20,20), clamped to 0..255.
                            int subVal = (blue - 80);
                            int red2 = MATH.LimitInt((int)(newCol.red + subVal), 0, 255);
                            int green2 = MATH.LimitInt((int)(newCol.green + subVal), 0, 255);
                            int blue2 = MATH.LimitInt((int)(newCol.blue + subVal), 0, 255);
                            SetRGB(x, y, red2, green2, blue2);
                        }
                    }
                }
            }
        }

        public void GetGreyedMemImage() // doesn't take into acct human perception of colours - just does a basic one
        {
            int red, green, blue;

            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    GetRGB(x, y, out red, out green, out blue);
                    // Pure black pixels are skipped. Every other pixel becomes the integer mean of
                    // its three channels.
                    if (red != 0 || green != 0 || blue != 0)
                    {
                        int avRed = (red + blue + green) / 3;
                        SetRGB(x, y, avRed, avRed, avRed);
                    }
                }
            }
        }

        // this is for seeing where the difference is between two images
        public static int GetDifferenceBetweenPixels_onTwoImages(MemImage image1, MemImage image2, int Xpos, int Ypos)
        {
            int red1, green1, blue1;
            image1.GetRGB(Xpos, Ypos, out red1, out green1, out blue1);

            int red2, green2, blue2;
            image2.GetRGB(Xpos, Ypos, out red2, out green2, out blue2);

            // The sum of absolute channel differences is capped at 255. It is doubled afterwards
            // in the difference image and capped again, so a raw difference of 128 or more shows
            // as full red.
            int res = Math.Abs(red2 - red1) + Math.Abs(green2 - green1) + Math.Abs(blue2 - blue1);
            if (res > 255)
                res = 255;
            return res;
        }
        // this is for seeing where the difference is between two images
        public static void CreateAndFill_differenceImage_resultIn0to255valsOnly(
            MemImage srcImage1,
            MemImage srcImage2, ref MemImage differenceImage)
        {
            if ((srcImage1.m_width != srcImage2.m_width) ||
                (srcImage1.m_height != srcImage2.m_height))
            {
                // On a size mismatch, differenceImage is left untouched.
                MessageBox.Show("can't create difference image when src images are of different sizes");
                return;
            }

            if (
                (differenceImage == null) ||
                (differenceImage.m_width != srcImage1.m_width) ||
                (differenceImage.m_height != srcImage1.m_height))
            {
                differenceImage = new MemImage(srcImage1.m_width, srcImage1.m_height);
            }

            for (int y = 0; y < srcImage1.m_height; y++)
            {
                for (int x = 0; x < srcImage1.m_width; x++)
                {
                    int diff = GetDifferenceBetweenPixels_onTwoImages(srcImage1, srcImage2, x, y);
                    diff = diff * 2; // for increased sensitivity
                    if (diff > 255)
                        diff = 255;
                    differenceImage.SetRGB(x, y, diff, 0, 0); // A bit arbitrary to do red, but visualisation-wise it makes sense
                }
            }
        }
    }
}
