/*
 * Models a 2D line both as two end points and as slope and offset constants, held in one of two
 * forms chosen by m_bVertical: y = M*x + C when false and x = M*y + C when true, so steep lines
 * avoid huge slopes. Intersection and rectangle tests first derive the constants and form from the
 * end points, while clamping and side tests use whatever is already stored. Unset end points and
 * constants hold -99, and some calls invent end points 500 units either side of zero when they are
 * missing. Several calls rewrite the line's own or their arguments' constants, flag or end points,
 * so the order of calls matters.
 */
using System;
using System.Linq;

namespace NorbeRo
{
    public class CLine
    {
        /// <summary>
        /// A coordinate of -99 marks the point as unset for IsStartPointSet, IsEndPointSet and
        /// CreateAnyStartAndEndPosIfDontHaveThem.
        /// </summary>
        public POS2D m_start;
        public POS2D m_end;
        /// <summary>
        /// True means the constants hold x = M*y + C, false means y = M*x + C; every method that
        /// reads m_dM and m_dC depends on it.
        /// </summary>
        private bool m_bVertical;
        /// <summary>
        /// Unit direction from m_start to m_end, refreshed by CalculateAndStoreNormalizedVec.
        /// </summary>
        public POS2D m_normalizedVec;

        /// <summary>
        /// Copies the derived constants and flag as well as the end points, so the copy answers
        /// equation-based calls without recomputing.
        /// </summary>
        public void CopyCLine(CLine src)
        {
          m_start = src.m_start;
          m_end = src.m_end;
          m_dM = src.m_dM;
          m_dC = src.m_dC;
          m_bVertical = src.m_bVertical;
          m_dCosTheta = src.m_dCosTheta;
          m_dSinTheta = src.m_dSinTheta;

          m_normalizedVec.CopyFromSrc(src.m_normalizedVec);
        }

        /// <summary>
        /// Slope and offset in the form chosen by m_bVertical; -99 marks them as not yet derived.
        /// </summary>
        private double m_dM = -99.0;
        private double m_dC = -99.0;
        private double m_dCosTheta = -99.0;
        private double m_dSinTheta = -99.0;

        public CLine()
        {
            //default constructor so all the CPtrList line stuff works!!!!!
        }

        public CLine(CLine src)
        {
            CopyCLine(src);
        }

        /// <summary>
        /// Puts every field back to the -99 sentinels and a new direction vector; the perpendicular
        /// builder relies on this so the target line's old end points get replaced by invented
        /// ones.
        /// </summary>
        public void ResetLine()
        {
            m_start = new POS2D(-99,-99);
            m_end   = new POS2D(-99,-99);
            m_dM = -99.0;
            m_dC = -99.0;
            m_bVertical = false;
            m_dCosTheta = -99.0;
            m_dSinTheta = -99.0;
            m_normalizedVec = new POS2D();
        }

        public CLine(POS2D start, POS2D end)
        {
            m_start = start;
            m_end = end;
        }

        public CLine(double Xstart, double Ystart, double Xend, double Yend)
        {
            m_start = new POS2D(Xstart , Ystart);
            m_end   = new POS2D(Xend   , Yend);
        }

        public CLine(int Xstart, int Ystart, int Xend, int Yend)
        {
            m_start = new POS2D(Xstart, Ystart);
            m_end   = new POS2D(Xend, Yend);
        }

        /// <summary>
        /// Sets only the constants; m_bVertical stays false, so they are read as y = M*x + C until
        /// SetLineType_fromYequMXplusCline or a recompute changes the flag.
        /// </summary>
        public CLine(double M, double C)
        {
            m_dM = M;
            m_dC = C;
        }

        /// <summary>
        /// A point counts as set only when neither coordinate is exactly -99, so a real point with
        /// x = -99 reads as unset.
        /// </summary>
        public bool IsStartPointSet()
        {
            return ((m_start.x != -99.0) && (m_start.y != -99.0));
        }
        public bool IsEndPointSet()
        {
            return ((m_end.x != -99.0) && (m_end.y != -99.0));
        }

        public void AssertIfEndsNotSet()
        {
            if((!IsStartPointSet()) ||
               (!IsEndPointSet())) 
            {
                int error = 0;
                error++;
            }
        }

        public void AssertIfNoMandCvals()
        {
            if((m_dC == -99.0) ||
               (m_dM == -99.0)) 
            {
                int error = 0;
                error++;
            }
        }

