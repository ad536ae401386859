/*
 * Keeps a timestamped history of readings for each named variable, for plotting and lookups.
 * AllVarHistory holds one SingleVarHistory per name. Writers call StoreVariable; readers fetch the
 * latest value, the newest N values, or graph arrays through GetVarMostRecentData;
 * OccasionallyDeleteOldData trims old readings at most once a minute. There are two lock levels:
 * AllVarHistory locks the outer list, and each SingleVarHistory locks its own reading list, so
 * readings are still accessed under a lock after a lookup releases the outer one. The value -99
 * serves throughout as the "no value" marker.
 */
using System;
using System.Collections.Generic;

namespace NorbeRo
{
    /// <summary>
    /// All access to the list locks m_allVarHistory. Clearing empties that same list, so the lock
    /// object never changes.
    /// </summary>
    public class AllVarHistory {
        /// <summary>
        /// One entry per variable name, in order of first appearance; names are matched by exact
        /// string equality.
        /// </summary>
        List<SingleVarHistory> m_allVarHistory = new List<SingleVarHistory>();

        /// <summary>
        /// Set by every StoreVariable call, for both new and known names.
        /// </summary>
        private DateTime m_timeWhenLastVariableUpdated = DateTime.Now;

        /// <summary>
        /// Changes only when StoreVariable adds a name not seen before; clearing or deleting names
        /// leaves it alone.
        /// </summary>
        private DateTime m_timeOfAnyVariableNameChange = DateTime.Now;

        /// <summary>
        /// Tick zero makes the first OccasionallyDeleteOldData call run the deletion at once.
        /// </summary>
        DateTime m_latestDeletedHistoryTime = new DateTime( 0 );
        ///////////////////////

        public AllVarHistory() {
        }
        ////////////////////////////////////////////////////

        public DateTime GetTimeOfLastUpdate() {
            return m_timeWhenLastVariableUpdated;
        }

        public DateTime GetTimeOfAnyVarNameChange() {
            return m_timeOfAnyVariableNameChange;
        }
        ////////////////////////////////////////////////
    
        public void ClearAllVarHistory() {
            // Removes the variables themselves, names included, whereas
            // ClearHistoryForGivenVariable keeps the name and empties its readings.
            lock( m_allVarHistory ) {
                m_allVarHistory.Clear();
            }
        }

        public void ClearHistoryForGivenVariable( string varName ) {
            lock( m_allVarHistory ) {
                SingleVarHistory varHist = null;
                if( GetVarHistList( varName, ref varHist ) ) {
                    varHist.DeleteAllData();
                }
            }
        }
        ////////////////////////////////////////////////////////////////

        protected bool GetVarHistList( string name, ref SingleVarHistory singleVarHist ) {
            // A C# lock is re-entrant for the thread that holds it, so StoreVariable and
            // ClearHistoryForGivenVariable can call this while they already hold the same lock.
            // Callers that did not lock first use the returned entry after this lock is released,
            // and the entry's own list lock then covers its readings.
            lock( m_allVarHistory ) {	// asyncronous thread was getting in/modifying/deleting during ForEach loop
                for( int i  = 0; i<m_allVarHistory.Count; i++ ) {
                    if( m_allVarHistory[i].m_varName == name ) {
                        singleVarHist = m_allVarHistory[i];
                        singleVarHist.CheckForWeirdError();
                        return true;
                    }
                }
            }
            return false;
        }

        public void StoreVariable( string varName, double value, DateTime time ) {
            lock( m_allVarHistory ) {
                SingleVarHistory varHist = null;
                if( GetVarHistList( varName, ref varHist ) ) {
                    varHist.AddReading( value, time );
                }
                else {
                    SingleVarHistory newVarHistList = new SingleVarHistory( varName );
                    // -99 registers a name without a first reading, which is how
                    // StoreInitialVariableNameList pre-creates entries. Only this new-name branch
                    // checks for -99; for a name already present, -99 is stored as an ordinary
                    // reading.
                    if( value != -99 ) {
                        newVarHistList.AddReading( value, time );
                    }
                    m_allVarHistory.Add( newVarHistList );

                    m_timeOfAnyVariableNameChange = DateTime.Now;
                }

                m_timeWhenLastVariableUpdated = DateTime.Now;
            }
        }


