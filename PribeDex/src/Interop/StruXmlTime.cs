using PribeDex.Interop;
using System;
using System.Xml.Serialization;

namespace PribeDex.Interop
{
    /// <summary>
    /// Provides a convenience method for supplying consistent timestamps
    /// throughout the API, eg. 2023-10-29T11:22:03 or 2009-07-15T08:21:39.
    /// </summary>
    public static class StruXmlTime
    {
        /// <summary>
        /// Gets the current time from <see cref="DateTime.UtcNow"/>, without
        /// regard for milliseconds.
        /// </summary>
        public static DateTime Now => CutMilliseconds(DateTime.UtcNow);

        /// <summary>
        /// Extension method for removing milliseconds from a timestamp.
        /// </summary>
        /// <param name="t">The timestamp to remove milliseconds from.</param>
        /// <returns>A version of <paramref name="t"/> without the milliseconds.</returns>
        public static DateTime CutMilliseconds(this DateTime t) => new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
    }
}