        /// <summary>
        /// Only the end points are scaled; the result's constants and form stay at their defaults,
        /// so derive them again before any equation-based call.
        /// </summary>
        public CLine GetScaledLine(double Xscale, double Yscale)
        {
            CLine ret = new CLine();
            ret.m_start = m_start.GetScaledPOS2D(Xscale,Yscale);
            ret.m_end   = m_end.GetScaledPOS2D(Xscale, Yscale);
            return ret;
        }

        /// <summary>
        /// As with scaling, only the end points move and the constants must be derived again.
        /// </summary>
        public CLine GetOffsettedLine(double Xoffset, double Yoffset)
        {
            CLine ret = new CLine();
            ret.m_start = m_start.GetOffsettedPOS2D(Xoffset,Yoffset);
            ret.m_end   = m_end.GetOffsettedPOS2D(Xoffset, Yoffset);
            return ret;
        }

        /// <summary>
        /// Derives x = M*y + C from the end points. A zero y span is replaced by 1e-4 so the
        /// division stays finite: (2,5)-(4,5) gives M = 2/1e-4 = 20000 and C = 2 - 20000*5 =
        /// -99998.
        /// </summary>
        protected void CalculateAndStoreLineEquationConstants_X_eq_MY_plus_C()
        {
            double deltaX = m_end.x - m_start.x;
            double deltaY = m_end.y - m_start.y;
            if (deltaY == 0.0)
            {
                deltaY = 1.0e-4;
            }
            m_dM = deltaX / deltaY;
            m_dC = m_start.x - (m_dM * m_start.y);
        }

        /// <summary>
        /// Derives y = M*x + C: (0,1)-(4,3) gives M = 2/4 = 0.5 and C = 1 - 0.5*0 = 1. A zero x
        /// span is replaced by 1e-4 so M stays finite.
        /// </summary>
        protected void CalculateAndStoreLineEquationConstants_Y_eq_MX_plus_C()
        {
            double deltaX = m_end.x-m_start.x;
            double deltaY = m_end.y-m_start.y;
            if(deltaX == 0.0)
            {
                deltaX = 1.0e-4;
            }
            m_dM = deltaY / deltaX;
            m_dC = m_start.y - (m_dM * m_start.x);
        }

        /// <summary>
        /// Picks the form whose main axis has the larger span, so the stored slope is usually no
        /// steeper than 1. Spans are truncated to int first: (0,0)-(10,3) compares 10 with 3 and is
        /// horizontal, while (0,0)-(0.9,0.5) compares 0 with 0 and, like any tie, becomes vertical.
        /// </summary>
        public void CalculateLineEquationConstants_AndChooseLineType()
        {
            if(Math.Abs((int)(m_start.x-m_end.x)) > Math.Abs((int)(m_start.y-m_end.y)))
            {
                m_bVertical = false;
                CalculateAndStoreLineEquationConstants_Y_eq_MX_plus_C();
            }
            else
            {
                m_bVertical = true;
                CalculateAndStoreLineEquationConstants_X_eq_MY_plus_C();
            }
        }

        /// <summary>
        /// It only sets the flag from the slope's size; m_dM and m_dC stay in y = M*x + C form,
        /// which is why GetExtremeLineEnds_insideRect keeps a separately converted line for its
        /// x-from-y lookups.
        /// </summary>
        public void SetLineType_fromYequMXplusCline()
        {
            AssertIfNoMandCvals();
            if((m_dM >= 1.0) || (m_dM <= -1.0))
            {
                m_bVertical = true;
            }
            else
            {
                m_bVertical = false;
            }
        }


