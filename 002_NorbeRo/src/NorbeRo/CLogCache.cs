using System.Collections.Generic;
using System.Linq;

using System.Threading;    // for Thread class.

namespace NorbeRo
{
    public class CLogCache
    {
        public volatile bool m_bEndLogWorkerThreadNow = false;
        public volatile bool m_bLogWorkerThreadRunning = false;
        protected Thread m_logWorkerThread;

        public List<LogLine> m_allLogs = new List<LogLine>();
        // Guards m_allLogs. The worker swaps the list itself, so the list can't be what is locked.
        protected readonly object m_allLogsLock = new object();

        protected int m_timeBetweenLogsMillisecs = 2000;  // 2 seconds by default. Set in SetTimeBetweenDumpingCachedLogs.


        // ======
        string m_nameOfOwner_forDebugging = "notset";
        public CLogCache(string ownername_forDebugging)
        {
            StartLogCacheWorkerThread();
            m_nameOfOwner_forDebugging = ownername_forDebugging;
        }

        ~CLogCache()
        {
        }
        // ===============================


        public void SetTimeBetweenDumpingCachedLogs (int numMillisecs)
        {
            m_timeBetweenLogsMillisecs = numMillisecs;
        }

        public void AddLogToCache(string filePath, string logStr, TextColour colourCode )
        {
            lock (m_allLogsLock)
            {
                m_allLogs.Add(new LogLine(filePath, logStr, colourCode));
            }
        }

        public void StartLogCacheWorkerThread ()
        {
            // Only one worker per instance. The reference is never cleared, so a terminated worker
            // is not restarted here.
            if (m_logWorkerThread == null )
            {
                m_logWorkerThread = new Thread(DoLogWorkerThreadWork);
                m_logWorkerThread.Start();      // can't call this unless Thread exists.. so start thread here.
            }
        }


        public void TerminateLogCacheWorkerThread ()
        {
            m_bEndLogWorkerThreadNow = true;

            // don't hang here forever ... wait for thread to end for 5 seconds.
            // If it doesn't close by itself after 5 secs, we can't do any more to end it because
            // if the log file is already closed on a different thread then we cannot write it here on the main thread,
            // we will crash the app.

            int ecounter = 0;
            // Always sleeps at least once, then checks every 50 ms for at most 5000 ms. Returns
            // without saying whether the thread actually stopped.
            do
            {
                Thread.Sleep(50);
                ecounter += 50;
            } while (ecounter < 5000 && m_bLogWorkerThreadRunning == true);
        }

        // CLogCache worker thread:  (code copied then edited from CLog)
        // ---------------------------------------------------------------
        protected void DoLogWorkerThreadWork()  // CLogCache
        {
            // Set by the worker itself, so a terminate call made before the thread runs can return
            // after one 50 ms check.
            m_bLogWorkerThreadRunning = true;

            // loop here until asked to end. The pass that starts after the end request still dumps,
            // so lines cached before the request are written out.
            bool bEndRequested = false;
            while (bEndRequested == false)
            {
                bEndRequested = m_bEndLogWorkerThreadNow;

                // hold off looking to write any logs for a bit ... because we only want to dump every 2 seconds or so.
                int ecounter = 0;
                int msecSleepPerCheck = 100;
                // Sleeps in 100 ms steps so an end request is seen within about 100 ms. The wait
                // rounds up to a multiple of 100, so 250 waits 300. Zero or negative means no wait
                // between dumps.
                while (m_bEndLogWorkerThreadNow == false && ecounter < m_timeBetweenLogsMillisecs)
                {
                    Thread.Sleep(msecSleepPerCheck);
                    ecounter += msecSleepPerCheck;
                }

                // Whatever is in the cache is written out, on the passes after an end request too.
                if (m_allLogs.Count > 0)
                {
                    // GRAB COPY AND DELETE ORIGINAL.. TO MINIMISE THREAD BLOCKING! //

                    // get a copy of original list, without blocking for long..
                    List<LogLine> localCopyOfcachedLogs = null;
                    // Only the reference swap is done under the lock, so callers of AddLogToCache
                    // are blocked briefly while file writing happens outside it.
                    lock (m_allLogsLock)
                    {
                        localCopyOfcachedLogs = m_allLogs;
                        m_allLogs = new List<LogLine>();
                    }

                    // Allocate logs into a list of FileLogs, which manage building a block 
                    // of lines to write per file.

                    List<FileLogs> filesLogList = new List<FileLogs>();

                    // offline from main thread, convert the cached log lines into file-lines ready to write out.
                    for (int i = 0; i < localCopyOfcachedLogs.Count; i++)
                    {
                        LogLine logLineCopy = localCopyOfcachedLogs[i];

                        AllocateLogToFileList(filesLogList, ref logLineCopy);
                    }  // end of for (... each cached log, convert to block-of-lines per file..

                    // for each block of lines to write out.. do the dump.
                    for (int i = 0; i < filesLogList.Count; i++)
                    {
                        filesLogList[i].WriteAllLinesToFile();
                    }
                }
            }  // end of main while loop.

            m_bLogWorkerThreadRunning = false;

        }

        public void AllocateLogToFileList(List<FileLogs> fileLogsList, ref LogLine logLine)
        {
            bool bFoundMatch = false;

            // do we have an existing file log writer object .. quicker to search if we remember the order we added ones in first.
            for (int i = 0; i < fileLogsList.Count; i++)
            {
                if (fileLogsList[i].IsFilePathMatch(logLine.m_filePath) == true)
                {
                    // yes we have a writer object.
                    bFoundMatch = true;
                    fileLogsList[i].GiveLogLine(logLine.m_log, logLine.m_colour);
                }
            }

            // if no existing object to match append logline to, then create a new object.
            if (bFoundMatch == false)
            {
                FileLogs newObj = new FileLogs(logLine.m_filePath);
                newObj.GiveLogLine(logLine.m_log, logLine.m_colour);
                fileLogsList.Add(newObj);
            }
        }

    }  // end of class CLogCache.
}
