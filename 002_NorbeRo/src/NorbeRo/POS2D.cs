/*
 * A mutable two-dimensional point and vector value type with double coordinates, plus operators
 * and static helpers for interpolation, rotation, distance, normalization and averaging. Static
 * helpers and operators take their arguments by value and return new POS2D values. SetXandY,
 * CopyFromSrc and Normalize change the instance in place, so calling them on a struct copy, such
 * as one returned from a property, leaves the source unchanged. Rotation gets its degree-to-radian
 * conversion from MATH.DegreesToRads. The two interpolation helpers write their result through a
 * ref parameter.
 */
using System;
using System.Linq;

namespace NorbeRo
{
    public struct POS2D
    {
        public double x;
        public double y;

        public POS2D(POS2D src) { x = src.x; y = src.y; }

        public POS2D(int xpos, int ypos) { x = xpos; y = ypos; }

        public POS2D(double xpos, double ypos) { x = xpos; y = ypos; }

        public static POS2D operator +(POS2D pos1, POS2D pos2)
        {
            return new POS2D(pos1.x + pos2.x, pos1.y + pos2.y);
        }

        public static POS2D operator -(POS2D pos1, POS2D pos2)
        {
            return new POS2D(pos1.x - pos2.x, pos1.y - pos2.y);
        }

        public static POS2D operator *(POS2D pos1, double multiple)
        {
            return new POS2D(pos1.x * multiple, pos1.y * multiple);
        }

        /// <summary>
        /// Compares doubles exactly with no tolerance, so values that differ only by rounding, such
        /// as 0.1+0.2 and 0.3, are reported as unequal.
        /// </summary>
        public static bool IsEqual(POS2D pos1, POS2D pos2)
        {
            return (pos1.x == pos2.x) && (pos1.y == pos2.y);
        }

        public void SetXandY(int xpos, int ypos)
        {
            x = xpos;
            y = ypos;
        }

        public void SetXandY(double xpos, double ypos)
        {
            x = xpos;
            y = ypos;
        }

        public void CopyFromSrc(POS2D src)
        {
            x = src.x;
            y = src.y;
        }

        /// <summary>
        /// make vector magnitude 1
        /// </summary>
        public void Normalize()
        {
            double mag = Math.Sqrt((x * x) + (y * y));
            // A zero-length vector is left as (0,0) instead of being divided into NaN; (3,4) has
            // magnitude 5 and becomes (0.6,0.8).
            if (mag != 0)
            {
                x /= mag;
                y /= mag;
            }
        }

        /// <summary>
        /// Returns (a normalized copy of the the provided vector). Original is unchanged
        /// </summary>
        /// <param name="srcPos2D"></param>
        /// <returns></returns>
        public static POS2D GetNormalizedPos2D(POS2D srcPos2D)
        {
            POS2D finalPos = new POS2D(srcPos2D);
            finalPos.Normalize();
            return finalPos;
        }

        /// <param name="proportion">0=pos1, 1=pos2, 0.5=halfway</param>
        public static void GetInBetweenPos(POS2D pos1, POS2D pos2, double proportion, ref POS2D finalPos)
        {
            // Weighted sum of the two points. A proportion outside 0..1 extrapolates: pos1 (0,0),
            // pos2 (10,0) and proportion 1.5 give (15,0). Only finalPos.x and finalPos.y are
            // written.
            double left_proportion = 1 - proportion;
            double right_proportion = proportion;
            finalPos.x = (pos1.x * left_proportion) + (pos2.x * right_proportion);
            finalPos.y = (pos1.y * left_proportion) + (pos2.y * right_proportion);
        }

        public POS2D GetScaledPOS2D(double Xscale, double Yscale)
        {
            POS2D result = new POS2D(x * Xscale, y * Yscale);
            return result;
        }

        public POS2D GetOffsettedPOS2D(double Xoffset, double Yoffset)
        {
            POS2D result = new POS2D(x + Xoffset, y + Yoffset);
            return result;
        }

        public static POS2D RotatePointAboutPoint(POS2D point, POS2D origin, double angleDegrees)
        {
            double angle = MATH.DegreesToRads(angleDegrees);
            POS2D resultPoint = new POS2D();
            // Applies the 2D rotation matrix to the offset from origin, then adds origin back.
            // Positive angles turn counterclockwise when y points up. For example, (1,0) turned 90
            // degrees about (0,0) gives about (0,1), with tiny floating-point error in x.
            resultPoint.x = (Math.Cos(angle) * (point.x - origin.x)) - (Math.Sin(angle) * (point.y - origin.y)) + origin.x;
            resultPoint.y = (Math.Sin(angle) * (point.x - origin.x)) + (Math.Cos(angle) * (point.y - origin.y)) + origin.y;
            return resultPoint;
        }

        public static double GetDiagDistBetweenPoints(POS2D pos1, POS2D pos2)
        {
            // Euclidean distance: from (0,0) to (3,4) this gives 5.
            double distX = Math.Abs(pos1.x - pos2.x);
            double distY = Math.Abs(pos1.y - pos2.y);
            double final_dist = Math.Sqrt((distX * distX) + (distY * distY));
            return final_dist;
        }

        /// <param name="proportion">0=posA, 1=posB, 0.5=halfway</param>
        static public void GetProportionOfWayFromAtoB(POS2D posA, POS2D posB, double proportion, ref POS2D finalPos)
        {
            // Computes posA + (posB - posA) * proportion, which gives the same point as
            // GetInBetweenPos; all of finalPos is replaced.
            POS2D aTobVector = new POS2D(posB.x - posA.x, posB.y - posA.y);
            POS2D aTobHalfWay = new POS2D(aTobVector.x * proportion, aTobVector.y * proportion);
            finalPos = new POS2D(posA.x + aTobHalfWay.x, posA.y + aTobHalfWay.y);
        }

        /// <summary>
        /// gets vector from pointA to pointB, subtracts pointA from pointB to give answer
        /// </summary>
        public static POS2D GetVectorFromAtoB(POS2D pointA, POS2D pointB)
        {
            return (new POS2D(pointB.x - pointA.x, pointB.y - pointA.y));
        }

        /// <summary>
        /// gets the Vector from origin to the result of the point rotated about the origin by an angle given by angleDegrees
        /// </summary>
        public static POS2D GetRotatedVector(POS2D originalVector, double angleDegrees)
        {
            // Since the origin is (0,0), subtracting it leaves the rotated point itself as the
            // returned vector.
            POS2D origin = new POS2D(0.0f, 0.0f);
            POS2D rotatedPoint = RotatePointAboutPoint(new POS2D(originalVector), origin, angleDegrees);
            return GetVectorFromAtoB(origin, rotatedPoint);
        }

        /// <summary>
        /// return vector that is average of 2 vectors
        /// </summary>
        public static POS2D GetAverageVector(POS2D vec1, POS2D vec2)
        {
            return (new POS2D((vec1.x + vec2.x) / 2, (vec1.y + vec2.y) / 2));
        }

        public static POS2D GetAveragePos(POS2D vec1, POS2D vec2)
        {
            // Returns the midpoint, since averaging positions uses the same arithmetic as
            // averaging vectors.
            return GetAverageVector(vec1, vec2);
        }

        public bool IsNan()
        {
            // True if either coordinate is NaN, as produced for example by 0/0.
            return (double.IsNaN(x) || double.IsNaN(y));
        }
    }
}
