using System;

namespace QUADATIA.CommunicationLibrary.Time
{
    /// <summary>
    /// GPS时（周、周内秒）与UTC日历时间的换算，含闰秒。
    /// </summary>
    public static class TimeTrans
    {
        public struct GPStime
        {
            /// <summary>周内整秒</summary>
            public int s;
            /// <summary>秒的小数部分</summary>
            public double ds;
            /// <summary>GPS周</summary>
            public int wn;
        }

        public struct UTCtime
        {
            public double Y, M, D, H, Min, s;
        }

        private static readonly DateTime GpsEpoch = new DateTime(1980, 1, 6);

        /// <summary>
        /// 每次闰秒生效的UTC日期；GPS时与UTC之差为此日期之前已生效的个数。
        /// </summary>
        private static readonly DateTime[] LeapDates =
        {
            new DateTime(1981, 7, 1), new DateTime(1982, 7, 1), new DateTime(1983, 7, 1), new DateTime(1985, 7, 1),
            new DateTime(1988, 1, 1), new DateTime(1990, 1, 1), new DateTime(1991, 1, 1), new DateTime(1992, 7, 1),
            new DateTime(1993, 7, 1), new DateTime(1994, 7, 1), new DateTime(1996, 1, 1), new DateTime(1997, 7, 1),
            new DateTime(1999, 1, 1), new DateTime(2006, 1, 1), new DateTime(2009, 1, 1), new DateTime(2012, 7, 1),
            new DateTime(2015, 7, 1), new DateTime(2017, 1, 1)
        };

        public static UTCtime GPSToUTC(GPStime gps)
        {
            DateTime t = GpsEpoch.AddDays(gps.wn * 7.0).AddSeconds(gps.s);
            int leap = 0;
            foreach (DateTime d in LeapDates)
            {
                if (t.AddSeconds(-(leap + 1)) >= d)
                    leap++;
            }
            t = t.AddSeconds(-leap);
            UTCtime utc = new UTCtime();
            utc.Y = t.Year;
            utc.M = t.Month;
            utc.D = t.Day;
            utc.H = t.Hour;
            utc.Min = t.Minute;
            utc.s = t.Second + gps.ds;
            return utc;
        }

        /// <summary>
        /// GPS时转为日历时间（UTC）。
        /// </summary>
        public static UTCtime GPSTime2CMTime(GPStime gps)
        {
            return GPSToUTC(gps);
        }
    }
}
