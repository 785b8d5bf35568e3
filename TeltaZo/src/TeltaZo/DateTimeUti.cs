using System;
using System.Collections.Generic;

namespace TeltaZo
{
    public static class DateTimeUti
    {
        /// <summary>
        /// Units shown by ToHumanString: Auto shows the two largest non-zero ones.
        /// </summary>
        public enum TimeLeftPrecision
        {
            Auto,
            Days,
            Hours,
            Minutes,
            Seconds,
        }

        public static bool IsNull(DateTime dt)
        {
            return Defs.IsNull(dt);
        }

        /// <summary>
        /// A time span in words, with the labels of Resources.LanguageClassCommon, e.g. "2 days 3 hours".
        /// </summary>
        public static string ToHumanString(TimeSpan span, TimeLeftPrecision precision)
        {
            var labels = BelleLio.PathTree.labels.General;
            var parts = new List<string>();
            // These are the span's components, not its totals: a span of 50 hours gives Days 2 and
            // Hours 2.
            var units = new[] { (span.Days, labels.Days), (span.Hours, labels.Hours), (span.Minutes, labels.Minutes), (span.Seconds, labels.Seconds) };
            for (int i = 0; i < units.Length; i++)
            {
                // (int)precision is the number of units to show: Days is 1, Hours 2, Minutes 3,
                // Seconds 4. With Hours, 1 day 5 minutes shows only the days.
                if (precision != TimeLeftPrecision.Auto && i >= (int)precision)
                    break;
                if (units[i].Item1 != 0)
                    parts.Add(units[i].Item1 + " " + units[i].Item2);
                // Auto stops after two non-zero units and skips zeros, so 2 days 0 hours 5 minutes
                // shows days and minutes.
                if (precision == TimeLeftPrecision.Auto && parts.Count == 2)
                    break;
            }
            if (parts.Count == 0)
                parts.Add("0 " + labels.Seconds);
            return string.Join(" ", parts);
        }
    }

    public static class TimeSpanUti
    {
        public static bool IsNull(TimeSpan ts)
        {
            return Defs.IsNull(ts);
        }
    }
}
