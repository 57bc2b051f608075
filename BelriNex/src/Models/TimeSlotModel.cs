using System;

namespace BelriNex.Models
{
    /// <summary>
    /// A span of time; either end may be missing.
    /// </summary>
    public class TimeSlotModel
    {
        #region Properties

        public DateTimeOffset? Start { get; set; }
        public DateTimeOffset? End { get; set; }
        public DateTimeOffset? StartLocal => Start?.ToLocalTime();
        public DateTimeOffset? EndLocal => End?.ToLocalTime();

        #endregion Properties

        /// <summary>
        /// Example: "Mo., 06.01.2020 10:00 - 14:00" in local time; the missing parts are left out.
        /// </summary>
        public string GetFormattedTitle()
        {
            var title = StartLocal?.ToString("ddd, dd.MM.yyyy HH:mm") ?? "";
            if (EndLocal != null)
            {
                title += " - " + EndLocal.Value.ToString(StartLocal?.Date == EndLocal.Value.Date ? "HH:mm" : "ddd, dd.MM.yyyy HH:mm");
            }

            return title.Trim();
        }
    }
}
