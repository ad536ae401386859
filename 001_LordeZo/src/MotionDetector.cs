/*
 * Finds roughly where sideways motion is happening between consecutive camera frames and turns it
 * into an angle from the image centre. Each new bitmap is shrunk by SCALEDOWN in both directions
 * and stored as the latest of two alternating frames. Once two frames exist, a difference image is
 * built from them. The column with the largest summed difference is picked, and if its brightest
 * pixel is over 128 that column is drawn yellow and converted to an angle. The angle and a "new
 * reading" flag stay set until ResetMotionAngle_afterUsingThis clears the flag or a frame without
 * motion arrives.
 */
using NorbeRo;
using System.Drawing;
using System.Drawing.Imaging;

namespace LordeZo
{
    public class MotionDetector
    {
        int m_originalWidth = -99;
        int m_originalHeight = -99;
        int m_workingWidth = -99;
        int m_workingHeight = -99;

        MemImage m_latestImageData;
        MemImage m_prevImageData;
        MemImage m_motionImage;

        const int SCALEDOWN = 4;
        /// <summary>
        /// Degrees at the image edge on each side of the centre.
        /// </summary>
        const double FOVofHalfCamera = 85.0;

        int m_motionPoint_degreesFromCentre = 0;
        bool m_bIsNewMotionPointReading = false;

        public void GiveNewImageToMoitionDetector_andUpdateMotionDetection(Bitmap newBitmap)
        {
            // check size of image first
            if (newBitmap.Width != m_originalWidth || newBitmap.Height != m_originalHeight)
            {
                m_originalWidth = newBitmap.Width;
                m_originalHeight = newBitmap.Height;
                // This drops the old-size frame, which the swap below would make "previous", so
                // frames of two different sizes are never compared.
                m_latestImageData = null;
            }

            // rename the images
            MemImage temp;
            temp = m_prevImageData;
            m_prevImageData = m_latestImageData;
            // Swapping recycles the buffers: the old "previous" buffer becomes the one handed by
            // ref to CopyBitmapToMemImage for the new frame, so only two frame buffers take turns.
            m_latestImageData = temp;

            // downsize the image, and use that, first
            m_workingWidth = m_originalWidth / SCALEDOWN;
            // Integer division, so a 640x480 frame is worked on at 160x120, and any remainder
            // pixels are dropped.
            m_workingHeight = m_originalHeight / SCALEDOWN;
            using (Bitmap downsizedBitmap = ImageAndBitmapHelper.ResizeImage(newBitmap, m_workingWidth, m_workingHeight))
            {
                MemImage.CopyBitmapToMemImage(downsizedBitmap, ref m_latestImageData);
            }

            // The first frame, and the first after a size change, only fill a buffer; no
            // difference or angle is produced for them.
            if (DoesMotionDetectorHave_2capturedImages())
            {
                MemImage.CreateAndFill_differenceImage_resultIn0to255valsOnly(m_latestImageData, m_prevImageData, ref m_motionImage);

                int Xval = -99;
                int maxPixVal = -99;
                bool bHaveMotion = false;
               
                if(GetXposOnReducedSizeImage_withMostMotion(ref Xval, ref maxPixVal))
                {
                    // ignore any low pixel values - just noise
                    if(maxPixVal>128)
                    {
                        // maxPixVal is the r+g+b sum of the brightest pixel in the chosen column,
                        // so a column needs at least one strong pixel, not just a large total, to
                        // count as motion.
                        bHaveMotion = true;

                        // also draw a line on the new image
                        for (int y = 0; y<m_motionImage.m_height; y++)
                        {
                            byte yellow = 255;
                            // The marker goes on the difference image returned by
                            // GetMotionImageCopy, not on the caller's bitmap.
                            m_motionImage.SetRGB(Xval, y, yellow, yellow, 0);
                        }
                    }

                }

                 CalcAndStoreMotionAngleFromImageMotionXpos(bHaveMotion, Xval);

            }
        }

