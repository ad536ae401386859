/*
 * Defines the LED indicator states and helpers that sort them into steady, slow-flash and
 * quick-flash kinds and map each one to a colour. The orange and red variants each share one
 * colour per hue whether or not they flash. The grey no-light colour also serves as the off phase
 * of a flash.
 */
namespace LordeZo
{
    public enum LED_INIDICATOR_TYPE
    {
        NoLight,
        Green,
        Orange,
        OrangeSlowFlash,
        OrangeQuickFlash,
        Red,
        RedSlowFlash,
        RedQuickFlash
    }

    // pad comatible
    public class LED_INDICATOR_HELPER_FUNCS
    {
        public static bool IsItAflashingLEDtype(LED_INIDICATOR_TYPE ledType)
        {
            return (IsItAquickFlashType(ledType) || IsItAslowFlashType(ledType));
        }
        public static bool IsItAquickFlashType(LED_INIDICATOR_TYPE ledType)
        {
            return (ledType == LED_INIDICATOR_TYPE.OrangeQuickFlash || ledType == LED_INIDICATOR_TYPE.RedQuickFlash);
        }
        public static bool IsItAslowFlashType(LED_INIDICATOR_TYPE ledType)
        {
            return (ledType == LED_INIDICATOR_TYPE.OrangeSlowFlash || ledType == LED_INIDICATOR_TYPE.RedSlowFlash);
        }

        /// <summary>
        /// For example, OrangeQuickFlash gives (255,128,0), the same as Orange. The final block
        /// runs only when no branch matches, such as an integer cast to the enum outside its eight
        /// names, and returns magenta.
        /// </summary>
        public static Colour GetColor(LED_INIDICATOR_TYPE ledType)
        {
            if (ledType == LED_INIDICATOR_TYPE.Green)
            {
                return new Colour(0, 255, 0);
            }
            else if (ledType == LED_INIDICATOR_TYPE.Orange ||
                ledType == LED_INIDICATOR_TYPE.OrangeSlowFlash ||
                ledType == LED_INIDICATOR_TYPE.OrangeQuickFlash)
            {
                return new Colour(255, 128, 0);
            }
            else if (ledType == LED_INIDICATOR_TYPE.Red ||
                ledType == LED_INIDICATOR_TYPE.RedSlowFlash ||
                ledType == LED_INIDICATOR_TYPE.RedQuickFlash)
            {
                return new Colour(255, 0, 0);
            }
            else if (ledType == LED_INIDICATOR_TYPE.NoLight)
            {
                return GetNoLight_orFlashOFF_color();
            }
            {
                return new Colour(255, 0, 255); // 'error' col
            }
        }
        public static Colour GetNoLight_orFlashOFF_color()
        {
            return new Colour(128, 128, 128);// darkGrey
        }
    }
}
