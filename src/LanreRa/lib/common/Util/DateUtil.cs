/*
 * Supplies the current local time and a ten-digit timestamp built from it; SoftOpen puts the year
 * in front of that timestamp when it stores opentime.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;

namespace LanreRa.lib.common.Util
{
    public class DateUtil
    {
        /// <summary>
        /// 得到当前时间
        /// </summary>
        public static DateTime GetNowTime()
        {
            // The default value is replaced at once, so the method simply returns DateTime.Now in
            // local time.
            DateTime time=new DateTime();
            time = DateTime.Now;
            return time;
        }

        /// <summary>
        /// Returns MMddHHmmss, each part padded to two digits, for example 5 January 09:30:07 gives
        /// "0105093007".
        /// </summary>
        public static string GetDateString() {
            // The clock is read once, so every part comes from the same moment.
            DateTime now = GetNowTime();
            string time = "";
            if (now.Month < 10)
            {
              // Concatenating "0" with the number gives the padded text, for example month 5
              // becomes "05", while values of 10 or more are appended as they are. Every part is
              // below 100, so the result is always ten characters long.
              time+="0"+  now.Month;
            }
            else { 
              time+=now.Month;
            }
            if (now.Day < 10)
            {
                time += "0" + now.Day;
            }
            else
            {
                time += now.Day;
            }

            if (now.Hour < 10)
            {
                time += "0" + now.Hour;
            }
            else
            {
                time += now.Hour;
            }

            if (now.Minute < 10)
            {
                time += "0" + now.Minute;
            }
            else
            {
                time += now.Minute;
            }

            if (now.Second < 10)
            {
                time += "0" + now.Second;
            }
            else
            {
                time += now.Second;
            }

            return time;
        
        }
    }
}
