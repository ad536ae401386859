using System;
using System.Linq;

using System.Windows;			// for Point, Size
using System.Windows.Controls;	// for Canvas
using System.Windows.Media;
using System.Windows.Shapes;

namespace LordeZo
{
	public class WPFgraphics
	{
		//https://stackoverflow.com/questions/2143674/how-do-i-draw-an-arc-in-wpf
		//https://msdn.microsoft.com/en-us/library/system.windows.media.streamgeometrycontext.aspx

		// 20180410

		// =============================================
		public static void FillCanvasToColour(Canvas canvas, Color color)
		{
			//Sets some local variables
			Brush b = new SolidColorBrush(color);
				
			//Sets the Background property of the canvas
			canvas.Background = b;
		}

		/// <summary>
		/// From (0,0) to (100,100) with radius 100, the small arc spans 90 degrees: a quarter
		/// circle.
		/// </summary>
		public static void DrawArcToCanvas(Canvas canvas)
		{
			StreamGeometry streamGeom = new StreamGeometry();
			using (var ctx = streamGeom.Open())
			{
				// ctx. -- expose methods to draw

				ctx.BeginFigure(new Point(0, 0), false, false);
				// The figure is begun neither filled nor closed, so only the stroke shows.
				ctx.ArcTo(new Point(100, 100), new Size(100, 100), 0, false, SweepDirection.Clockwise, true, false);
			}

			Path thePath = new System.Windows.Shapes.Path
			{
				Stroke = System.Windows.Media.Brushes.Black,
				StrokeThickness = 2,
				Data = streamGeom
			};

			canvas.Children.Add(thePath);
		}


		static System.Random m_rand = new System.Random();

		public static void DrawRandomLines_toCanvas(Canvas theCanvas)
		{
			// ActualWidth is 0 before layout; Next(0) returns 0, so every line would collapse onto
			// the origin.
			int wid = (int)theCanvas.ActualWidth;
			int hei = (int)theCanvas.ActualHeight;
			theCanvas.Children.Clear();
			Color bgColor = (Color)ColorConverter.ConvertFromString("#003366");
			theCanvas.Background = new SolidColorBrush(bgColor);

			for (int i = 0; i < 100; i++)
			{
				Point p1 = new Point (m_rand.Next(wid), m_rand.Next(hei));
				Point p2 = new Point (m_rand.Next(wid), m_rand.Next(hei));

				LineGeometry line = new LineGeometry();
				line.StartPoint = p1;
				line.EndPoint = p2;
				
				// Next(255) gives 0–254 per channel. Alpha is random too, so lines are partly
				// transparent.
				Color col = Color.FromArgb((byte)m_rand.Next(255), (byte)m_rand.Next(255), (byte)m_rand.Next(255), (byte)m_rand.Next(255));

				// Next(1, 10) gives a thickness of 1 to 9.
				Path thePath = new System.Windows.Shapes.Path
				{
					Stroke = new SolidColorBrush(col),
					StrokeThickness = m_rand.Next(1, 10),
					Data = line
				};
				
				theCanvas.Children.Add(thePath);
			}
		}


		public static void DrawRandomLinesOnCanvas_viaBitmap(Canvas theCanvas, int lineCount)
		{
			int wid = (int)theCanvas.ActualWidth;
			int hei = (int)theCanvas.ActualHeight;
			theCanvas.Children.Clear();
			Color bgColor = (Color)ColorConverter.ConvertFromString("#003366");
			theCanvas.Background = new SolidColorBrush(bgColor);

			// Before layout, or when collapsed, the canvas has no pixels for a bitmap to cover.
			if (wid == 0 || hei == 0)
				return;

			// All lines go into one visual rendered to a bitmap, so the canvas gets a single Image
			// child rather than lineCount Path elements.
			DrawingVisual visual = new DrawingVisual();
			DrawingContext dc = visual.RenderOpen();
						
			for (int i = 0; i < lineCount; i++)
			{
				Point p1 = new Point(m_rand.Next(wid), m_rand.Next(hei));
				Point p2 = new Point(m_rand.Next(wid), m_rand.Next(hei));

				byte r = (byte)m_rand.Next(255);
				byte g = (byte)m_rand.Next(255);
				byte b = (byte)m_rand.Next(255);
				byte a = (byte)m_rand.Next(255);
				// Color.FromArgb takes alpha first, so r, g, b, a land in alpha, red, green and
				// blue.
				SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(r, g, b, a));

				Pen p = new Pen(brush, m_rand.Next(1, 10));

				dc.DrawLine(p, p1, p2);
			}


