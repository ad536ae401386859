using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using NorbeRo;

namespace LordeZo
{
    // base virtual class implementing queue, and send rates blah
    public class SerialPortbase
    {
        protected bool m_bShouldEndThreads = false;
        protected bool m_bReadThreadRunning = false;
        protected bool m_bWriteThreadRunning = false;
        public bool m_bSerialConnected = false;
        public bool m_bCOMportHasDissappeared = false;

        public delegate int ReceiveSerialMessDelegate(int val);
        public delegate int SerialCommsBrokenDelegate(int val);

        // log file
        public CLoggingBase? m_pLogger = null;
        public bool m_bLogAllOutgoingMessages;
        public bool m_bLogAllIncomingMessages;
        public ReceiveSerialMessDelegate? m_serialMessReceivedCallback = null;
        public SerialCommsBrokenDelegate? m_serialCommsBrokenCallback = null;

        protected bool m_bModbus_RTU_mode = false;

        /********************add serial queues and callback methods************************/
        protected Queue<string> m_outgoingMessQueue = new Queue<string>();
        protected Queue<SerialMessageWithTime> m_incomingMessQueue = new Queue<SerialMessageWithTime>();
        protected bool m_bDeleteEmptyNewLineMessages = true;    // because arduino sends out new line messges when you reset it!
        public string m_logPath = "C://logPathNotSetz";
        protected string m_rootSerialLogPath = @"C://tmp//serialLogging";

        public EventsPerSecCounter m_receivedMessagesPerSec = new EventsPerSecCounter(new TimeSpan(0, 0, 1));
        public EventsPerSecCounter m_sentMessagesPerSec = new EventsPerSecCounter(new TimeSpan(0, 0, 1));
        protected int m_milliSecsDelayBetweenSendingChars = -99;
        private int m_milliSecsDelayBetweenSendingWholeMess = -99;

        /// <summary>
        /// These limiter fields are static, so every port instance shares a single limiter and a
        /// single reply wait.
        /// </summary>
        protected static bool m_bUseMessageLimiter = true;     // speeds up the arduino based messages (assuming reply from arduino)
        protected static bool m_bMessSent_awaitingReply = false;
        protected static TimeSpan m_messLimiterTimeout = new TimeSpan(0, 0, 0, 0, 100);
        /// <summary>
        /// Tick 0 is long expired, so the first send is never held back.
        /// </summary>
        protected static DateTime m_timeOfLastSendMess = new DateTime(0);    // initialise to a really old, expired, time