        /// <summary>
        /// Each name goes through StoreVariable, so a name that is already known, or repeated in
        /// the list, gets a -99 reading added instead of a second entry.
        /// </summary>
        public void StoreInitialVariableNameList( List<string> allVariableNames ) {
            for( int i = 0; i<allVariableNames.Count; i++) {
                StoreVariable( allVariableNames[i], -99, DateTime.Now );
            }
        }
        ////////////////////////////////////////////////////////////////////////////////

        public List<string> GetAllVariableNamesList() {
            // Returns a copy in storage order, including names that have no readings yet.
            List<string> allVarNames = new List<string>();
            
            lock( m_allVarHistory ) {
                for( int i = 0; i<m_allVarHistory.Count; i++ ) {
                    allVarNames.Add( m_allVarHistory[i].m_varName );
                }
            }
            return allVarNames;
        }


        public List<string> GetAllVariableValuesString() {
            List<string> allVarNameAndValues = new List<string>();

            lock( m_allVarHistory ) {
                for( int i = 0; i<m_allVarHistory.Count; i++ ) {
                    string variableName = m_allVarHistory[i].m_varName;
                    // Names without any reading are left out, unlike in GetAllVariableNamesList,
                    // and values print with four decimals, so 21.5 becomes "x = 21.5000".
                    double latestReading = -99;
                    bool recentVarReadingFound = m_allVarHistory[i].GetLatestReading( ref latestReading );
                    if( recentVarReadingFound ) {
                        string dataReadingStr = string.Format( "{0:0.0000}", latestReading );
                        string AllStr = variableName + " = " + dataReadingStr;
                        allVarNameAndValues.Add( AllStr );
                    }
                }
            }
            return allVarNameAndValues;
        }

        public bool GetLatestReadingForMatchingVariable( string varName, ref double latestReading ) {
            SingleVarHistory varHist = null;
            // The outer lock covers only the name lookup; the entry's own lock then guards the
            // read.
            bool foundVariable = GetVarHistList( varName, ref varHist );
            
            if( foundVariable ) {
                bool recentVarReadingFound = varHist.GetLatestReading( ref latestReading );
                if( recentVarReadingFound ) {
                    return true;
                }
            }
            return false;
        }

        public bool GetLatestVarReadingForMatchingVariable( string varName, ref VarReading latestReading ) {
            SingleVarHistory varHist = null;
            bool foundVariable = GetVarHistList( varName, ref varHist );
            
            if( foundVariable ) {
                // Hands back a copy, so the caller cannot change the stored reading through it. On
                // false, latestReading is left as it was passed in.
                bool recentVarReadingFound = varHist.GetLatestVarReading( ref latestReading );
                if( recentVarReadingFound ) {
                    return true;
                }
            }
            return false;
        }

        public double[] GetNewest_N_readings_forMatchingVariable( string varName, int numReadings ) {
            SingleVarHistory varHist = null;
            bool foundVariable = GetVarHistList( varName, ref varHist );

            if( foundVariable ) {
                // Newest first: readings 1, 2, 3, 4 with numReadings 2 give [4, 3]. The result is
                // null when the name is unknown or has no readings.
                return varHist.GetLatest_N_readings( numReadings );
            }
            return null;
        }


        public bool GetTotalReadingsStored_forMatchingVar( string varName, out int numReadings ) {
            SingleVarHistory varHist = null;
            bool foundVariable = GetVarHistList( varName, ref varHist );
            if( foundVariable ) {
                numReadings = varHist.GetTotalNumReadings();
                return true;
            }
            // -99 marks "not found" together with the false result.
            numReadings = -99;
            return false;
        }
        ////////////////////////////////////////////////////////////////////////


        public bool GetVarMostRecentData( string varName, ref double[] XreadingsArr, ref double[] YreadingsArr,
            TimeSpan dataAgeThreshold, DateTime graphEndTime, int maxReadings, ref int numReturnedDataPoints, bool bWantAtLeastOneReadingBeforeStartPoint, int timeDataType ) {
            
            SingleVarHistory varHist = null;
            // Only the name lookup runs under the outer lock. On false, the arrays and the count
            // are not touched.
            if( GetVarHistList( varName, ref varHist ) ) {
                varHist.GetRecentForThisVar( ref XreadingsArr, ref YreadingsArr, dataAgeThreshold, graphEndTime, maxReadings, ref numReturnedDataPoints,
                    bWantAtLeastOneReadingBeforeStartPoint, timeDataType );
                return true;
            }
            return false;
        }


