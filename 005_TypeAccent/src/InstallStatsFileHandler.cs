/*
 * Saves per-user install statistics (install time, last nag time, key press count, nag count,
 * serial and licence strings) as "key = value" text lines under the local app data folder, and
 * loads them back. Writing formats every field and creates the folder first; reading checks each
 * line against every known pattern and fills only the fields that match. Fields that are not read
 * keep their defaults: construction time, zero or empty. GetNumDaysAppBeenInstalled uses
 * m_installedDate, so it reflects the file only after a successful read.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using NorbeRo;
using LordeZo;



namespace TypeAccent
{

    public class InstallStatsFileHandler
    {
        public const string m_prefsFileName = "stats.txt";

        /// <summary>
        /// Construction time is kept if there is no file or it has no "inst" line.
        /// </summary>
        public DateTime m_installedDate = DateTime.Now;
        public DateTime m_lastNagTime = DateTime.Now;
        public int m_totalKeyPresses = 0;
        public int m_numNagsSoFar = 0;
        public string m_SerialNumStr = "";
        public string m_LicenceStr = "";

        /// <summary>
        /// Any exception while looking up the folder returns "PATHNOTSET" instead, so the file path
        /// is still built from that string.
        /// </summary>
        private string GetDateTimeFileFolder()
        {
            try
            {
                string local = NativeWin32.GetAppDataLocalFolder();

                string dllDir = local + "\\DeployTA" ;

                return dllDir;
            }
            catch (Exception)
            {
                return "PATHNOTSET";
            }
        }

        private String GetDateTimeFileFullPath()
        {
            string folder = GetDateTimeFileFolder();

            return folder + "\\" + m_prefsFileName;
        }




        public void WriteInstallStatsFile()
        {
            // 
            // Creates the stats file in the user's local app data folder.
            // 
            try
            {
                // Get date as string.
                string dateString = "";
                // Each date is written as day:month:year__hour:minute:second with unpadded
                // integers. ReadInstallStatsFile parses the same order, so both sides must change
                // together.
                dateString += string.Format("inst = {0}:{1}:{2}__{3}:{4}:{5}\r\n",
                    m_installedDate.Day, m_installedDate.Month, m_installedDate.Year, 
                    m_installedDate.Hour, m_installedDate.Minute, m_installedDate.Second);
                dateString += string.Format("nagTm = {0}:{1}:{2}__{3}:{4}:{5}\r\n",
                    m_lastNagTime.Day, m_lastNagTime.Month, m_lastNagTime.Year,
                    m_lastNagTime.Hour, m_lastNagTime.Minute, m_lastNagTime.Second);
                dateString += string.Format("press = {0}\r\n", m_totalKeyPresses);
                dateString += string.Format("nags = {0}\r\n", m_numNagsSoFar);
                dateString += "SNstr = " + m_SerialNumStr + "\r\n";
                dateString += "LicStr = " + m_LicenceStr + "\r\n";


                // Get the folder to store this user specific file in. 
                string folder = GetDateTimeFileFolder();

                // Create the folder if it doesn't exist. 
                System.IO.Directory.CreateDirectory(folder);


                // The path is rebuilt here rather than from folder, but both come from
                // GetDateTimeFileFolder.
                string filenameFull = GetDateTimeFileFullPath();

                FileIO.WriteStringToFile( filenameFull, dateString);
            }
            catch (Exception)
            {
                // Every failure is swallowed, so callers get no signal about whether the file was
                // written.
                Globals.m_junk = 1;

            }
        }

        public bool ReadInstallStatsFile()
        {
            bool retVal = false;
            try
            {
                string filenameFull = GetDateTimeFileFullPath();

                // With no file, all fields keep their current values and the result is false.
                if (!(File.Exists(filenameFull)))
                {
                    return false;
                }

                // Get file.
                string allText = FileIO.GetFileContentsAsString(filenameFull);

                // Get numbers from time line.
                List<int> vals = new List<int>();

                int currIndex = 0;
                // Each pass takes one line and advances currIndex, stopping once it reaches the
                // end of the text. Every pattern is tried on every line.
                do
                {
                    string entireLine = StringFuncs.GetNextMessageLine( ref allText, ref currIndex);

                    // Parse for install date.
                    if (CSscanf.Scan(entireLine, "inst = {0}:{1}:{2}__{3}:{4}:{5}", ref vals) == 6)
                    {
                        // vals holds day, month, year, hour, minute, second, and these are
                        // reordered into DateTime's year, month, day order. Out-of-range values
                        // throw and reach the catch.
                        m_installedDate = new System.DateTime(vals[2], vals[1], vals[0], vals[3], vals[4], vals[5]);
                        // The result is true only when an install line parsed. Other lines alone
                        // still leave it false.
                        retVal = true;
                    }


                    // Parse for last nag date.
                    if (CSscanf.Scan(entireLine, "nagTm = {0}:{1}:{2}__{3}:{4}:{5}", ref vals) == 6)
                    {
                        m_lastNagTime = new System.DateTime(vals[2], vals[1], vals[0], vals[3], vals[4], vals[5]);
                    }

                    // Parse for number of key presses.
                    if (CSscanf.Scan(entireLine, "press = {0}", ref vals) == 1)
                    {
                        m_totalKeyPresses = vals[0];
                    }

                    // Parse for number of nags.
                    if (CSscanf.Scan(entireLine, "nags = {0}", ref vals) == 1)
                    {
                        m_numNagsSoFar = vals[0];
                    }

                    // Parse for serial number.
                    string serNumStr = "";
                    if (StringFuncs.GetSecondPartOfLine_afterEqualsSign(entireLine, "SNstr = ", ref serNumStr))
                    {
                        m_SerialNumStr = serNumStr;
                    }


                    // Parse for licence string.
                    string licStr = serNumStr;
                    if (StringFuncs.GetSecondPartOfLine_afterEqualsSign(entireLine, "LicStr = ", ref licStr))
                    {
                        m_LicenceStr = licStr;
                    }

                } while (currIndex < allText.Length);



            }
            catch (Exception)
            {
                // Fields assigned before an exception keep their new values even though false is
                // returned.
                return false;
            }



            return retVal;
        }


        public int GetNumDaysAppBeenInstalled()
        {
            // Number of days from install date to today.
            TimeSpan numDays = DateTime.Now - m_installedDate;

            // The cast truncates toward zero, so 2.9 days gives 2. An install date in the future
            // gives zero or a negative count.
            int numDaysInt = (int)numDays.TotalDays;

            return numDaysInt;
        }


    }
}
