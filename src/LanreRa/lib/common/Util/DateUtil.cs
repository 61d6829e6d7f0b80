using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;

namespace LanreRa.lib.common.Util
{
    /// <summary>
    /// Formats the current local time as text.
    /// </summary>
    public class DateUtil
    {
        /// <summary>
        /// 得到当前时间
        /// </summary>
        public static DateTime GetNowTime()
        {
            DateTime time=new DateTime();
            time = DateTime.Now;
            return time;
        }

        /// <summary>
        /// Returns MMddHHmmss, each part padded to two digits, for example 5 January 09:30:07 gives
        /// "0105093007". The clock is read again for each part, so a change at a boundary can mix
        /// two moments.
        /// </summary>
        public static string GetDateString() {
            string time = "";
            if (GetNowTime().Month < 10)
            {
              time+="0"+  GetNowTime().Month;
            }
            else { 
              time+=GetNowTime().Month;
            }
            if (GetNowTime().Day < 10)
            {
                time += "0" + GetNowTime().Day;
            }
            else
            {
                time += GetNowTime().Day;
            }

            if (GetNowTime().Hour < 10)
            {
                time += "0" + GetNowTime().Hour;
            }
            else
            {
                time += GetNowTime().Hour;
            }

            if (GetNowTime().Minute < 10)
            {
                time += "0" + GetNowTime().Minute;
            }
            else
            {
                time += GetNowTime().Minute;
            }

            if (GetNowTime().Second < 10)
            {
                time += "0" + GetNowTime().Second;
            }
            else
            {
                time += GetNowTime().Second;
            }

            return time;
        
        }
    }
}
