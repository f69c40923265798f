/*
 * Measures the calendar distance between two DateTime values as whole years, months and days plus
 * a remainder under one day, and turns that into a fractional year count. CompareDates first
 * orders the two dates, then runs a small state machine that counts whole years, then whole months
 * after the year boundary, then whole days, and takes hours down to milliseconds from what is
 * left. YearsDiff builds on CompareDates by adding the elapsed share of the following year to the
 * whole years.
 */
using System;

namespace TelviTix
{
    public readonly struct DateTimeSpan
    {
        public static decimal YearsDiff(DateTime fromDate, DateTime toDate)
        {
            var diff = CompareDates(fromDate, toDate);
            var integerPart = diff.Years;
            // The fraction is the days elapsed since the last whole-year mark, divided by the
            // length of the year that follows it. For example, from 2020-01-01 to 2021-07-02 there
            // is one whole year, 182 days past 2021-01-01, and a 365-day year, giving about
            // 1.4986.
            var decimalPart = (decimal)(toDate - fromDate.AddYears(diff.Years)).TotalDays / (decimal)(fromDate.AddYears(diff.Years + 1) - fromDate.AddYears(diff.Years)).TotalDays;
            return integerPart + decimalPart;
        }

        readonly int years;
        readonly int months;
        readonly int days;
        readonly int hours;
        readonly int minutes;
        readonly int seconds;
        readonly int milliseconds;

        enum Phase { Years, Months, Days, Done }

        public DateTimeSpan(int years, int months, int days, int hours, int minutes, int seconds, int milliseconds)
        {
            this.years = years;
            this.months = months;
            this.days = days;
            this.hours = hours;
            this.minutes = minutes;
            this.seconds = seconds;
            this.milliseconds = milliseconds;
        }

        public int Years { get { return years; } }
        public int Months { get { return months; } }
        public int Days { get { return days; } }
        public int Hours { get { return hours; } }
        public int Minutes { get { return minutes; } }
        public int Seconds { get { return seconds; } }
        public int Milliseconds { get { return milliseconds; } }

        public static DateTimeSpan CompareDates(DateTime date1, DateTime date2)
        {
            // Swapping the dates makes the argument order irrelevant, so every counted part comes
            // out non-negative.
            if (date2 < date1)
            {
                var sub = date1;
                date1 = date2;
                date2 = sub;
            }

            DateTime current = date1;
            int years = 0;
            int months = 0;
            int days = 0;

            Phase phase = Phase.Years;
            DateTimeSpan span = default(DateTimeSpan);
            // The start day is kept so that a month-end clamp from AddYears or AddMonths can be
            // undone later.
            int originalDay = current.Day;

            while (phase != Phase.Done)
            {
                switch (phase)
                {
                    case Phase.Years:
                        // Each test adds years+1 to the unchanged start, so the count stops at the
                        // last whole year that does not pass date2.
                        if (current.AddYears(years + 1) > date2)
                        {
                            phase = Phase.Months;
                            current = current.AddYears(years);
                        }
                        else
                        {
                            years++;
                        }
                        break;
                    case Phase.Months:
                        if (current.AddMonths(months + 1) > date2)
                        {
                            phase = Phase.Days;
                            current = current.AddMonths(months);
                            // For example, start 2020-02-29 with one year gives 2021-02-28; one
                            // more month gives 2021-03-28, and since March has a day 29, current
                            // moves on to 2021-03-29.
                            if (current.Day < originalDay && originalDay <= DateTime.DaysInMonth(current.Year, current.Month))
                                current = current.AddDays(originalDay - current.Day);
                        }
                        else
                        {
                            months++;
                        }
                        break;
                    case Phase.Days:
                        if (current.AddDays(days + 1) > date2)
                        {
                            current = current.AddDays(days);
                            // Adding days+1 would pass date2, so this remainder is under one day
                            // and only its hour through millisecond parts are stored.
                            var timespan = date2 - current;
                            span = new DateTimeSpan(years, months, days, timespan.Hours, timespan.Minutes, timespan.Seconds, timespan.Milliseconds);
                            phase = Phase.Done;
                        }
                        else
                        {
                            days++;
                        }
                        break;
                }
            }

            return span;
        }
    }
}