        /// <summary>
        /// Runs on the reader thread until m_bShouldEndThreads is set. Any error other than a
        /// timeout ends both threads, because the flag is shared.
        /// </summary>
        protected void LoopForever_ReadSerialMessages()
        {
            m_bReadThreadRunning = true;

            while (!m_bShouldEndThreads)
            {
                try
                {
                    if (m_bSerialConnected)
                    {
                        bool bMoreMess = true;
                        while (bMoreMess)
                        {
                            bMoreMess = false;

                            // Call the function to read the mess/line from the serial port
                            if (ReadSerialMess_orLine(out string lineReceived, out byte[]? bytesReceived))
                            {
                                bool bThisMessIsValid = false;

                                // now we've read the mess - either line or bytes
                                if (lineReceived.Length > 0)
                                {
                                    // it's a standard messages line (text)
                                    if (m_bDeleteEmptyNewLineMessages)
                                    {
                                        // Only bare "\r" or "\r\n" lines are dropped, so a line
                                        // with spaces is still queued.
                                        if (lineReceived == "\r" || lineReceived == "\r\n")
                                        {
                                            // don't add it!
                                        }
                                        else
                                        {
                                            bThisMessIsValid = true;
                                        }
                                    }
                                    else
                                    {
                                        bThisMessIsValid = true;
                                    }

                                    if (bThisMessIsValid)
                                    {
                                        lock (m_incomingMessQueue)
                                        {
                                            m_incomingMessQueue.Enqueue(new SerialMessageWithTime(lineReceived, null));
                                        }

                                        LogNewIncomingData(lineReceived);
                                    }
                                }
                                else if (bytesReceived != null && bytesReceived.Length > 0)
                                {
                                    // it's modie bytes
                                    lock (m_incomingMessQueue)
                                    {
                                        m_incomingMessQueue.Enqueue(new SerialMessageWithTime("", bytesReceived));
                                    }

                                    bThisMessIsValid = true;
                                }

                                // tell parent we have it
                                if (bThisMessIsValid)
                                {
                                    if (m_serialMessReceivedCallback != null)
                                    {
                                        // so we can tell parent to update GUI from data
                                        m_serialMessReceivedCallback(-99);
                                    }

                                    // on each reception of a mess, pick things off the queue
                                    bMoreMess = true;
                                    // Any received message clears the wait for a reply, so the
                                    // writer can send the next queued message at once.
                                    m_bMessSent_awaitingReply = false;     // read a value back
                                    m_receivedMessagesPerSec.IncEventCounter_andUpdateEventsPerSec();
                                }
                            }
                        }
                    }

                    Thread.Sleep(10);	// don't use too much processing power - 0 cores at 100%
                }
                catch (TimeoutException ex)
                {
                    // Handle the timeout exception here
                    Thread.Sleep(10);
                    continue;
                }
                catch (Exception ex)
                {
                    // After this both loops stop, but m_bSerialConnected stays true.
                    // DestroySerialPortAndThreads is still needed to close the port.
                    m_bShouldEndThreads = true;
                    var text = "(reading) Serial connection error:\r\n" + ex.ToString();
                    WriteToLogFile(TextColour.red, text);
                }
            }

            m_bReadThreadRunning = false;
        }

