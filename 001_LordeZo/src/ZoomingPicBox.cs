using System.Windows.Forms;
using System.Drawing;

using NorbeRo;  // MATH


namespace LordeZo
{
	/// <summary>
	/// Zoom is the fraction of the source that is cropped: 1.0 is the whole image, 0.5 is half the
	/// width and height, shown larger.
	/// </summary>
	public class ZoomingPicBox : PictureBox
	{
		private Image m_theSrcImage = null;

		public void SetSrcImage(Image theImage) { m_theSrcImage = theImage; }




		bool m_bLeftButtonIsDown = false;
	
		int m_XmouseOnLastTest = -99;
		int m_YmouseOnLastTest = -99;

		// =============
		double m_currZoom = 1.0;
		int m_croppedImXpos = 0;
		int m_croppedImYpos = 0;

		void OnMouseWheel_zoomingPicBox(object sender, MouseEventArgs e)
		{
			if (Visible == false || Handle != ((PictureBox)sender).Handle)		// if not visible or not me, return
				return;

			// The sign is flipped so the wheel going forward shrinks the crop, which zooms in.
			int delta = -e.Delta;

			if (delta == 0)
				return;

			

			// One forward notch (Delta 120) gives a factor of 0.9, one back notch 1.1, and 240 in
			// one event gives 0.8.
			double percChange = 1.0 + (((double)delta / 120.0) * 0.1);	// 120 is the value of 1 hardware "click". 

			// zooming in stops before the crop would truncate to less than one source pixel
			if(delta < 0 && m_theSrcImage != null && (int)(System.Math.Min(m_theSrcImage.Width, m_theSrcImage.Height) * (m_currZoom * percChange)) < 1)
				return;
			m_currZoom *= percChange;


			// just clamp it to an abritrary max artificial "zoom" - it's effectively just trying to fit more of the src Image into the ctrl
			if(m_currZoom > 2.0)
				m_currZoom = 2.0;

			SetCroppedPreviewImage_andRedraw();
		}


		public ZoomingPicBox()
		{
			// MouseWheel has to be manually implementeds
			MouseWheel += new MouseEventHandler(OnMouseWheel_zoomingPicBox);
			MouseDown += new MouseEventHandler(OnMouseDown_zoomingPicBox);
			MouseUp += new MouseEventHandler(OnMouseUp_zoomingPicBox);
			MouseMove += new MouseEventHandler(OnMouseMove_zoomingPicBox);

			BorderStyle = BorderStyle.Fixed3D;
			BackColor = SystemColors.ActiveBorder;
		}


		// =============

		public void ResetToFullyZoomedOutPreviewImage()
		{
			m_currZoom = 1.0;
			m_croppedImXpos = 0;
			m_croppedImYpos = 0;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		// ================= 

		void OnMouseDown_zoomingPicBox(object sender, MouseEventArgs e)
		{
			if(Visible)
				m_bLeftButtonIsDown = true;

			// -99 in these fields means there is no previous mouse position.
			m_XmouseOnLastTest = e.X;
			m_YmouseOnLastTest = e.Y;
		}

		void OnMouseUp_zoomingPicBox(object sender, MouseEventArgs e)
		{
			if (Visible)
				m_bLeftButtonIsDown = false;

			m_XmouseOnLastTest = -99;
			m_YmouseOnLastTest = -99;
		}


		void OnMouseMove_zoomingPicBox(object sender, MouseEventArgs e)
		{
			if (Visible)
			{
				if (m_bLeftButtonIsDown)
				{
					if (m_XmouseOnLastTest != -99)
					{
						// Last minus current moves the crop against the mouse, so the picture
						// follows the pointer: a 10 px drag right moves the crop x by -10.
						int deltaX = m_XmouseOnLastTest - e.X;
						int deltaY = m_YmouseOnLastTest - e.Y;
						if (deltaX != 0 || deltaY != 0)
						{
							// moving
							m_croppedImXpos += deltaX;
							m_croppedImYpos += deltaY;

							SetCroppedPreviewImage_andRedraw();
						}
					}
				}
			}

			// Always updated, even when hidden or with the button up, so the next drag step is
			// measured from the last seen point.
			m_XmouseOnLastTest = e.X;
			m_YmouseOnLastTest = e.Y;
		}

		

		public void SetCroppedPreviewImage_andRedraw()
		{
			// sets the Image shown in the preview picture box, based on m_theSrcImage, and m_croppedImXpos, m_croppedImYpos and m_currZoom
			Image previousCroppedImage = Image;
			Image = GetCroppedImage_basedOnCurrZoomAndPosition(false);

			// the previous preview was made here too, so it is disposed
			if (previousCroppedImage != null)
				previousCroppedImage.Dispose();

			Invalidate(false);
		}

		

		Image GetCroppedImage_basedOnCurrZoomAndPosition(bool bPreventAnyPartOfImageMovingOffSide)
		{
			if (m_theSrcImage == null)
				return null;

			int cropWid = (int)((double)m_theSrcImage.Width * m_currZoom);
			int cropHei = (int)((double)m_theSrcImage.Height * m_currZoom);

			

			// Example: an 800 px wide source at zoom 0.5 gives cropWid 400 and a max x of 400.
			// Above zoom 1.0 this goes negative.
			int maxCroppedImXpos = m_theSrcImage.Width - cropWid;
			int maxCroppedImYpos = m_theSrcImage.Height - cropHei;



			int croppedImXpos = -99;
			int croppedImYpos = -99;

			if (bPreventAnyPartOfImageMovingOffSide)
			{
				croppedImXpos = MATH.LimitInt(m_croppedImXpos, 0, maxCroppedImXpos);
				croppedImYpos = MATH.LimitInt(m_croppedImYpos, 0, maxCroppedImYpos);
			}
			else
			{ 
				croppedImXpos = m_croppedImXpos;
				croppedImYpos = m_croppedImYpos;
			}


			Rectangle rectToCrop = new Rectangle(croppedImXpos, croppedImYpos, cropWid, cropHei);

			// The result is sized to this control's Width and Height.
			Image croppedImg = ImageAndBitmapHelper.GetCroppedImage(m_theSrcImage, rectToCrop, Width, Height, new Colour(200, 200, 200));

			return croppedImg;
		}


		
	}
}
