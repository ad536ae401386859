using System;

namespace NorbeRo
{
   public static class MATH
   {
      /// <summary>
      /// Expects min &lt;= max; NaN passes through unchanged.
      /// </summary>
      public static double LimitDouble( double val, double min, double max )
      {
         if (val < min) return min;
         if (val > max) return max;
         return val;
      }

      public static int LimitInt( int val, int min, int max )
      {
         if (val < min) return min;
         if (val > max) return max;
         return val;
      }

      public static void SwapInts( ref int a, ref int b )
      {
         int tmp = a;
         a = b;
         b = tmp;
      }

      /// <summary>
      /// proportion 0 gives a, 1 gives b.
      /// </summary>
      public static double GetProportionOfWayAcross( double a, double b, double proportion )
      {
         // Proportions outside 0 to 1 extrapolate, e.g. a=2, b=4, proportion 1.5 gives 5.
         return a + (b - a) * proportion;
      }

      public static double DegreesToRads( double degrees )
      {
         return degrees * Math.PI / 180.0;
      }

      public static bool IsDouble_smallEnoughToBe_castedToFloat( double d )
      {
         // NaN and the infinities give false.
         return d >= float.MinValue && d <= float.MaxValue;
      }
   }
}
