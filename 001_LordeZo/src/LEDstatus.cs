using System;

namespace LordeZo
{
    // declared here due time span
    // pad comatible
    public class LEDstatus
    {
        // required public vars
        public LED_INIDICATOR_TYPE m_ledType = LED_INIDICATOR_TYPE.NoLight;
        /// <summary>
        /// Tick 0 lies far in the past, so the first update of a flashing LED toggles at once.
        /// </summary>
        public DateTime m_lastFlashTime = new DateTime(0);
        public FLASHSTATE m_lastFlashStateON_OFF = FLASHSTATE.OFF;
        public Colour m_lastDrawnColor = new Colour(0,0,0); // red,green,blue

        TimeSpan m_slowFlashTimespan = new TimeSpan( 0/*days*/, 0/*hours*/, 0/*minutes*/, 1/*seconds*/, 0/*milisecs*/);
        TimeSpan m_quickFlashTimespan = new TimeSpan(0/*days*/, 0/*hours*/, 0/*minutes*/, 0/*seconds*/, 300/*milisecs*/);

        public LEDstatus()
        {
        }

        /// <summary>
        /// Call this periodically. It reports a redraw only when the colour differs from the last
        /// drawn one, so steady LEDs redraw once. A flashing LED toggles at most once per period:
        /// 300 ms for quick, 1 s for slow.
        /// </summary>
        public void UpdateLED_andGetColorWeShouldRedrawTo(
            out bool bShouldRedraw, out Colour theColour) // arhh ohk, the pass by value out return val is easier. the alternative seems to require non const (due Colour)
        {
            bShouldRedraw = false;
            theColour = new Colour(0, 0, 0);

            // Between toggles, a flashing LED keeps its last colour, so no redraw is reported.
            Colour currColor = m_lastDrawnColor; // keep the last drawn colour until a flash is due

            if (LED_INDICATOR_HELPER_FUNCS.IsItAflashingLEDtype(m_ledType))
            {
                TimeSpan targetFlashTimeSpan;
                if (LED_INDICATOR_HELPER_FUNCS.IsItAquickFlashType(m_ledType))
                {
                    targetFlashTimeSpan = m_quickFlashTimespan;
                }
                else
                {
                    targetFlashTimeSpan = m_slowFlashTimespan;
                }

                // Toggling is tied to this polling, so the real period is the span plus up to one
                // polling interval.
                if (DateTime.Now > (m_lastFlashTime + targetFlashTimeSpan))
                {
                    // flash
                    m_lastFlashTime = DateTime.Now;
                    if (m_lastFlashStateON_OFF == FLASHSTATE.OFF)
                    {
                        m_lastFlashStateON_OFF = FLASHSTATE.ON;
                    }
                    else
                    {
                        m_lastFlashStateON_OFF = FLASHSTATE.OFF;
                    }


                    if (m_lastFlashStateON_OFF == FLASHSTATE.ON)
                    {
                        currColor = LED_INDICATOR_HELPER_FUNCS.GetColor(m_ledType);
                    }
                    else
                    {
                        currColor = LED_INDICATOR_HELPER_FUNCS.GetNoLight_orFlashOFF_color();
                    }
                }
            }
            // not flashing? then do normal thing/act - like with non flashing leds
            else
            {
                currColor = LED_INDICATOR_HELPER_FUNCS.GetColor(m_ledType);
            }

            // The first call on a new LED compares against black (0,0,0), so any non-black colour
            // triggers a redraw.
            if (currColor.red != m_lastDrawnColor.red || currColor.green != m_lastDrawnColor.green || currColor.blue != m_lastDrawnColor.blue)
            {
                bShouldRedraw = true;
                theColour = currColor;
            }
            m_lastDrawnColor = currColor;
        }
    }
}
