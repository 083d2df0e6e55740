/*
 * Stores an optional alarm-profile number as a Float21 wrapped around a float, where empty wire
 * text means no value. Parsing reads invariant-culture float text, and formatting writes the
 * wrapped float back the same way, so 2.5 round-trips as "2.5".
 */
using System;
using System.Globalization;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A number of an alarm profile, or no number at all (an empty text on the wire).
    /// </summary>
    public class FieldNullableFloat21 : Field<Float21?>
    {
        protected override string FormatValue(Float21? value)
        {
            return value.HasValue ? value.Value.ToString() : string.Empty;
        }

        protected override bool TryParseValue(string text, out Float21? value)
        {
            value = null;
            if (text == null)
                return false;
            // Whitespace-only text is accepted and sets the value to null, which clears any
            // earlier number.
            if (text.Trim().Length == 0)
                return true;
            float number;
            // The text is not trimmed here, but NumberStyles.Float allows leading and trailing
            // white space, so " 2.5 " still reads as 2.5.
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return false;
            value = Float21.FromFloat(number);
            return true;
        }
    }

    /// <summary>
    /// A value of an alarm profile.
    /// </summary>
    public struct Float21 : IEquatable<Float21>
    {
        private readonly float m_Value;

        private Float21(float value)
        {
            m_Value = value;
        }

        public static Float21 FromFloat(float value)
        {
            return new Float21(value);
        }

        public static explicit operator float(Float21 value)
        {
            return value.m_Value;
        }

        /// <summary>
        /// Uses float.Equals, so two NaN values count as equal and the Value setter treats them as
        /// no change.
        /// </summary>
        public bool Equals(Float21 other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is Float21 && Equals((Float21)obj);
        }

        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        public override string ToString()
        {
            return m_Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