        /// <summary>
        /// Runs on the writer thread. Nothing is sent in Modbus RTU mode, where the caller writes
        /// bytes through WriteByteArray_directly.
        /// </summary>
        protected void LoopForever_writingSerialStrings_inOutgoingQueue()
        {
            m_bWriteThreadRunning = true;

            while (!m_bShouldEndThreads)
            {
                bool bHaveSentSomething = false;

                if (!m_bModbus_RTU_mode)
                {
                    if (m_bSerialConnected)
                    {
                        // The queue lock is held for the whole drain, including the per-character
                        // sleeps, so adding messages blocks until the queue is empty.
                        lock (m_outgoingMessQueue)
                        {
                            // While the limiter is waiting for a reply this spins inside the lock
                            // without sleeping, until a reply comes or the timeout runs out.
                            while (m_outgoingMessQueue.Count > 0)
                            {
                                // could assume buffer from Arduino is 128, but I need to conform to modbus style one-mess-at-a-time stuff, or mess wide shit breaks!
                                bool bOkToSendMess = IsOKtoSendMessage_givenMessageLimiter();

                                if (bOkToSendMess)
                                {
                                    var messOut = m_outgoingMessQueue.Dequeue();
                                    try
                                    {
                                        // WE can't actually send bytes yet!!
                                        bool bSuccess = false;

                                        // In per-character mode each character is written on its
                                        // own, then "\r\n" is sent. bSuccess only reflects the
                                        // final newline write.
                                        if (m_milliSecsDelayBetweenSendingChars != -99)
                                        {
                                            for (int n = 0; n < messOut.Length; n++) 
                                            {
                                                bSuccess = WriteSerialStringDirectly(messOut[n].ToString());
                                                System.Threading.Thread.Sleep(m_milliSecsDelayBetweenSendingChars);
                                            }
                                            // send a new-line as last char
                                            bSuccess = WriteSerialStringDirectly("\r\n");
                                        }
                                        else
                                        {
                                            // The message is written as it is, with no line ending
                                            // added, so the caller has to include one if the
                                            // device needs it.
                                            bSuccess = WriteSerialStringDirectly(messOut);
                                        }

                                        // The message is logged as sent even when the write
                                        // failed.
                                        LogNewOutgoingData(messOut);

                                        if (!bSuccess)
                                        {
                                            m_bCOMportHasDissappeared = true;

                                            if (m_serialCommsBrokenCallback != null)
                                            {
                                                m_serialCommsBrokenCallback(-99);
                                            }

                                            // throttle down the NEXT message, to test if the port is back...
                                            if (m_milliSecsDelayBetweenSendingWholeMess != -99 && m_outgoingMessQueue.Count > 0)
                                            {
                                                System.Threading.Thread.Sleep(m_milliSecsDelayBetweenSendingWholeMess);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // A thrown write error ends both threads. A write that
                                        // only returns false keeps the loop running.
                                        m_bShouldEndThreads = true;
                                        WriteToLogFile(TextColour.red, "(writing) _Lost serial connection. Please reconnect and restart app");
                                    }

                                    bHaveSentSomething = true;
                                }
                            }
                        }
                    }
                }

                if (!bHaveSentSomething)
                {
                    // don't use any more CPU than I have to
                    Thread.Sleep(10);
                }
            }

            m_bWriteThreadRunning = false;
        }

        public virtual void Set_Modbus_RTU_mode(bool bSet)
        {
        }

        protected void WriteToLogFile(TextColour colourCode, string str, params object[] args)
        {
            if (this.m_pLogger != null)
            {
                var strOut = (args != null && args.Length > 0) ? string.Format(str, args) : str;
                this.m_pLogger.WriteLog(colourCode, strOut);
            }
        }

        /// <summary>
        /// Clears the end flag before the threads start, so a restart after Destroy does not exit
        /// at once.
        /// </summary>
        protected void InitSerialPortReadWriteThreads()
        {
            this.m_bShouldEndThreads = false;

            // Create threads here
            Thread readerThread = new Thread(new ThreadStart(LoopForever_ReadSerialMessages));
            // These are foreground threads, so they keep the process alive until
            // m_bShouldEndThreads is set.
            Thread writerThread = new Thread(new ThreadStart(LoopForever_writingSerialStrings_inOutgoingQueue));

            // Start both threads
            readerThread.Start();
            writerThread.Start();
        }

        public virtual void WriteByteArray_directly(byte[] bytes)
        {
           
        }

        public virtual bool WriteSerialStringDirectly(string str)
        {
            
            return true;
        }

        // returns false if there is no message - wake me up after a Sleep(X)
        // you have to tell whether reading lines or bytes...
        protected virtual bool ReadSerialMess_orLine(out string theMess, out byte[] bytes)
        {
            theMess = "";
            bytes = null;
            return false;   // we have no more messages, make parent go to sleep
        }

        protected virtual void CloseSerialPortIfWeHaveOne()
        {
        }

        /// <summary>
        /// Does nothing if the port never connected. The threads must have stopped before the port
        /// is closed, so that no thread is still using it.
        /// </summary>
        public void DestroySerialPortAndThreads()
        {
            if (m_bSerialConnected)
            {
                this.m_bSerialConnected = false;		// calling thread will be notified someone quite, so it will wait and then detect threads are no longer running
                this.m_bShouldEndThreads = true;

                // wait for the threads to die
                while (this.m_bReadThreadRunning || m_bWriteThreadRunning)
                {
                    Thread.Sleep(50);
                }

                CloseSerialPortIfWeHaveOne();

                if (this.m_pLogger != null)
                {
                    this.m_pLogger.CloseDownLogger();
                }
            }
        }

       /// <summary>
       /// Returns false and drops the message when the queue already holds maxSendQueueSize
       /// messages, so a value of 0 rejects everything.
       /// </summary>
       public bool AddToOutgoingSerialMessages(string messStr, int maxSendQueueSize)
    {
            lock (m_outgoingMessQueue)
            {
                if (m_outgoingMessQueue.Count < maxSendQueueSize)
                {
                    m_outgoingMessQueue.Enqueue(messStr);
                    return true;
                }
            }

            return false;
    }

        public bool GetNewReceivedSerialMessage(out SerialMessageWithTime messStr)
        {
            lock (m_incomingMessQueue)
            {
                if (m_incomingMessQueue.Count > 0)
                {
                    messStr = m_incomingMessQueue.Dequeue();
                    return true;
                }
            }

            messStr = null;
            return false;
        }

        public bool AreIncomingAndOutgoing_messageQueues_empty()
        {
            lock (m_incomingMessQueue)
            {
                if (m_incomingMessQueue.Count > 0)
                    return false;
            }

            lock (m_outgoingMessQueue)
            {
                if (m_outgoingMessQueue.Count > 0)
                    return false;
            }

            return true;
        }

        public void ClearIncomingAndOutgoingMessageQueues()
        {
            lock (m_incomingMessQueue)
            {
                m_incomingMessQueue.Clear();
            }

            lock (m_outgoingMessQueue)
            {
                m_outgoingMessQueue.Clear();
            }
        }
        
        /// <summary>
        /// The messStr parameter is left unchanged when the queue is empty. A byte message gives an
        /// empty string.
        /// </summary>
        public bool GetNewReceivedSerialText(ref string messStr)
        {
            lock (m_incomingMessQueue)
            {
                if (m_incomingMessQueue.Count > 0)
                {
                    messStr = m_incomingMessQueue.Dequeue().m_text;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Changes the static limiter, so the setting applies to every port instance.
        /// </summary>
        public void EnableOneInOneOutMessageLimiter(bool bOn, TimeSpan timeoutLength)
        {
            m_messLimiterTimeout = timeoutLength;
            m_bUseMessageLimiter = bOn;
        }

        // this only works if active (want to limit speed, and thus accuracy, of optical sensor reading...
        protected bool IsOKtoSendMessage_givenMessageLimiter()
        {
            bool bOkToSendMess = false;
            if (m_bUseMessageLimiter)
            {
                if (m_bMessSent_awaitingReply)
                {
                    // limit sent message unless enough timeout has passed
                    if (DateTime.Now > (m_timeOfLastSendMess + SerialPortbase.m_messLimiterTimeout))
                    {
                        // timeout has been super-exceeded, so fuck it, forgot we ever got a mess, just send the next new one
                        bOkToSendMess = true;
                    }
                    else
                    {
                        bOkToSendMess = false;
                    }
                }
                else
                    bOkToSendMess = true;
            }
            else
                return true;

            if (bOkToSendMess)
            {
                m_timeOfLastSendMess = DateTime.Now;
                m_bMessSent_awaitingReply = true;
            }

            return bOkToSendMess;
        }

        // calls up to mess-per-second counter
        public void GetReceivedMessagesPerSec(out double messPerSec, out double rollAvMessPerSec)
        {
            m_receivedMessagesPerSec.GetEventsPerSec(out messPerSec, out rollAvMessPerSec);
        }

        public void GetSentMessagesPerSec(out double messPerSec, out double rollAvMessPerSec)
        {
            m_sentMessagesPerSec.GetEventsPerSec(out messPerSec, out rollAvMessPerSec);
        }


        protected void LogNewOutgoingData(string data)
        {
            var strOut = GetTimeStr() + ", out: " + data;
            WriteToLogFile(TextColour.grey, strOut);
        }

        protected void LogNewIncomingData(string data)
        {
            var strOut = GetTimeStr() + ", in: " + data;
            WriteToLogFile(TextColour.grey, strOut);
        }

        protected string GetTimeStr()
        {
            // The fields are not padded, so 9:05:03.007 gives "9-5-3--7ms".
            return string.Format("{0}-{1}-{2}--{3}ms", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
        }

        protected string GetSerialLogPath()
        {
            var serialPath = m_rootSerialLogPath + @"//" + @"SerialPortData";

            // create the subpath of current year and month

            DateTime now = DateTime.Now;
            var year = String.Format("{0}", now.Year);
            var month = now.Month.ToString("D2");

            // Example: 7 March 2024 gives ".../2024-03//7-3-2024". The month folder is padded but
            // the day folder is not.
            var serialLogFolderPath = serialPath + String.Format(@"//{0}-{1}", year, month) + String.Format(@"//{0}-{1}-{2}", now.Day, now.Month, now.Year);
            return serialLogFolderPath;
        }

        /// <summary>
        /// -99 switches per-character mode off, so that value cannot be used as a delay.
        /// </summary>
        public void TurnOnSeperateCharSending(bool bOnOff, int milliSecsBetweenChars)
        {
            if (bOnOff)
            {
                m_milliSecsDelayBetweenSendingChars = milliSecsBetweenChars;
            }
            else
            {
                m_milliSecsDelayBetweenSendingChars = -99;
            }
        }

        public void TurnOnForcedDelayBetweenWholeMessageSending(bool bOnOff, int milliSecsDelay)
        {
            if (bOnOff)
            {
                m_milliSecsDelayBetweenSendingWholeMess = milliSecsDelay;
            }
            else
            {
                m_milliSecsDelayBetweenSendingWholeMess = -99;
            }
        }

        public int GetOutgoingMessageQueueSize()
        {
            lock (m_outgoingMessQueue)
            {
                return m_outgoingMessQueue.Count;
            }
        }
    }

    // deals with reading and writing serial line messages for debugging
    public class SerialPortChat : SerialPortbase
    {
        /// <summary>
        /// Line-based serial port with 8N1 settings, no handshake and 100 ms timeouts. In Modbus
        /// RTU mode it reads raw bytes instead of lines.
        /// </summary>
        protected SerialPort? m_serialPort = new SerialPort();

        public override void Set_Modbus_RTU_mode(bool bSet)
        {
            if (m_serialPort == null)
            {
                MessageBox.Show("Serial port not created!");
                return;
            }

            if (bSet)
            {
                m_bModbus_RTU_mode = true;

                // this says poll more often so we can actually capture the entire message...?
                // 8 data bits + start-stop bit = 10 - such has 10 characters per second for baud rate
                int num = m_serialPort.BaudRate / 10;
                int milliSecsToWaitForNewMess = (int)(1.0 / (double)num * 1000.0 * 3.5 + 1.0);
                if (milliSecsToWaitForNewMess < 2)
                    milliSecsToWaitForNewMess = 2;

                milliSecsToWaitForNewMess = 16; // - used (16) for mega_01.ino Rs = 100 - think this is 100 data bits just over 10 millisecs        // trying to sort out one bit-time
                // nearest non-overlap 2**x value above 10 millisecs is 16 millisecs

                m_serialPort.ReadTimeout = milliSecsToWaitForNewMess;       // to make the Read timeout if no new mess arrive within this length of time - that's why it works!
            }
            else
            {
                // standard settings
                m_bModbus_RTU_mode = false;
                    m_serialPort.ReadTimeout = 100;
            }
        }

        private bool OpenSerialPort(string commPortName, int BAUDrate)
        {
            this.m_serialPort.PortName = commPortName;                   //"COM21";
            this.m_serialPort.BaudRate = BAUDrate;                     // 9600
            this.m_serialPort.Parity = Parity.None;
            this.m_serialPort.DataBits = 8;
            this.m_serialPort.StopBits = StopBits.One;
            this.m_serialPort.Handshake = Handshake.None;

            this.m_serialPort.ReadTimeout = 100;
            this.m_serialPort.WriteTimeout = 100;

            // handle if we don't suceed
            try
            {
                this.m_serialPort.Open();
            }
            catch
            {
                var strErr = "Cannot connect to port: " + this.m_serialPort.PortName + "\r\nIn use already?";
                WriteToLogFile(TextColour.red, strErr);

                return false;
            }


            this.m_bSerialConnected = true;
            this.m_bCOMportHasDissappeared = false;

            return true;
        }

        // optional serialLogPath = "" or null if no logging
        public bool InitSerialPortChat(string commPortName, int BAUDrate, string serialLogPath)
        {
            // If no log path is given, m_pLogger stays null and WriteToLogFile does nothing, so
            // open errors are not recorded.
            if (serialLogPath != null && serialLogPath != "")
            {
                this.m_rootSerialLogPath = serialLogPath;
                // The logger is created before the port is opened, so it is closed here when the
                // open fails: DestroySerialPortAndThreads skips a port that never connected.
                this.m_pLogger = new CRtfLogger(true, serialLogPath, "SerialLog.rtf");
            }

            if (OpenSerialPort(commPortName, BAUDrate) == false)
            {
                if (this.m_pLogger != null)
                {
                    this.m_pLogger.CloseDownLogger();
                }
                return false;
            }

            InitSerialPortReadWriteThreads();
            return true;
        }

        protected override void CloseSerialPortIfWeHaveOne()
        {
            // close log file
            if (this.m_pLogger != null)
            {
                this.m_pLogger.CloseDownLogger();
            }

            // close COMM port
            if (m_serialPort != null && m_serialPort.IsOpen)
            {
                m_serialPort.Close();
            }
        }

        protected override bool ReadSerialMess_orLine(out string theMess, out byte[] bytes)
        {
            theMess = "";
            bytes = null;
            // m_serialPort is used here before the null check that follows.
            if (m_serialPort.IsOpen == false)   // check this, since we are sharing the Dispose function with the shutdown thread. Done because .close doesn;t block, and just aborts main threads
            {
                return false;
            }

            bool bGotNewMess = false;
            try
            {
                if (m_serialPort != null)
                {
                    if (m_bModbus_RTU_mode)
                    {
                        bytes = ReadModbusBytes();
                        if (bytes != null && bytes.Length > 0)
                        {
                            bGotNewMess = true;
                        }
                    }
                    else
                    {
                        // ReadLine blocks for up to ReadTimeout and strips the newline. A timeout
                        // is caught and counts as no message.
                        theMess = m_serialPort.ReadLine();
                        bGotNewMess = true;
                    }
                }
            }
            catch (TimeoutException)
            {
                // no message yet; any other error goes to the reader loop, which ends the threads
            }
            return bGotNewMess;
        }

        /// <summary>
        /// Collects bytes until a read times out, so one call returns one frame, delimited by the
        /// silence after it. The result is empty if nothing arrived.
        /// </summary>
        byte[] ReadModbusBytes()
        {
            var lst = new List<byte>();

            var bFinished = false;

            // because: fucking modbus RTU! DOESN'T USE A NEW-LINE CHARACTER!!!
            while (bFinished == false)
            {
                try
                {
                    int value = m_serialPort.ReadByte();
                    if (value == -1)
                    {
                        bFinished = true;
                    }
                    else
                    {
                        lst.Add((byte)value);
                    }
                }
                catch (TimeoutException)
                {
                    bFinished = true;
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Used for Modbus RTU output. This skips the queue and the limiter, and a failure is only
        /// reported through the flag and the callback.
        /// </summary>
        public override void WriteByteArray_directly(byte[] bytes)
        {
            try
            {
                // Write the byte array to the serial port
                m_serialPort.Write(bytes, 0, bytes.Length);
                m_sentMessagesPerSec.IncEventCounter_andUpdateEventsPerSec();
            }
            catch (Exception ex)
            {
                m_bCOMportHasDissappeared = true;
                
                // COMM port probably disconnected- alert parent
                if (m_serialCommsBrokenCallback != null)
                {
                    m_serialCommsBrokenCallback(-99);
                }
            }
        }

        /// <summary>
        /// Returns false when the port is not open. A failure during the write itself throws, and
        /// the writer loop catches it.
        /// </summary>
        public override bool WriteSerialStringDirectly(string str)
        {
            if (m_bSerialConnected == false)
                return false;

            if (m_serialPort == null)
                return false;

            if (m_serialPort.IsOpen == false)
                return false;

            m_serialPort.Write(str);
            m_sentMessagesPerSec.IncEventCounter_andUpdateEventsPerSec();

            return true;
        }
    }
}
