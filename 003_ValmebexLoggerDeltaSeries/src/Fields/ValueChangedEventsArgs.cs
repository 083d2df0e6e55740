using System;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// The value of a field before and after a change.
    /// </summary>
    public class ValueChangedEventsArgs<T> : EventArgs
    {
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }

        public ValueChangedEventsArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
