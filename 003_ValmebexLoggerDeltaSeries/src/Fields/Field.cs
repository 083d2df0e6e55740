using System;
using System.ComponentModel;
using System.Globalization;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// One value of a logger command: it reads and writes its wire text and tracks changes against
    /// the value last accepted.
    /// </summary>
    public abstract class Field : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads the value from its text. On failure the value is left as it was and false is
        /// returned.
        /// </summary>
        public abstract bool Parse(string text);

        /// <summary>
        /// The value as text; quoted puts a text value in double quotes, false gives the plain wire
        /// text.
        /// </summary>
        public abstract string ToString(bool quoted);

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// True while the value differs from the value last accepted.
        /// </summary>
        public abstract bool IsDirty { get; }

        /// <summary>
        /// Makes the current value the original value.
        /// </summary>
        public abstract void AcceptChanges();

        /// <summary>
        /// Puts the original value back.
        /// </summary>
        public abstract void RejectChanges();

        /// <summary>
        /// Raised with every typed ValueChanged, with the old and new values boxed.
        /// </summary>
        public event EventHandler<ValueChangedEventsArgs<object>> UntypedValueChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnUntypedValueChanged(object oldValue, object newValue)
        {
            var handler = UntypedValueChanged;
            if (handler != null)
                handler(this, new ValueChangedEventsArgs<object>(oldValue, newValue));
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A typed field. The default wire text is the string itself, "1"/"0" for flags, the integer
    /// code for enumerations and invariant-culture text for numbers.
    /// </summary>
    public class Field<T> : Field
    {
        public delegate void ValueChangedDelegate(object sender, ValueChangedEventsArgs<T> e);

        /// <summary>
        /// Raised when Value changes, before PropertyChanged("Value").
        /// </summary>
        public event ValueChangedDelegate ValueChanged;

        private T m_Value;
        private T m_OriginalValue;

        public Field()
            : this(default(T))
        {
        }

        public Field(T value)
        {
            m_Value = value;
            m_OriginalValue = value;
        }

        public T Value
        {
            get { return m_Value; }
            set
            {
                if (Equals(m_Value, value))
                    return;
                var oldValue = m_Value;
                m_Value = value;
                OnValueChanged(oldValue, value);
            }
        }

        /// <summary>
        /// The value at construction or at the last AcceptChanges.
        /// </summary>
        public T OriginalValue
        {
            get { return m_OriginalValue; }
        }

        public override bool IsDirty
        {
            get { return !Equals(m_Value, m_OriginalValue); }
        }

        public override void AcceptChanges()
        {
            m_OriginalValue = m_Value;
        }

        public override void RejectChanges()
        {
            Value = m_OriginalValue;
        }

        public override bool Parse(string text)
        {
            T value;
            if (!TryParseValue(text, out value))
                return false;
            Value = value;
            return true;
        }

        public override string ToString(bool quoted)
        {
            var text = FormatValue(m_Value);
            if (quoted && typeof(T) == typeof(string))
                return "\"" + text + "\"";
            return text;
        }

        /// <summary>
        /// Turns a value into its wire text; null gives an empty text.
        /// </summary>
        protected virtual string FormatValue(T value)
        {
            object boxed = value;
            if (boxed == null)
                return string.Empty;
            if (boxed is bool)
                return (bool)boxed ? "1" : "0";
            if (boxed is Enum)
                return Convert.ToInt64(boxed, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            var formattable = boxed as IFormattable;
            if (formattable != null)
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(boxed.GetType()).ConvertToInvariantString(boxed);
        }

        /// <summary>
        /// Reads a value from its wire text. An empty text reads as null for a nullable type and
        /// fails for any other type but string. A type that is neither a number, a flag nor an
        /// enumeration is read and written through its TypeConverter.
        /// </summary>
        protected virtual bool TryParseValue(string text, out T value)
        {
            value = default(T);
            if (text == null)
                return false;
            if (typeof(T) == typeof(string))
            {
                value = (T)(object)text;
                return true;
            }

            var type = Nullable.GetUnderlyingType(typeof(T));
            var trimmed = text.Trim();
            if (trimmed.Length == 0)
                return type != null;
            if (type == null)
                type = typeof(T);

            object result;
            if (!TryParseObject(trimmed, type, out result))
                return false;
            value = (T)result;
            return true;
        }

        private static bool TryParseObject(string text, Type type, out object result)
        {
            result = null;
            if (type == typeof(bool))
            {
                if (text == "1" || string.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase))
                    result = true;
                else if (text == "0" || string.Equals(text, bool.FalseString, StringComparison.OrdinalIgnoreCase))
                    result = false;
                return result != null;
            }
            if (type.IsEnum)
            {
                long code;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                {
                    result = Enum.ToObject(type, code);
                    return true;
                }
                try
                {
                    result = Enum.Parse(type, text, true);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            try
            {
                if (typeof(IConvertible).IsAssignableFrom(type))
                    result = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                else
                    result = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
                return result != null;
            }
            catch (NotSupportedException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (InvalidCastException)
            {
            }
            return false;
        }

        private void OnValueChanged(T oldValue, T newValue)
        {
            var handler = ValueChanged;
            if (handler != null)
                handler(this, new ValueChangedEventsArgs<T>(oldValue, newValue));
            OnUntypedValueChanged(oldValue, newValue);
            NotifyPropertyChanged("Value");
        }
    }
}