        /// <summary>
        /// Fills perpLine with the line through point at right angles to this one, held in the
        /// opposite form. For x = M*y + C the slope dy/dx is 1/M, and storing y = -M*x + C' gives
        /// dy/dx = -M, whose product with 1/M is -1; the other branch is the mirror case. This
        /// line's constants and form must already be derived.
        /// </summary>
        public void GetPerpendicularLineGoingThroughPoint(POS2D point, CLine perpLine)
        {
            // May invent this line's end points from its stored constants if they are missing.
            CalculateAndStoreNormalizedVec();

            // Resetting puts -99 in perpLine's end points, so its CalculateAndStoreNormalizedVec
            // call below invents end points from the new constants before taking the direction.
            perpLine.ResetLine();

            if(m_bVertical)
            {
                // A zero slope is replaced by 1e-5, and the change is written to this line's own
                // m_dM, not only to the result.
                if(m_dM == 0.0)
                {
                    m_dM = 0.00001;
                }
                perpLine.m_dM = -m_dM;
                perpLine.m_bVertical = false;
                // Solves point.y = M'*point.x + C' for C' so the result passes through point.
                perpLine.m_dC = point.y - (point.x * perpLine.m_dM);
                perpLine.CalculateAndStoreNormalizedVec();

                // The invented end points are replaced by ones 100 units either side of point
                // along the unit direction.
                perpLine.m_start = point - (perpLine.m_normalizedVec * 100.0);
                perpLine.m_end   = point + (perpLine.m_normalizedVec * 100.0);

            }
            else
            {
                if(m_dM == 0.0)
                {
                    m_dM = 0.00001;
                }
                perpLine.m_dM = -m_dM;
                perpLine.m_bVertical = true;
                // Solves point.x = M'*point.y + C' for C' so the result passes through point.
                perpLine.m_dC = point.x - (point.y * perpLine.m_dM);

                perpLine.CalculateAndStoreNormalizedVec();

                // For a vertical result the end points sit 1000 units either side of point.
                perpLine.m_start = point - (perpLine.m_normalizedVec * 1000.0);
                perpLine.m_end   = point + (perpLine.m_normalizedVec * 1000.0);
            }
        }

        /// <summary>
        /// Invents end points when either is unset or both coincide: the main-axis coordinate
        /// becomes -500 and 500 and the other is read from the stored constants, so horizontal y =
        /// 0.5*x + 1 gives (-500,-249) and (500,251).
        /// </summary>
        protected void CreateAnyStartAndEndPosIfDontHaveThem()
        {
            if((m_start.x == -99.0) || (m_start.y == -99.0) || 
                (m_end.x == -99.0)  || (m_end.y == -99.0) ||
                POS2D.IsEqual(m_start,m_end))
            {
                if(m_bVertical)
                {
                    m_start.y = -500.0;
                    m_start.x = GetX_atYposOnVertLine(m_start.y);

                    m_end.y = 500.0;
                    m_end.x = GetX_atYposOnVertLine(m_end.y);
                }
                else
                {
                    m_start.x = -500.0;
                    m_start.y = GetY_atXposOnHorizLine(m_start.x);

                    m_end.x = 500.0;
                    m_end.y = GetY_atXposOnHorizLine(m_end.x);
                }
            }
        }

        /// <summary>
        /// Normalises the start-to-end vector, so (0,0)-(3,4) has length 5 and gives (0.6,0.8). End
        /// points are invented first if missing, so a line built only from constants still gets a
        /// direction.
        /// </summary>
        public void CalculateAndStoreNormalizedVec()
        {
            CreateAnyStartAndEndPosIfDontHaveThem();

            // Leaves the direction unchanged if the start x still holds the -99 sentinel after
            // that step.
            if(m_start.x == -99.0)
            {
                return;
            }

            double velX = m_end.x  - m_start.x;
            double velY = m_end.y  - m_start.y;
            double vel  = Math.Sqrt((velX*velX) + (velY*velY));

            m_normalizedVec.x = (velX / vel);
            m_normalizedVec.y = (velY / vel);
        }

        public POS2D GetNormalizedVec()
        {
            CalculateAndStoreNormalizedVec();
            return m_normalizedVec;
        }

        /// <summary>
        /// Splits a distance along the line into x and y parts using its unit direction; with
        /// direction (0.6,0.8), a distance of 10 gives Xdist 6 and Ydist 8.
        /// </summary>
        public static void GetXYdistAlongLine(double diagDist, CLine line, ref double Xdist, ref double Ydist)
        {
            line.CalculateAndStoreNormalizedVec();
            Xdist = line.m_normalizedVec.x * diagDist;
            Ydist = line.m_normalizedVec.y * diagDist;
        }