        // if no motion then Xpos is -99
        void CalcAndStoreMotionAngleFromImageMotionXpos(bool bHaveMotion, int XmotionPixelPos)
        {
            int angleOut = -99;
            if (bHaveMotion)
            {
                int halfW = m_motionImage.m_width / 2;
                int distFromImageCentre = XmotionPixelPos - halfW;

                // With a 160-wide motion image, halfW is 80; motion at x=120 gives 85*40/80 =
                // 42.5, truncated to 42, stored as -42. Motion at x=0 gives -85, stored as 85.
                angleOut = (int)(FOVofHalfCamera * distFromImageCentre / halfW);

                // do this to act like a joystick - so up is up, and right is right (like with the servo and fan)
                m_motionPoint_degreesFromCentre = -angleOut;

                m_bIsNewMotionPointReading = true;
            }
            else
            {
                // Xval is -99 when there is no motion, but it is not read on this path; only the
                // flag is cleared.
                m_bIsNewMotionPointReading = false;
            }
        }

        public void SimulateMotionAtAngle(int angle)
        {
            m_motionPoint_degreesFromCentre = angle;
            // Sets the same state as a real detection, so GetMotionAngle reports it until it is
            // reset or the next analysed frame without motion clears it.
            m_bIsNewMotionPointReading = true;
        }

        // angle is -ve if UP
        // can only use the angle once - so you get single-update angle changes only.  Call "ResetMotionAngle" to forget it each cycle.
        public bool GetMotionAngle(out int angle)
        {
            if (m_bIsNewMotionPointReading)
            {
                angle = m_motionPoint_degreesFromCentre;
                return true;
            }

            angle = -99;
            return false;
        }

        public void ResetMotionAngle_afterUsingThis()
        {
            m_bIsNewMotionPointReading = false;
        }

        public Bitmap GetMotionImageCopy()
        {
            Bitmap returnedBitmap = null;
            MemImage.CopyMemImageToBitmap(m_motionImage, ref returnedBitmap);

            return returnedBitmap;
        }

        public bool DoesMotionDetectorHave_2capturedImages()
        {
            if(m_latestImageData != null && m_prevImageData != null)
            {
                return true;
            }

            return false;
        }

        int GetMotionVal_atXYpos(int x, int y)
        {
            int r, g, b;
            m_motionImage.GetRGB(x, y, out r, out g, out b);
            return r + g + b;
        }

        public bool GetXposOnReducedSizeImage_withMostMotion(ref int Xpos, ref int highestPixVal)
        {
            // Each entry is the column's total of r+g+b over every row.
            int[] xSums = new int[m_motionImage.m_width];

            for (int x = 0; x < m_motionImage.m_width; x++)
            {
                xSums[x] = 0;
                for (int y = 0; y < m_motionImage.m_height; y++)
                {
                    int pixVal = GetMotionVal_atXYpos(x, y);
                    xSums[x] += pixVal;
                }
            }

            int largestSumXpos = -99;
            int largestVal = 0;
            for (int x = 0; x < m_motionImage.m_width; x++)
            {
                // Strict greater-than keeps the leftmost column when sums tie. largestVal starts
                // at 0, so a column is only picked when its sum is positive.
                if(xSums[x] > largestVal)
                {
                    largestVal = xSums[x];
                    largestSumXpos = x;
                }
            }

            if(largestSumXpos == -99)
            {
                // An all-zero difference image returns false and leaves Xpos and highestPixVal as
                // the caller set them.
                return false;
            }

            Xpos = largestSumXpos;

            // so find fact highest pixVal:
            highestPixVal = 0;
            for (int y = 0; y < m_motionImage.m_height; y++)
            {
                int pixVal = GetMotionVal_atXYpos(Xpos, y);
                if (pixVal > highestPixVal)
                {
                    highestPixVal = pixVal;
                }
            }

            return true;
        }
    }
}
