/*
 * Bundles a fixed count of FieldFlag objects into one field whose wire text has one character per
 * flag. The dirty state, accept and reject are handed to each flag, and a change to any flag is
 * passed on as this field's own change. That way a FieldCollection holding the multi-flag hears of
 * edits made through the indexer.
 */
using System.Text;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A fixed number of flags written as one run of "1" and "0", flag 0 first: "1000001" for
    /// seven flags with the first and the last set.
    /// </summary>
    public class FieldMultiFlag : Field
    {
        private readonly FieldFlag[] m_Flags;

        public FieldMultiFlag(int count)
        {
            m_Flags = new FieldFlag[count];
            for (var i = 0; i < count; i++)
            {
                m_Flags[i] = new FieldFlag();
                // Without this subscription, edits made through the indexer would never reach
                // listeners of this field.
                m_Flags[i].UntypedValueChanged += Flag_UntypedValueChanged;
            }
        }

        public FieldFlag this[int index]
        {
            get { return m_Flags[index]; }
        }

        public override bool IsDirty
        {
            get
            {
                foreach (var flag in m_Flags)
                {
                    if (flag.IsDirty)
                        return true;
                }
                return false;
            }
        }

        public override void AcceptChanges()
        {
            foreach (var flag in m_Flags)
                flag.AcceptChanges();
        }

        public override void RejectChanges()
        {
            foreach (var flag in m_Flags)
                flag.RejectChanges();
        }

        /// <summary>
        /// The text must hold one "1" or "0" per flag; otherwise nothing changes.
        /// </summary>
        public override bool Parse(string text)
        {
            if (text == null)
                return false;
            text = text.Trim();
            // The length and every character are checked before any flag is set, so a bad text
            // such as "10x" for three flags leaves all flags unchanged.
            if (text.Length != m_Flags.Length)
                return false;
            foreach (var c in text)
            {
                if (c != '0' && c != '1')
                    return false;
            }
            for (var i = 0; i < m_Flags.Length; i++)
                m_Flags[i].Value = text[i] == '1';
            return true;
        }

        public override string ToString(bool quoted)
        {
            var text = new StringBuilder(m_Flags.Length);
            foreach (var flag in m_Flags)
                text.Append(flag.Value == true ? '1' : '0');
            return text.ToString();
        }

        private void Flag_UntypedValueChanged(object sender, ValueChangedEventsArgs<object> e)
        {
            // Each changed flag raises this once, so a Parse that changes three flags raises it
            // three times, each with that flag's old and new values.
            OnUntypedValueChanged(e.OldValue, e.NewValue);
            NotifyPropertyChanged("Value");
        }
    }
}