        /// <summary>
        /// Returns the signed offset of a point from the line measured along the minor axis, not
        /// the perpendicular distance, using the stored constants as they are. The sign follows the
        /// line's direction: horizontal y = 0.5*x + 1 running left to right gives point (2,5) the
        /// value 5 - 2 = 3, and the same line running right to left gives -3.
        /// </summary>
        public double PointDistanceFromRightOfLine(double xPoint, double yPoint)
        {
            CLine line = this;
            double ret = -99.0;
            double testY,testX;

            // Vertical form: the point's x minus the line's x at that y, negated unless the line
            // runs from larger y to smaller y.
            if(m_bVertical)
            {
                testY = (m_dM * yPoint) + m_dC;
                ret = xPoint - testY;

                if(line.m_start.y > line.m_end.y)
                {
                }
                else
                {
                    ret = -ret;
                }
            }
            else
            {
                testX = (m_dM * xPoint) + m_dC;
                ret = yPoint - testX;

                if(line.m_start.x <= line.m_end.x)
                {
                }
                else
                {
                    ret = -ret;
                }
            }
            return ret;
        }


        /// <summary>
        /// Recomputes this line's constants and form, then requires both that the rectangle's
        /// centre lies within the line's span on its main axis and that the four corners do not all
        /// fall on one side. A corner exactly on the line counts with the non-negative side.
        /// </summary>
        public bool DoesLineIntersectRect(CRect rect)
        {
            CalculateLineEquationConstants_AndChooseLineType();

            if(m_bVertical)
            {
                if(IsRectInVerticalRange(rect))
                {
                    if(AreRectPointsOnBothSidesOfLine(rect))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if(IsRectInHorizontalRange(rect))
                {
                    if(AreRectPointsOnBothSidesOfLine(rect))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only the integer centre of top and bottom with the truncated y extent: top 10
        /// and bottom 21 give 15, which passes for a line spanning y 0.0 to 15.9 because 15.9
        /// truncates to 15.
        /// </summary>
        protected bool IsRectInVerticalRange(CRect rect)
        {
            int yOfRect = (rect.top + rect.bottom) / 2;
            int minYline = (int)(Math.Min(m_start.y,m_end.y));
            int maxYline = (int)(Math.Max(m_start.y,m_end.y));
            if((yOfRect < minYline) || (yOfRect > maxYline))
            {
                return false;   //out of range
            }
            return true; 
        }

        /// <summary>
        /// The same test on the x axis, using the integer centre of left and right.
        /// </summary>
        protected bool IsRectInHorizontalRange(CRect rect)
        {
            int xOfRect = (rect.left + rect.right) / 2;
            int minXline = (int)(Math.Min(m_start.x,m_end.x));
            int maxXline = (int)(Math.Max(m_start.x,m_end.x));
            if((xOfRect < minXline) || (xOfRect > maxXline))
            {
                return false;   //out of range
            }
            return true;
        }

        /// <summary>
        /// Classifies each corner by the sign of PointDistanceFromRightOfLine and is true only when
        /// at least one corner lands on each side.
        /// </summary>
        protected bool AreRectPointsOnBothSidesOfLine(CRect rect)
        {
            int colszero = 0;
            int colsOver = 0;

            if(PointDistanceFromRightOfLine(rect.left,rect.top) >= 0.0)
            {
                colsOver++;
            }
            else
            {
                colszero++;
            }


            if(PointDistanceFromRightOfLine(rect.left,rect.bottom) >= 0.0)
            {
                colsOver++;
            }
            else
            {
                colszero++;
            }

            if(PointDistanceFromRightOfLine(rect.right,rect.top) >= 0.0)
            {
                colsOver++;
            }
            else
            {
                colszero++;
            }


            if(PointDistanceFromRightOfLine(rect.right,rect.bottom) >= 0.0)
            {
                colsOver++;
            }
            else
            {
                colszero++;
            }

            return ((colszero > 0) && (colsOver > 0));              //one in SOME and one OUT of set
        }

        /// <summary>
        /// Recomputes both lines' constants and forms, changing both arguments, then picks a solver
        /// for the pair of forms; a mixed pair always passes the horizontal line first. Parallel
        /// lines return false and leave intersectPoint untouched.
        /// </summary>
        public static bool SetIntersectPoint(CLine line1, CLine line2, ref POS2D intersectPoint)
        {
            line1.CalculateLineEquationConstants_AndChooseLineType();
            line2.CalculateLineEquationConstants_AndChooseLineType();

            if((line1.m_bVertical) && (line2.m_bVertical))
            {
                return FindIntersectOfVertLines(line1,line2,ref intersectPoint);
            }
            if((!line1.m_bVertical) && (!line2.m_bVertical))
            {
                return FindIntersectOfHorizLines(line1,line2,ref intersectPoint);
            }
            if((!line1.m_bVertical) && (line2.m_bVertical))
            {
                return FindIntersectOfHorisVsVertiLine(line1,line2,ref intersectPoint);
            }
            if((line1.m_bVertical) && (!line2.m_bVertical))
            {
                return FindIntersectOfHorisVsVertiLine(line2,line1,ref intersectPoint);
            }
            return false;
        }

        /// <summary>
        /// Fails for any vertical input and for exactly equal slopes.
        /// </summary>
        protected static bool FindIntersectOfHorizLines(CLine horizLine1, CLine horizLine2, ref POS2D intersectPoint)
        {
            if((horizLine1.m_bVertical) || (horizLine2.m_bVertical))
            {
                return false;
            }

            // Setting M1*x + C1 = M2*x + C2 gives x = (C2 - C1)/(M1 - M2).
            double c = horizLine2.m_dC - horizLine1.m_dC;
            double m = horizLine1.m_dM - horizLine2.m_dM;

            if(m == 0.0)
            {
                return false;
            }

            double x = c / m;
            double y = horizLine1.GetY_atXposOnHorizLine(x);

            intersectPoint.SetXandY(x,y);
            return true;
        }

        /// <summary>
        /// The horizontal solver's algebra with the axes swapped: M1*y + C1 = M2*y + C2 gives y =
        /// (C2 - C1)/(M1 - M2), then x is read from the first line.
        /// </summary>
        protected static bool FindIntersectOfVertLines(CLine horizLine1, CLine horizLine2, ref POS2D intersectPoint)
        {
            if(!(horizLine1.m_bVertical) || !(horizLine2.m_bVertical))
            {
                return false;
            }

            double c = horizLine2.m_dC - horizLine1.m_dC;
            double m = horizLine1.m_dM - horizLine2.m_dM;

            if(m == 0.0)
            {
                return false;
            }

            double y = c / m;
            double x = horizLine1.GetX_atYposOnVertLine(y);

            intersectPoint.SetXandY(x,y);
            return true;
        }

        /// <summary>
        /// Substitutes y = Mh*x + Ch into x = Mv*y + Cv, giving x*(1 - Mh*Mv) = Mv*Ch + Cv. For y =
        /// 0.5*x + 1 and x = 0.5*y + 2 this gives x = 2.5/0.75 = 3.33 and y = 2.67; a zero divisor
        /// means parallel lines and returns false.
        /// </summary>
        protected static bool FindIntersectOfHorisVsVertiLine(CLine horizLine, CLine vertLine, ref POS2D intersectPoint)
        {
            double c = (vertLine.m_dM * horizLine.m_dC) + vertLine.m_dC;
            double m = 1.0 - (horizLine.m_dM*vertLine.m_dM);

            if(m == 0.0)
            {
                return false;
            }

            double x = c / m;
            double y = horizLine.GetY_atXposOnHorizLine(x);
            intersectPoint.SetXandY(x,y);
            double checkVx = vertLine.GetX_atYposOnVertLine(y);

            return true;
        }


        /// <summary>
        /// Only meaningful while the constants hold y = M*x + C; GetX_atYposOnVertLine runs the
        /// same formula for the other form, so callers must pick the one matching m_bVertical.
        /// </summary>
        protected double GetY_atXposOnHorizLine(double X)
        {
            return (m_dM * X) + m_dC;
        }

        protected double GetX_atYposOnVertLine(double Y)
        {
            return (m_dM * Y) + m_dC;
        }

        /// <summary>
        /// Uses the stored constants and form as they are. A point more than 0.1 off the line on
        /// the minor axis, or already within the segment's span, is left alone; otherwise its
        /// main-axis coordinate is clamped to the nearer end and the other recomputed, so a
        /// horizontal segment on y = 0.5*x spanning x 0 to 10 moves (12,6) to (10,5).
        /// </summary>
        public static void LimitPointToNearestEndOfLine(CLine line, ref POS2D inPoint)
        {
            double min, max;
            if(line.m_bVertical)
            {
                double x = line.GetX_atYposOnVertLine(inPoint.y);
                double xDiff = Math.Abs(x - inPoint.x);
                if(xDiff > 0.1)     //line doesnt intersect point
                {
                    return;
                }

                min = Math.Min(line.m_start.y,line.m_end.y);
                max = Math.Max(line.m_start.y,line.m_end.y);

                if((inPoint.y >= min) && (inPoint.y <= max))
                {
                    return;
                }

                if(inPoint.y < min)
                {
                    inPoint.y = min;
                }
                else if(inPoint.y > max)
                {
                    inPoint.y = max;
                }
                inPoint.x = line.GetX_atYposOnVertLine(inPoint.y);
            }
            else
            {
                double y = line.GetY_atXposOnHorizLine(inPoint.x);
                double yDiff = Math.Abs(y - inPoint.y);
                if(yDiff > 0.1)     //line doesnt intersect point
                {
                    return;
                }

                min = Math.Min(line.m_start.x,line.m_end.x);
                max = Math.Max(line.m_start.x,line.m_end.x);

                if((inPoint.x >= min) && (inPoint.x <= max))
                {
                    return;
                }

                if(inPoint.x < min)
                {
                    inPoint.x = min;
                }
                else if(inPoint.x > max)
                {
                    inPoint.x = max;
                }
                inPoint.y = line.GetY_atXposOnHorizLine(inPoint.x);
            }
        }

        /// <summary>
        /// Clips the infinite line y = M*x + C to rect and returns its two ends. Steep lines are
        /// sampled at top and bottom and pulled into the x range; shallow ones are sampled at left
        /// and right and pulled into the y range. With M = 0.5 and C = 10 in x 0..100, y 0..40, the
        /// right end starts at (100,60) and moves to y 40, x = 2*40 - 20 = 60.
        /// </summary>
        public static bool GetExtremeLineEnds_insideRect(CRect rect, double M, double C, ref POS2D minPoint, ref POS2D maxPoint)
        {
            CLine line = new CLine(M,C);
            line.SetLineType_fromYequMXplusCline();
            CLine vertForm = new CLine(1.0 / M, -C / M);    // the same line held as x = (1/M)*y - C/M

            if(line.m_bVertical)
            {
                line.m_start = new POS2D(vertForm.GetX_atYposOnVertLine(rect.top),rect.top);
                line.m_end   = new POS2D(vertForm.GetX_atYposOnVertLine(rect.bottom),rect.bottom);
                // These moves reread y through line, whose constants are in y = M*x + C form.
                MovePointInto_X_range(ref line.m_start, line, rect.left, rect.right);
                MovePointInto_X_range(ref line.m_end  , line, rect.left, rect.right);
            }
            else
            {
                line.m_start = new POS2D(rect.left , line.GetY_atXposOnHorizLine(rect.left));
                line.m_end   = new POS2D(rect.right, line.GetY_atXposOnHorizLine(rect.right));
                // top is passed as the minimum y and bottom as the maximum, and x is reread
                // through the converted vertForm line.
                MovePointInto_Y_range(ref line.m_start, vertForm, rect.top,   rect.bottom);
                MovePointInto_Y_range(ref line.m_end  , vertForm, rect.top,   rect.bottom);
            }

            minPoint = new POS2D(line.m_start.x, line.m_start.y);
            maxPoint   = new POS2D(line.m_end.x, line.m_end.y);
            return true;
        }

        /// <summary>
        /// Reads y back through the y = M*x + C form, so the line passed must hold its constants in
        /// that form.
        /// </summary>
        public static void MovePointInto_X_range(ref POS2D point, CLine line, double minX, double maxX)
        {
            if(point.x < minX)
            {
                point.x = minX;
                point.y = line.GetY_atXposOnHorizLine(point.x);
            }
            if(point.x > maxX)
            {
                point.x = maxX;
                point.y = line.GetY_atXposOnHorizLine(point.x);
            }
        }

        /// <summary>
        /// Reads x back through the x = M*y + C form, so the line passed must hold its constants in
        /// that form.
        /// </summary>
        public static void MovePointInto_Y_range(ref POS2D point, CLine line, double minY, double maxY)
        {
            if(point.y < minY)
            {
                point.y = minY;
                point.x = line.GetX_atYposOnVertLine(point.y);
            }
            if(point.y > maxY)
            {
                point.y = maxY;
                point.x = line.GetX_atYposOnVertLine(point.y);
            }
        }


    }
}
