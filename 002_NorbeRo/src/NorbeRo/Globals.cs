using System;

namespace NorbeRo
{
  public class Globals
  {
    public const int iNOTSET = -99;

    public const float fNOTSET = -99.0f;

    public const double dNOTSET = -99.0;

    public const string strNOTSET = "notset";

    public const string PATHNOTSET = "PATHNOTSET";

    /// <summary>
    /// This is a const, so the two helpers below are fixed at compile time.
    /// </summary>
    public const bool m_bDEBUG = false;
    public static bool TRUE_if_in_debug_build() { return Globals.m_bDEBUG; }
    public static bool FALSE_if_in_debug_build() { return !Globals.m_bDEBUG;  }

    public const string TrueString = "true";
    public const string FalseString = "false";

    public static string Bool_toTrueFalseString(bool b)
    {
      if (b == true)
        return TrueString;
      else
        return FalseString;
    }

    /// <summary>
    /// Exact and case-sensitive: "True" or any other text gives false.
    /// </summary>
    public static bool TrueFalseString_toBool(string str)
    {
      return (str == TrueString);
    }


    public static int m_junk = 1;
    public static bool m_appIsExiting = false;

    // want to be restarted every time the app is run, to reduce the chance of screens being displayed in the same order twice
    protected static int m_seed = System.DateTime.Now.Ticks.GetHashCode();
    /// <summary>
    /// Seeded from the clock each run. System.Random is not thread-safe, so sharing this instance
    /// across threads needs care.
    /// </summary>
    public static System.Random m_rand = new System.Random(m_seed);

    public enum PLATFORM_TYPE { notset, android, ios, uwp, winforms, CE };
    public static PLATFORM_TYPE m_platformType = PLATFORM_TYPE.notset;

    public const bool USE_OPENGL = false;  // don't use OpenGL
  }
}
