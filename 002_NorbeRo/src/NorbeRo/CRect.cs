using System;
using System.Drawing;

namespace NorbeRo
{
    /// <summary>
    /// Integer rectangle; right and bottom are the exclusive edges, so Width() is right - left.
    /// </summary>
    public class CRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public CRect() { }

        /// <summary>
        /// Copies the four values, so the two rects are independent afterwards.
        /// </summary>
        public CRect(CRect src) { SetPosition(src.left, src.top, src.right, src.bottom); }

        public CRect(int l, int t, int r, int b) { SetPosition(l, t, r, b); }

        public void SetPosition(int l, int t, int r, int b)
        {
            left = l; top = t; right = r; bottom = b;
        }

        public int Width() { return right - left; }

        public int Height() { return bottom - top; }

        public Rectangle ToRectangle()
        {
            // Rectangle takes a width and height, e.g. CRect(10,20,30,60) gives
            // Rectangle(10,20,20,40).
            return new Rectangle(left, top, Width(), Height());
        }

        public static CRect[] rectangleArr_toCRectArr(Rectangle[] rectArr)
        {
            CRect[] crectArr = new CRect[rectArr.Length];
            for (int i = 0; i < rectArr.Length; i++)
            {
                // Rectangle.Right and Bottom are exclusive too (X + Width), so the edges carry
                // over unchanged.
                crectArr[i] = new CRect(rectArr[i].Left, rectArr[i].Top, rectArr[i].Right, rectArr[i].Bottom);
            }
            return crectArr;
        }

        /// <summary>
        /// The area the two rects share; 0 when they are apart or only touch.
        /// </summary>
        public static double GetOverlapBetween_CRects(CRect a, CRect b)
        {
            // Spans [0,10) and [5,20) share 5; [0,10) and [10,20) share 0.
            int w = Math.Min(a.right, b.right) - Math.Max(a.left, b.left);
            int h = Math.Min(a.bottom, b.bottom) - Math.Max(a.top, b.top);
            if (w <= 0 || h <= 0)
                return 0;
            // The product is taken in double, so large sides do not overflow int.
            return (double)w * h;
        }

        public static CRect GetOffsettedRect(CRect rect, int dx, int dy)
        {
            return new CRect(rect.left + dx, rect.top + dy, rect.right + dx, rect.bottom + dy);
        }
    }
}