        public void OccasionallyDeleteOldData( TimeSpan longestGraphTimespan ) {
            bool bTimeToDeleteOldData = false;

            TimeSpan deleteCheckTimeInterval = new TimeSpan( 0, 1, 0 ); // 1 minutes
            // The one-minute gate is checked outside the lock, so a call between deletions costs
            // one time comparison. When it is due, every variable drops readings older than
            // longestGraphTimespan.
            if( DateTime.Now > this.m_latestDeletedHistoryTime + deleteCheckTimeInterval ) {
                this.m_latestDeletedHistoryTime = DateTime.Now;

                bTimeToDeleteOldData = true;
            }
        
            if( bTimeToDeleteOldData ) {
                lock( m_allVarHistory ) {   // lock because otherwise an snmp thread reads in varHist while the UI thread deletes it
                    for( int i = 0; i<m_allVarHistory.Count; i++ ) {
                        m_allVarHistory[i].DeleteOldStoredData( longestGraphTimespan );
                    }
                }
            }
        }
        /////////////////////////////////

        public void GetSnapshotOfVariables( string[] logVars, ref List<VarValueAndTime> varValues, ref DateTime timeOfLatestChange ) {
            // The caller's list is replaced, not appended to, and entries follow the order of
            // logVars. A name with no stored reading gets value 0. m_dateTime is never filled on
            // these entries, so it stays at tick zero.
            varValues = new List<VarValueAndTime>();
            
            timeOfLatestChange = new DateTime( 0 );

            for( int i = 0; i<logVars.Length; i++ ) {
                string logVarName = logVars[i];
                VarReading varReading = null;
                bool foundVar = this.GetLatestVarReadingForMatchingVariable( logVarName, ref varReading );
                VarValueAndTime varValue = new VarValueAndTime();
                varValue.m_varName = logVarName;
                if( foundVar ) {
                    varValue.m_dValue = varReading.m_varValue;
                    // timeOfLatestChange ends as the newest timestamp among the readings found, or
                    // tick zero if none were found.
                    if( varReading.m_dateTime > timeOfLatestChange ) {
                        timeOfLatestChange = varReading.m_dateTime;
                    }
                }
                else {
                    varValue.m_dValue = 0;
                }
                varValues.Add( varValue );
            }
        }


        public void DeleteVariableNameFromHistory( string name ) {
            lock( m_allVarHistory ) {
                for( int i = 0; i<m_allVarHistory.Count; i++ ) {
                    if( m_allVarHistory[i].m_varName == name ) {
                        m_allVarHistory.RemoveAt( i );
                    }
                }
            }
        }
        /////////////////////////////////////////////////////
    }
    ///////////////////////////////////////////////////////
    
	// Variable value and the time it was noted. E.g. temperature = 23 degrees at 12:15:33
    public class VarValueAndTime {
        public string m_varName = "notset";
        public double m_dValue = -99;
        public DateTime m_dateTime = new DateTime( 0 );

        public VarValueAndTime() {
        }

        public VarValueAndTime( VarValueAndTime src ) {
            CopyFromSrc( src );
        }

        public void CopyFromSrc( VarValueAndTime src ) {
            this.m_varName = src.m_varName;
            this.m_dValue = src.m_dValue;
            this.m_dateTime = src.m_dateTime;
        }
    }
    ///////////////////////////////////////////////////////////////////


    public class VarReading {
        /// <summary>
        /// -99 is the "no value" marker used across this file.
        /// </summary>
        public double m_varValue = -99;
        public DateTime m_dateTime = new DateTime();

        public VarReading( double val, DateTime time ) {
            int foo = 1;
            if( val == -99 ) {
                foo += 1;
            }
            m_varValue = val;
            m_dateTime = time;
        }

        public VarReading( VarReading src ) {
            CopyFromSrc( src );
        }

        public void CopyFromSrc( VarReading src ) {
            int foo = 1;
            if( src.m_varValue == -99 ) {
                foo += 1;
            }
            this.m_varValue = src.m_varValue;
            this.m_dateTime = src.m_dateTime;
        }
    }
    //////////////////////////////////////////////////////////////////

