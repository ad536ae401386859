using System;
using System.Collections.Generic;
using System.Linq;

namespace LordeZo
{
    /// <summary>
    /// Counts events in consecutive windows of the given length. The rate is that of the last
    /// whole window, and the rolling average is taken over the last few windows. The reader
    /// thread, the writer thread and the GUI all call it, so every member locks.
    /// </summary>
    public class EventsPerSecCounter
    {
        private const int NUM_WINDOWS_IN_ROLLING_AVERAGE = 10;

        private readonly TimeSpan m_window;
        private DateTime m_windowStart = DateTime.Now;
        private int m_eventsInWindow = 0;
        private double m_eventsPerSec = 0.0;
        private readonly Queue<double> m_lastWindowsEventsPerSec = new Queue<double>();

        public EventsPerSecCounter(TimeSpan window)
        {
            m_window = window;
        }

        public void IncEventCounter_andUpdateEventsPerSec()
        {
            lock (m_lastWindowsEventsPerSec)
            {
                UpdateEventsPerSec();
                m_eventsInWindow++;
            }
        }

        public void GetEventsPerSec(out double perSec, out double rollingAverage)
        {
            lock (m_lastWindowsEventsPerSec)
            {
                UpdateEventsPerSec();
                perSec = m_eventsPerSec;
                rollingAverage = m_lastWindowsEventsPerSec.Count > 0 ? m_lastWindowsEventsPerSec.Average() : 0.0;
            }
        }

        // closes the windows that have ended: the first holds the events counted, any later ones none
        private void UpdateEventsPerSec()
        {
            long numEndedWindows = (DateTime.Now - m_windowStart).Ticks / m_window.Ticks;
            for (long i = 0; i < Math.Min(numEndedWindows, NUM_WINDOWS_IN_ROLLING_AVERAGE + 1); i++)
            {
                m_eventsPerSec = m_eventsInWindow / m_window.TotalSeconds;
                m_eventsInWindow = 0;
                m_lastWindowsEventsPerSec.Enqueue(m_eventsPerSec);
                if (m_lastWindowsEventsPerSec.Count > NUM_WINDOWS_IN_ROLLING_AVERAGE)
                {
                    m_lastWindowsEventsPerSec.Dequeue();
                }
            }
            m_windowStart += new TimeSpan(numEndedWindows * m_window.Ticks);
        }
    }
}
