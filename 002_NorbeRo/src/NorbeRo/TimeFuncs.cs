/*
 * Static helpers that turn DateTime and TimeSpan values into fixed text forms and back, compare
 * times at chosen resolutions, and do simple arithmetic on spans. The two private format strings
 * serve both directions: the GetLongDataAndTime writers fill them, and StringToDateTime passes the
 * same patterns to CSscanf.Scan, so changing a pattern changes both output and parsing.
 * m_appStartupDatetime is captured once, when the class's static fields are initialised, and
 * GetAppStartup_dateTimeString reads it.
 */
using System;
using System.Collections.Generic;

namespace NorbeRo
{
    public static class TimeFuncs {
        /// <summary>
        /// The order is day, month, year, hour, minute, second, then milliseconds, with no zero
        /// padding, so 14:07:09.042 gives a time part of 14_7_9 42.
        /// </summary>
        private static string m_longTimeStr_withMsecs = "{0}_{1}_{2} {3}_{4}_{5} {6}";
        private static string m_longTimeStr_noMsecs = "{0}_{1}_{2} {3}_{4}_{5}";
        ///////////////////////////////////////////////////////////////////////////////
        public static DateTime m_appStartupDatetime = System.DateTime.Now;
        /////////////////////////////////////////////

        public static string GetLongDataAndTimeStr_withMsecs( DateTime dateTime ) {
            return string.Format( m_longTimeStr_withMsecs, dateTime.Day, dateTime.Month, dateTime.Year,
                dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond );
        }
        public static string GetLongDataAndTimeStr_noMsecs( DateTime dateTime ) {
            return string.Format( m_longTimeStr_noMsecs, dateTime.Day, dateTime.Month, dateTime.Year,
                dateTime.Hour, dateTime.Minute, dateTime.Second );
        }
        public static string GetLongDataAndTimeNowStr_noMsecs() {
            return TimeFuncs.GetLongDataAndTimeStr_noMsecs( DateTime.Now );
        }
        public static string GetLongDataAndTimeNowStr_withMsecs() {
            return TimeFuncs.GetLongDataAndTimeStr_withMsecs( DateTime.Now );
        }

        /// <summary>
        /// Components are unpadded, and milliseconds follow two spaces: 9:05:03.042 gives "9:5:3
        /// 42".
        /// </summary>
        public static string GetTimeStrWithMSecs( DateTime dateTime ) {
            return dateTime.Hour + ":" + dateTime.Minute + ":" + dateTime.Second + "  " + dateTime.Millisecond;
        }

        /// <summary>
        /// Only the Hours component is used, so whole days are dropped: 1 day 2 hours 30 minutes
        /// gives "2:30:0  0".
        /// </summary>
        public static string GetTimespanStrWithMsecs( TimeSpan timeSpan ) {
            return timeSpan.Hours + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds + "  " + timeSpan.Milliseconds;
        }

        public static string GetTrueFalseStr( bool b ) {
            if( b == true ) {
                return "true";
            }
            return "false";
        }
        ///////////////////////////////////////////////////////////////////////

        // Returns true if this string represents a DateTime. The string must be in format 'DD_MM_YYYY HH_MM_SS[ mss]'
        public static bool StringToDateTime( string inString, out DateTime theDateTime ) {
            try {
                // The seven-number pattern is tried first, so text without the millisecond field
                // fails it and falls through to the six-number pattern. Any exception, such as the
                // DateTime constructor rejecting day 30 of month 2, reaches the catch and yields
                // false.
                List<int> numbersFound = new List<int>();
                if( CSscanf.Scan( inString, m_longTimeStr_withMsecs, ref numbersFound ) == 7 ) {
					// m_longTimeStr_withMsecs = "{0}_{1}_{2} {3}_{4}_{5} {6}"
					// day month year hours minutes seconds mSeconds
					// d = numbersFound[0]; m = numbersFound[1]; y = numbersFound[2]; h = numbersFound[3]; m = numbersFound[4];
					// s = numbersFound[5]; ms = numbersFound[6];

					// theDateTime requires y m d h m s ms
					theDateTime = new DateTime( numbersFound[2], numbersFound[1], numbersFound[0],
                        numbersFound[3], numbersFound[4], numbersFound[5], numbersFound[6] );
					return true;
                }
                else if( CSscanf.Scan( inString, m_longTimeStr_noMsecs, ref numbersFound ) == 6 ) {
					theDateTime = new DateTime( numbersFound[2], numbersFound[1], numbersFound[0],
                        numbersFound[3], numbersFound[4], numbersFound[5] );
					return true;
                }
                else {
					// Tick zero (DateTime.MinValue) is the out value for every failed parse.
					theDateTime = new DateTime( 0 );
					return false;
                }
            } catch {
				theDateTime = new DateTime( 0 );
				return false;
            }					
        }
        ///////////////////////////////////////////////////////////////////
    
