using NorbeRo;
using Xunit;

namespace NorbeRoTests
{
    public class GeometryTests
    {
        static POS2D Intersect(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            POS2D at = new POS2D();
            Assert.True(CLine.SetIntersectPoint(new CLine(x1, y1, x2, y2), new CLine(x3, y3, x4, y4), ref at));
            return at;
        }

        [Fact]
        public void LinesMeet_andRectsOverlap()
        {
            POS2D mixed = Intersect(0, 0, 10, 1, 2, -10, 2, 10);
            Assert.Equal(2.0, mixed.x, 6);
            Assert.Equal(0.2, mixed.y, 6);
            CLine diagonal = new CLine(0, 0, 10, 10);
            Assert.True(diagonal.DoesLineIntersectRect(new CRect(2, 2, 6, 6)));
            Assert.False(diagonal.DoesLineIntersectRect(new CRect(6, 0, 9, 3)));

            CRect screen = new CRect(0, 0, 100, 50);
            Assert.Equal(100.0, CRect.GetOverlapBetween_CRects(screen, new CRect(90, 40, 120, 70)));
            Assert.Equal(0.0, CRect.GetOverlapBetween_CRects(screen, new CRect(100, 0, 120, 50)));
            CRect moved = CRect.GetOffsettedRect(screen, 5, -5);
            Assert.Equal(new System.Drawing.Rectangle(5, -5, 100, 50), moved.ToRectangle());
        }

        [Fact]
        public void LinesOfTheSameKind_meetAtTheRightPoint()
        {
            POS2D shallow = Intersect(0, 0, 10, 5, 0, 5, 10, 0);
            Assert.Equal(5.0, shallow.x, 6);
            Assert.Equal(2.5, shallow.y, 6);
            POS2D steep = Intersect(0, 0, 5, 10, 0, 10, 5, 0);
            Assert.Equal(2.5, steep.x, 6);
            Assert.Equal(5.0, steep.y, 6);
        }

        [Fact]
        public void Perpendicular_goesThroughThePoint()
        {
            Assert.Equal(0.0, PerpendicularThrough3_2(new CLine(0, 0, 10, 0)).PointDistanceFromRightOfLine(3, 50), 3);
            Assert.Equal(0.0, PerpendicularThrough3_2(new CLine(0, 0, 0, 10)).PointDistanceFromRightOfLine(50, 2), 3);
        }

        static CLine PerpendicularThrough3_2(CLine line)
        {
            CLine perp = new CLine();
            line.CalculateLineEquationConstants_AndChooseLineType();
            line.GetPerpendicularLineGoingThroughPoint(new POS2D(3, 2), perp);
            return perp;
        }

        [Fact]
        public void LineEnds_areClippedInsideTheRect()
        {
            CRect rect = new CRect(0, 0, 10, 10);
            POS2D a = new POS2D(), b = new POS2D();
            CLine.GetExtremeLineEnds_insideRect(rect, 2.0, 0.0, ref a, ref b);      // steep: y = 2x
            Assert.Equal(new[] { 0.0, 0.0, 5.0, 10.0 }, new[] { a.x, a.y, b.x, b.y });
            CLine.GetExtremeLineEnds_insideRect(rect, 0.5, 8.0, ref a, ref b);      // shallow: y = x/2 + 8
            Assert.Equal(new[] { 0.0, 8.0, 4.0, 10.0 }, new[] { a.x, a.y, b.x, b.y });
        }
    }
}
