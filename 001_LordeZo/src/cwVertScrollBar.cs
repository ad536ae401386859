using System.Windows.Forms;
using static LordeZo.COMMON;

namespace LordeZo
{
    public class cwVertScrollBar : VScrollBar
    {
        public cwVertScrollBar()
        {
            Minimum = 0;
            Maximum = 250;
            LargeChange = 25;
            Value = 0;
        }

        public double GetPercentagePositionFromTop()
        {
            // Value can only reach Maximum - LargeChange + 1, so this range maps the top to 0 and
            // the bottom to 100; the defaults give 226.
            double effectiveMax = Maximum - LargeChange + 1 - Minimum;
            double perc = (Value - Minimum) / effectiveMax * 100;
            return perc;
        }

        public void SetScrollBarPositionFromPercentage(double percent)
        {
            percent = NorbeRo.MATH.LimitDouble(percent, 0, 100);
            double effectiveMax = Maximum - LargeChange + 1 - Minimum;
            // With the defaults, 50% gives 113.
            double calcedValue = (percent / 100 * effectiveMax) + Minimum;
            Value = (int)(calcedValue);
        }
    }
}
