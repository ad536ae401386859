/*
 * Rate-limits work: IsTimeToRun_andReset is true at most once per interval and restarts the
 * interval. Because the last-run time starts at tick zero, the first call is true.
 */
using System;

namespace NorbeRo {
    public class TimedAction {
        public TimeSpan m_timeInterval;
        public DateTime m_lastRanTime = new DateTime( 0 );

        public TimedAction( TimeSpan interval ) {
            m_timeInterval = interval;
        }

        public bool IsTimeToRun_andReset() {
            if( DateTime.Now > m_lastRanTime + m_timeInterval ) {
                m_lastRanTime = DateTime.Now;
                return true;
            }
            return false;
        }
    }
}
