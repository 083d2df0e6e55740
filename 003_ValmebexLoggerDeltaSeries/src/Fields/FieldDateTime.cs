using System;
using System.Globalization;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A date or a time of day, written in the form its display type names.
    /// </summary>
    public class FieldDateTime : Field<DateTime>
    {
        public enum DisplayType
        {
            /// <summary>Time of day as HH:mm, for example 07:05.</summary>
            TimeHourMinuteLeadingZero,
            /// <summary>Date as dd/MM/yyyy, for example 31/12/2024.</summary>
            DateEuropean
        }

        private static readonly string[] TimeFormats = { "HH:mm", "H:mm", "HH:mm:ss", "H:mm:ss" };
        private static readonly string[] DateFormats = { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy", "d/M/yy" };

        public DisplayType Display { get; private set; }

        public FieldDateTime(DisplayType display)
        {
            Display = display;
        }

        protected override string FormatValue(DateTime value)
        {
            return value.ToString(Display == DisplayType.DateEuropean ? DateFormats[0] : TimeFormats[0], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A time keeps the date of the current value, and a date keeps its time of day.
        /// </summary>
        protected override bool TryParseValue(string text, out DateTime value)
        {
            value = Value;
            DateTime parsed;
            if (text == null || !DateTime.TryParseExact(text.Trim(), Display == DisplayType.DateEuropean ? DateFormats : TimeFormats,
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                return false;
            value = Display == DisplayType.DateEuropean ? parsed.Date + Value.TimeOfDay : Value.Date + parsed.TimeOfDay;
            return true;
        }
    }
}
