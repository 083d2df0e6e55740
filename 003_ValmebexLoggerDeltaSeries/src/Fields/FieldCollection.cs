using System;
using System.Collections.ObjectModel;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// The ordered fields of a command; the order is the order of the values on the wire.
    /// </summary>
    public class FieldCollection : Collection<Field>
    {
        /// <summary>
        /// Raised when the value of any field in the collection changes.
        /// </summary>
        public event EventHandler<FieldValueChangedEventArgs> FieldValueChanged;

        protected override void InsertItem(int index, Field item)
        {
            base.InsertItem(index, item);
            item.UntypedValueChanged += Field_UntypedValueChanged;
        }

        private void Field_UntypedValueChanged(object sender, ValueChangedEventsArgs<object> e)
        {
            var handler = FieldValueChanged;
            if (handler != null)
                handler(this, new FieldValueChangedEventArgs((Field)sender));
        }
    }

    public class FieldValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The field whose value changed.
        /// </summary>
        public Field Field { get; private set; }

        public FieldValueChangedEventArgs(Field field)
        {
            Field = field;
        }
    }
}
