using System;
using System.Collections.Generic;

namespace NorbeRo
{
    public class SCREEN_MESSAGE
    {
        public string m_message;
        public DateTime m_dateTime;
        public TextColour m_textColour;

        public SCREEN_MESSAGE(string message, DateTime dateTime, TextColour colour)
        {
            m_message = message;
            m_dateTime = dateTime;
            m_textColour = colour;
        }
    }

    /// <summary>
    /// The messages a logger shows in the GUI log window, oldest first. Lock m_messageList while
    /// reading it, as lines may be added from other threads.
    /// </summary>
    public class ScreenMessageList
    {
        public List<SCREEN_MESSAGE> m_messageList = new List<SCREEN_MESSAGE>();

        public void AddScreenMessage(string message, TextColour colour)
        {
            lock (m_messageList)
            {
                m_messageList.Add(new SCREEN_MESSAGE(message, DateTime.Now, colour));
            }
        }
    }
}