        public static bool StringToTimespan( string nextLineStr, ref TimeSpan timeDiffWithServer ) {
		    List<int> valuesRead = new List<int>();
            // Expects day:month:year hour:minute:second ms after "now = ". The result is server
            // time minus local time: a server showing 12:00:05.000 while the local clock shows
            // 12:00:00.000 gives +5 seconds, and a server clock that is behind gives a negative
            // span. Out-of-range values make the DateTime constructor throw, and nothing in this
            // method catches it.
            if( CSscanf.Scan( nextLineStr, "now = {0}:{1}:{2} {3}:{4}:{5} {6}", ref valuesRead ) == 7 ) {
                DateTime serverDateTime = new DateTime(
                    valuesRead[2], valuesRead[1], valuesRead[0],    // year, month, day
                    valuesRead[3], valuesRead[4], valuesRead[5],    // hour, minute, second
                    valuesRead[6] );                                // mSeconds
                timeDiffWithServer =  serverDateTime - DateTime.Now;
                return true;
            }
            return false;
        }
        ///////////////////////////////////////////////////////////

        public static TimeSpan GetTimespanProportion( TimeSpan srcTimespan, double proportion ) {
            // Ticks are scaled as a double and truncated toward zero, so 10 seconds at 0.25 gives
            // 2.5 seconds.
            return TimeSpan.FromTicks( (long) ( srcTimespan.Ticks * proportion ) );
        }
        ////////////////////////////////////////////////////////

        public static TimeSpan GetRandomProportionOfTime( TimeSpan srcTimespan ) {
            // generate a random float in range 0.0 to 1.0
            double randomfloat = Globals.m_rand.Next( 10000 )/10000.0;
            // With Next(10000) giving 0 to 9999, the proportion steps by 0.0001 from 0 up to
            // 0.9999, so the result never reaches the whole span.
            return GetTimespanProportion( srcTimespan, randomfloat );
        }
        ////////////////////////////////////////////////

        // Returns dEnumerator/dDemonimator as a fraction.
        public static double DivideOneTimespanByAnother( TimeSpan enumeratorTimespan, TimeSpan demonimatorTimespan ) {
            // Works in ticks, so 30 minutes over 2 hours gives 0.25. A zero denominator gives
            // Infinity or NaN from double division, not an exception.
            double dEnumerator = (double) enumeratorTimespan.Ticks;
            double dDemonimator = (double) demonimatorTimespan.Ticks;

            return dEnumerator/dDemonimator;
        }


        public static bool AreTimesTheSame_to1secondResolution( DateTime dateTime1, DateTime dateTIme2 ) {
            // The fields are compared one by one, so Kind and everything below a second are
            // ignored. 10:00:00.100 and 10:00:00.900 match, while 10:00:00.900 and 10:00:01.000
            // differ although they are only 100 ms apart.
            if( ( dateTime1.Year == dateTIme2.Year )
            &&  ( dateTime1.Month == dateTIme2.Month )
            &&  ( dateTime1.Day == dateTIme2.Day )
            &&  ( dateTime1.Hour == dateTIme2.Hour )
            &&  ( dateTime1.Minute == dateTIme2.Minute )
            &&  ( dateTime1.Second == dateTIme2.Second) ) {
                return true;
            }
            return false;
        }

