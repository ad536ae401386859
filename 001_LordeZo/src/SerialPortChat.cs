/*
 * Simulates a serial link in memory. SerialMessageWithTime stores a text, its own copy of the
 * bytes and a timestamp. SimSerialPortChat keeps one char queue per direction, each guarded by
 * locking that list. WriteSerialStringDirectly fills the PC-to-device queue that read() drains,
 * and write() fills the device-to-PC queue that ReadSerialMess_orLine splits into lines.
 * InitSimSerialPortChat starts the base class's read/write threads and marks the port connected.
 */
using NorbeRo;
using System;
using System.Collections.Generic;

namespace LordeZo
{
    public class SerialMessageWithTime
    {
        public string m_text =   "";
        public byte[] m_bytes;
        public DateTime m_time =   new DateTime(0);

        public SerialMessageWithTime()
        {
        }

        /// <summary>
        /// Copies the bytes into a new array so later changes to the caller's array do not alter
        /// the message; null bytes leave m_bytes null. The time is stamped at construction.
        /// </summary>
        public SerialMessageWithTime(string mess, byte[] bytes)
        {
            m_text = mess;
            if (bytes != null)
            {
                m_bytes = new byte[bytes.Length];
                bytes.CopyTo(m_bytes, 0);
            }

            m_time = DateTime.Now;
        }

        public SerialMessageWithTime(SerialMessageWithTime src)
        {
            CopyFromSrc(src);
        }

        /// <summary>
        /// Copies the text and time and clones the byte array, so the two messages never share one
        /// array.
        /// </summary>
        void CopyFromSrc(SerialMessageWithTime src)
        {
            m_text = src.m_text;
            if (src.m_bytes != null)
            {
                m_bytes = new byte[src.m_bytes.Length];
                src.m_bytes.CopyTo(m_bytes, 0);
            }

            m_time = src.m_time;
        }
    }

    public class SimSerialPortChat : SerialPortbase
    {

        List<char>              m_serialCharsFromPCtoDevice    =   new List<char>();
        List<char>              m_serialCharsFromDeviceToPC    =   new List<char>();


        /// <summary>
        /// Device side: true while the PC has sent characters that have not yet been read.
        /// </summary>
        public bool available()
        {
            lock (m_serialCharsFromPCtoDevice)
            {
                return m_serialCharsFromPCtoDevice.Count > 0;
            }
        }

        /// <summary>
        /// Removes and returns the oldest character. An empty queue gives '\0', which looks the
        /// same as a sent null character, so check available() first to tell them apart.
        /// </summary>
        public char read()
        {
            lock (m_serialCharsFromPCtoDevice)
            {

                if (m_serialCharsFromPCtoDevice.Count > 0)
                {

                    char result = m_serialCharsFromPCtoDevice[0];
                    m_serialCharsFromPCtoDevice.RemoveAt(0);
                    return result;
                }
                else
                {
                    return '\x0';
                }
            }
        }

        /// <summary>
        /// Device side: queues one character for the PC, to be picked up line by line.
        /// </summary>
        public void write(char theChar)
        {
            lock (m_serialCharsFromDeviceToPC)
            {
                m_serialCharsFromDeviceToPC.Add(theChar);
            }
        }

        /// <summary>
        /// An empty log path skips creating the RTF logger; the method always returns true.
        /// </summary>
        public bool InitSimSerialPortChat(string serialLogPath)
        {
            if (serialLogPath != "")
            {
                m_rootSerialLogPath = serialLogPath;
                m_pLogger = new CRtfLogger(true, serialLogPath, "SerialLog.rtf");
            }

            InitSerialPortReadWriteThreads();

            m_bSerialConnected = true;
            m_bCOMportHasDissappeared = false;

            return true;
        }

        /// <summary>
        /// Takes the first line in the buffer, so each line arrives as one message, as from a real
        /// port. For example, buffer "a\nb\nc" gives "a" and leaves "b\nc". A '\r' before the
        /// newline is kept.
        /// </summary>
        protected override bool ReadSerialMess_orLine(out string theMess, out byte[] bytes)
        {

            bytes = null;
            lock (m_serialCharsFromDeviceToPC)
            {
                bool bHaveANewLine = false;
                // Only the first '\n' counts; without one, the partial line stays queued for a
                // later call.
                int newLineInd = -99;
                for (int i = 0; i < m_serialCharsFromDeviceToPC.Count; i++)
                {
                    if (m_serialCharsFromDeviceToPC[i] == '\n')
                    {
                        bHaveANewLine = true;
                        newLineInd = i;
                        break;
                    }
                }

                if (!(bHaveANewLine))
                {
                    theMess = "";
                    return false;
                }
                else
                {

                    theMess = "";
                    for (int i = 0; i < newLineInd; i++)
                    {
                        theMess += m_serialCharsFromDeviceToPC[i];
                    }

                    // Removes newLineInd + 1 characters from the front: the line plus its '\n'.
                    for (int i = 0; i <= newLineInd; i++) // <* to remove the newline one
                    {
                        m_serialCharsFromDeviceToPC.RemoveAt(0);
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Appends the whole string under one lock, so it is not interleaved with another writer's
        /// characters; the rate counter is updated outside the lock.
        /// </summary>
        public override bool WriteSerialStringDirectly(string str)
        {
            lock (m_serialCharsFromPCtoDevice)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    m_serialCharsFromPCtoDevice.Add(str[i]);
                }
            }
            m_sentMessagesPerSec.IncEventCounter_andUpdateEventsPerSec();
            return true;
        }

    }
}