			// render the drawing visual into a RenderTargetBitmap the size of the canvas, and show it in an Image
			dc.Close();

			// dc.Close() must come before Render so the drawing is committed. Pixel size is
			// ActualWidth/ActualHeight truncated.
			System.Windows.Media.Imaging.RenderTargetBitmap rtb = new System.Windows.Media.Imaging.RenderTargetBitmap((int)theCanvas.ActualWidth, (int)theCanvas.ActualHeight, 0, 0, PixelFormats.Pbgra32);
			rtb.Render(visual);

			System.Windows.Controls.Image image1 = new System.Windows.Controls.Image();
			image1.Source = rtb;

			theCanvas.Children.Add(image1);
			
		}



		// https://stackoverflow.com/questions/10609455/convert-byte-color-to-mediacolor-and-sytem-drawing-color-to-mediacolor
		public static Color Colour_To_SystemWindowsMediaColor(Colour colour)
		{
			// just convert into a system.wind.mediacolor obj using its own in built method
			return Color.FromRgb((byte)colour.red, (byte)colour.green, (byte)colour.blue);
		}


		// ======

		//https://stackoverflow.com/questions/2143674/how-do-i-draw-an-arc-in-wpf

		// Note the arc's starting point is distinct from the start point of the circle's diameter
		// -	This arc "face" has a startPoint and an endPoint,	along with a radius. The arc starting at the given point "sweeps" around (clockwise) until the angle defined by the startPoint and endPoint points.
		private static void DrawClockwiseArcSegmentToCanvas(Canvas canvas, int diameter, Point startPoint, Point endPoint, double turnAngle)
		{
			double centreX = canvas.ActualWidth / 2.0;
			double centreY = canvas.ActualHeight / 2.0;

			StreamGeometry streamGeom = new StreamGeometry();
			using (var ctx = streamGeom.Open())
			{
				// ctx. -- expose methods to draw

				ctx.BeginFigure(startPoint, false, false);
				// ArcTo's Size holds radii. With endpoints 2 × diameter apart, the arc is exactly
				// half a circle.
				ctx.ArcTo(endPoint, 
					new Size(diameter, diameter), turnAngle, 
					false, SweepDirection.Clockwise, 
					true, false);
			}

			Path thePath = new System.Windows.Shapes.Path
			{
				Stroke = System.Windows.Media.Brushes.Red,
				StrokeThickness = 2,
				Data = streamGeom
			};

			canvas.Children.Add(thePath);

		}


		// ############################################################################
		public static void Draw2colourCircleToCanvas(Canvas canvas)
		{
			int centreX = (int)(canvas.ActualWidth / 2.0);
			int centreY = (int)(canvas.ActualHeight / 2.0);

			// Example: a height of 300 gives dia 100. The points sit 100 above and below the
			// centre with radius 100, so the two halves make a circle 200 across.
			int dia = (int)(canvas.ActualHeight / 3.0);


			// ======
			Point p1 = new Point(centreX, centreY - dia);
			Point p2 = new Point(centreX, centreY + dia);
			// Clockwise from top to bottom passes the right side.
			DrawClockwiseArcSegmentToCanvas(canvas, dia, p1, p2, 180);


			// =====
			// need to draw the other side
			Point p3 = new Point(centreX, centreY + dia);
			Point p4 = new Point(centreX, centreY - dia);
			// Clockwise from bottom to top passes the left side, completing the circle.
			DrawClockwiseArcSegmentToCanvas(canvas, dia, p3, p4, 180);
		}
	}
}