        public static bool AreTimesTheSame_to1milliSecondResolution( DateTime dateTime1, DateTime dateTime2 ) {
            // Ticks finer than a millisecond are ignored.
            if( ( dateTime1.Year == dateTime2.Year )
            &&  ( dateTime1.Month == dateTime2.Month )
            &&  ( dateTime1.Day == dateTime2.Day )
            &&  ( dateTime1.Hour == dateTime2.Hour )
            &&  ( dateTime1.Minute == dateTime2.Minute )
            &&  ( dateTime1.Second == dateTime2.Second )
            &&  ( dateTime1.Millisecond == dateTime2.Millisecond )  ) {
                return true;
            }
            return false;
        }


        public static bool AreDatesTheSame( DateTime dateTime1, DateTime dateTime2 ) {
            if( ( dateTime1.Year == dateTime2.Year )
            &&  ( dateTime1.Month == dateTime2.Month )
            &&  ( dateTime1.Day == dateTime2.Day )  ) {
                return true;
            }
            return false;
        }


        //Attempt to make a date, but only fill it if the Date year value is allowable...ie date = 31 Feb 2020 will not return true.
        public static bool GetDateTime_ifValuesAreAllowable( int year, int month, int date, int hour, int minute, int second, ref DateTime theDateTime ) {
            // Zero or negative day and month values are refused before construction. Other bad
            // values, such as day 30 of month 2 or hour 24, make the constructor throw
            // ArgumentOutOfRangeException, which is caught below. On false, theDateTime keeps what
            // the caller passed in.
            if( date <= 0 ) {
                return false;
            }
            if( month <= 0 ) {
                return false;
            }
            try {
			    theDateTime = new DateTime( year, month, date, hour, minute, second );
            } catch( ArgumentOutOfRangeException ) {
                return false;
            }
            return true;
        }
        ///////////////////////////////////////////////////////////////////////////////////////////////////


        public static void Seconds_inFloatingPoint_to_WholeSeconds_and_millSeconds( double dSeconds, out long lSeconds, out int iMilliSecs ) {
            // The cast truncates toward zero: 2.7456 gives 2 seconds and 745 milliseconds, and
            // -1.5 gives -1 and -500.
            lSeconds = (long) dSeconds;

            double fractionSecond = dSeconds - lSeconds;

            iMilliSecs = (int) ( fractionSecond * (double)1000 );
        }

		// If time = 15:45:22.345 then this returns time = 15:45:22.0000
		// If time = 15:45:22.749 then this returns time = 15:45:22.0000
		public static DateTime GetDateTime_roundedDownToNearestSecond( DateTime srcTime ) {
			// Ticks % TimeSpan.TicksPerSecond (10,000,000 ticks per second) is the part below one
			// second, so subtracting it clears the milliseconds and finer ticks. AddTicks keeps
			// the Kind.
			var roundedDown_dateTime = srcTime.AddTicks( -(srcTime.Ticks % TimeSpan.TicksPerSecond) );
			return roundedDown_dateTime;
		}
    
		////////////////////////////////////////////

        public static string GetAppStartup_dateTimeString() {
            // The year is unpadded and the other fields have two digits, with a double underscore
            // between date and time, so a start at 9:05:03 ends in "__09-05-03". The value comes
            // from the static field, not from the current time.
            DateTime dateTime = m_appStartupDatetime;
            string dateStr = string.Format( "{0}-{1:00}-{2:00}", dateTime.Year, dateTime.Month, dateTime.Day );
            string timeStr = string.Format( "{0:00}-{1:00}-{2:00}", dateTime.Hour, dateTime.Minute, dateTime.Second );
            return dateStr + "__" + timeStr;
        }
        /////////////////////////////////////////////////////////////
	}
    ///////////////////////////////////////////////////////////////////////
}