	// A variable name e.g. "room temperature" and all of its readings e.g. 21.4, 21.5, 21.6
    public class SingleVarHistory {
        /// <summary>
        /// Select the unit of the X values that KeepThisReadingForCaller writes, measured from the
        /// graph end time.
        /// </summary>
        public const int TIME_DATA_TYPE_hours = 0;
        public const int TIME_DATA_TYPE_seconds = 1;
        public const int TIME_DATA_TYPE_milliseconds = 2;

        public string m_varName = "notset";

        /// <summary>
        /// Appended in arrival order and never sorted. The latest-reading getters and the backward
        /// scan in GetRecentForThisVar treat the last entry as the newest.
        /// </summary>
        protected List<VarReading> m_varHistList = new List<VarReading>();

        public SingleVarHistory( string varName ) {
            m_varName = varName;
        }

        public void CheckForWeirdError() {
            lock( m_varHistList) {
                if( m_varHistList.Count > 0 ) {
                    int foo = 1;
                    if( m_varHistList[0].m_varValue == -99 ) {
                        foo += 1;
                    }
                }
            }
        }
        
        /// <summary>
        /// Appends without reordering, even when the new time is earlier than the last stored one.
        /// </summary>
        public void AddReading( VarReading varReading ) {
            lock(m_varHistList) {
                if( m_varHistList.Count > 0 ) {
                    DateTime latestStoredTime = m_varHistList[m_varHistList.Count-1].m_dateTime;
                    bool isTimeGoingBackwards = ( latestStoredTime > varReading.m_dateTime );
                }
                m_varHistList.Add( varReading );
            }
        }

        public void AddReading( double value, DateTime time ) {
            VarReading varReading = new VarReading( value, time );
            this.AddReading( varReading );
        }

        public bool GetLatestReading( ref double dReading ) {
            lock( m_varHistList ) {
                if( m_varHistList.Count > 0 ) {
                    VarReading readingFromList = m_varHistList[m_varHistList.Count-1];
                    dReading = readingFromList.m_varValue;
                    return true;
                }
            }
            // When the list is empty, the out value becomes -99 as well.
            dReading = -99;
            return false;
        }

        public bool GetLatestVarReading( ref VarReading varReading ) {
            lock( m_varHistList ) {
                if( m_varHistList.Count > 0 ) {
                    varReading = new VarReading( m_varHistList[m_varHistList.Count-1] );
                    return true;
                }
            }
            return false;
        }

        public double[] GetLatest_N_readings( int desirednumReadings ) {
            lock(m_varHistList) {
                // Asking for more readings than are stored returns only the stored count.
                int numActualReturnArraySize = Math.Min( desirednumReadings, m_varHistList.Count );
                if( numActualReturnArraySize == 0 ) {
                    return null;
                }
                double[] returnArray = new double[numActualReturnArraySize];
                for( int i = 0; i<numActualReturnArraySize; i++) {
                    VarReading varReading = m_varHistList[m_varHistList.Count-1-i];
                    returnArray[i] = varReading.m_varValue;
                }
                return returnArray;
            }
        }
        //////////////////////////////////////////////////

        public int GetTotalNumReadings() {
            lock( m_varHistList ) {
                return m_varHistList.Count;
            }
        }

