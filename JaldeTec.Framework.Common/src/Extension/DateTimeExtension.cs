/*
 * Date helpers for inclusive range checks and for finding the Sunday-to-Saturday week around a
 * date.
 */
using System;

namespace JaldeTec.Framework.Common.Extension
{
    public static class DateTimeExtension
    {
        public static bool IsBetween(this DateTime source, DateTime min, DateTime max)
        {
            return source >= min && source <= max;
        }

        public static DateTime GetFirstDayOfWeek (this DateTime sourceDateTime)
        {
            // DayOfWeek counts Sunday as 0, so a Wednesday (3) moves back 3 days to Sunday. The
            // time of day is kept.
            var beforeFirstDayOfWeek = -((int)sourceDateTime.DayOfWeek);
            sourceDateTime = sourceDateTime.AddDays(beforeFirstDayOfWeek);
            return sourceDateTime;
        }
             
        public static DateTime GetLastDayOfWeek (this DateTime sourceDateTime)
        {
            // The same Wednesday moves 6 - 3 = 3 days forward to Saturday.
            var afterLastDayOfWeek = 6 - ((int)sourceDateTime.DayOfWeek);
            sourceDateTime = sourceDateTime.AddDays(afterLastDayOfWeek);
            return sourceDateTime;
        }

    }
}