        /// <summary>
        /// Fills XreadingsArr and YreadingsArr from index 0 and sets numReturnedDataPoints to the
        /// count written. The arrays must already be large enough for the kept points; nothing here
        /// resizes them.
        /// </summary>
        public void GetRecentForThisVar( ref double[] XreadingsArr, ref double[] YreadingsArr, TimeSpan dataAgeThreshold,
            DateTime graphEndTime, int maxReadings, ref int numReturnedDataPoints, bool bWantAtLeastOneReadingBeforeStartPoint, int timeDataType ) {

            int foo = 1;

            lock ( m_varHistList ) {
                numReturnedDataPoints = 0;

                // An example with graphEndTime 12:00, a one-hour threshold and readings at 10:30,
                // 11:15 and 11:45. The backward scan keeps 11:45 and 11:15, then keeps 10:30 and
                // stops, giving X in hours of -1.5, -0.75 and -0.25. The forward branch gives only
                // -0.75 and -0.25.
                if( bWantAtLeastOneReadingBeforeStartPoint ) {			
                    // Iterate backwards, because this var histlist reads forward in time. We want to allow a reading 'before' the graph starts.
                
                    for( int i = m_varHistList.Count-1; i>=0; i-- ) {

                        // Get varReading
                        VarReading varReading = m_varHistList[i];
                        // Readings later than graphEndTime give a negative difference, so they are
                        // kept as well, with positive X values.
                        if( graphEndTime - varReading.m_dateTime <= dataAgeThreshold ) {	// if still on-graph
                            KeepThisReadingForCaller( varReading, ref XreadingsArr, ref YreadingsArr, ref numReturnedDataPoints, timeDataType, graphEndTime );
                        }
                        else {
                            // The first reading older than the window is still kept, so the
                            // plotted line can start before the left edge, and the scan stops
                            // there.
                            KeepThisReadingForCaller( varReading, ref XreadingsArr, ref YreadingsArr, ref numReturnedDataPoints, timeDataType, graphEndTime );
                            break;
                        }

                        // Checked after each kept point, so hitting the cap returns maxReadings-1
                        // points.
                        if( numReturnedDataPoints == (maxReadings-1) ) {
                            break;
                        }
					}

                    // The scan collected the points newest first; reversing the filled part puts
                    // them in order from oldest to newest.
                    ArraysHelper.ReverseArray( XreadingsArr, numReturnedDataPoints );
                    ArraysHelper.ReverseArray( YreadingsArr, numReturnedDataPoints );
                }
                else {
				    // This scan runs oldest first, so when the cap is hit it keeps the oldest
				    // points inside the window, not the newest.
				    for( int i = 0; i<m_varHistList.Count; i++ ) {

					    // Get varReading
					    VarReading varReading = m_varHistList[i];
					    // This branch measures age from graphEndTime, like the one above, and scans
					    // the whole list oldest first.
					    if( graphEndTime - varReading.m_dateTime <= dataAgeThreshold ) {	// if still on-graph
						    KeepThisReadingForCaller( varReading, ref XreadingsArr, ref YreadingsArr, ref numReturnedDataPoints, timeDataType, graphEndTime );
					    }

						if( numReturnedDataPoints == (maxReadings-1) ) {
							break;
						}
				    }
                }

                foo++;
            }
        }
        ///////////////////////////////////////////////////

        private void KeepThisReadingForCaller( VarReading varReading, ref double[] XreadingsArr, ref double[] YreadingsArr, ref int numReturnedDataPoints,
            int timeDataType, DateTime graphEndTime ) {


            // X is the reading time minus graphEndTime, so past readings are negative: a reading
            // 45 minutes before the end gives -0.75 in hours or -2700 in seconds. An unrecognised
            // timeDataType leaves the X slot unchanged but still counts the point.
            YreadingsArr[numReturnedDataPoints] = (double) varReading.m_varValue;
            TimeSpan timeWithCursorEndTime = varReading.m_dateTime - graphEndTime;
            if ( timeDataType == TIME_DATA_TYPE_hours ) {
                XreadingsArr[numReturnedDataPoints] = (double) ( timeWithCursorEndTime.TotalHours );
            }
            else if ( timeDataType == TIME_DATA_TYPE_seconds ) {
                XreadingsArr[numReturnedDataPoints] = (double) ( timeWithCursorEndTime.TotalSeconds );
            }
            else if( timeDataType == TIME_DATA_TYPE_milliseconds ) {
                XreadingsArr[numReturnedDataPoints] = (double) ( timeWithCursorEndTime.TotalMilliseconds );
            }
            numReturnedDataPoints++;
        }



        /// <summary>
        /// With a two-hour span and the clock at 12:00, readings stamped before 10:00 are dropped.
        /// </summary>
        public void DeleteOldStoredData( TimeSpan oldestGraphTimespan ) {
            lock( m_varHistList ) {
                List<VarReading> newHistList = new List<VarReading>();
                for( int i = 0; i<m_varHistList.Count; i++) {
                    VarReading varReading = m_varHistList[i];
                    // Keeps readings no older than now minus the timespan. Survivors are copied
                    // into a fresh list, which then refills the old one (the lock object stays).
                    if( varReading.m_dateTime >= DateTime.Now - oldestGraphTimespan ) {
                        VarReading newVarReading = new VarReading( varReading );
                        newHistList.Add( newVarReading );
                    }
                }
                m_varHistList.Clear();
                m_varHistList.AddRange( newHistList );
            }
        }

        public void DeleteAllData() {
            lock( m_varHistList ) {
                m_varHistList.Clear();
            }
        }
    }
}
