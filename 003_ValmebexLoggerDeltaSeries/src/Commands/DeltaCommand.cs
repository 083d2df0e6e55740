using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A text command to a logger and the reply it reads back. The fields are the values in wire
    /// order. A write is "#" + prefix + "," + fields ("#RMDIR,PC03,1"); a read request is "#" +
    /// prefix ("#LI"); the logger answers "d" + prefix + "=" + fields ("dLI=..."), which Parse
    /// reads. Field texts holding a comma, a quote or a line break are put in double quotes, with
    /// quotes inside doubled.
    /// </summary>
    public abstract class DeltaCommand : INotifyPropertyChanged
    {
        private readonly FieldCollection m_Fields = new FieldCollection();

        protected DeltaCommand(string commandPrefix, string sendPrefix, string receivePrefix)
        {
            CommandPrefix = commandPrefix;
            SendPrefix = sendPrefix ?? string.Empty;
            ReceivePrefix = receivePrefix ?? string.Empty;
        }

        #region Properties
        public FieldCollection Fields
        {
            get { return m_Fields; }
        }

        public string CommandPrefix { get; private set; }

        /// <summary>
        /// Put before the command prefix when the command is sent, "#" for a logger on USB.
        /// </summary>
        public string SendPrefix { get; private set; }

        /// <summary>
        /// Put before the command prefix by the logger in its reply, "d" for a logger on USB.
        /// </summary>
        public string ReceivePrefix { get; private set; }

        /// <summary>
        /// A read-only command only reports the logger's state and is never written to it.
        /// </summary>
        public bool IsReadOnly { get; protected set; }

        /// <summary>
        /// True while any field differs from its accepted value.
        /// </summary>
        public bool IsDirty
        {
            get { return m_Fields.Any(f => f.IsDirty); }
        }
        #endregion

        #region Text
        public virtual string ToString(CommandFormat format)
        {
            switch (format)
            {
                case CommandFormat.GetFormat:
                    return SendPrefix + CommandPrefix;
                case CommandFormat.Receive:
                    return ReceivePrefix + CommandPrefix + "=" + JoinFields(m_Fields);
                default:
                    if (m_Fields.Count == 0)
                        return SendPrefix + CommandPrefix;
                    return SendPrefix + CommandPrefix + "," + JoinFields(m_Fields);
            }
        }

        /// <summary>
        /// The reply form, which Parse reads back.
        /// </summary>
        public override string ToString()
        {
            return ToString(CommandFormat.Receive);
        }

        public bool Parse(string text)
        {
            CommandFormatErrorReport error;
            return Parse(text, out error);
        }

        /// <summary>
        /// Reads a reply into the fields and raises Parsed when it succeeds; error describes a
        /// failure and is null on success.
        /// </summary>
        public bool Parse(string text, out CommandFormatErrorReport error)
        {
            var parsed = OnParse(text, out error);
            if (parsed)
            {
                var handler = Parsed;
                if (handler != null)
                    handler(this, new CommandParsedEventArgs(text));
            }
            return parsed;
        }

        /// <summary>
        /// Reads "receive prefix + command prefix + '=' + fields". A wrong prefix or too few values
        /// changes nothing; a value a field refuses is skipped, the other fields are still read,
        /// and the error names the last refused value. Values beyond the fields are ignored.
        /// </summary>
        protected virtual bool OnParse(string text, out CommandFormatErrorReport error)
        {
            error = null;
            if (!HasReplyHead(text))
            {
                error = new WrongPrefixErrorReport(text, this);
                return false;
            }
            var body = text.Substring(ReceivePrefix.Length + CommandPrefix.Length + 1).TrimEnd('\r', '\n');
            var values = SplitFields(body);
            if (values.Count < m_Fields.Count)
            {
                error = new InvalidFormatErrorReport(text, this);
                return false;
            }
            var parsed = true;
            for (var i = 0; i < m_Fields.Count; i++)
            {
                if (!m_Fields[i].Parse(values[i]))
                {
                    parsed = false;
                    error = new InvalidParameterErrorReport(text, this, i);
                }
            }
            return parsed;
        }

        /// <summary>
        /// True when the text is this command's reply: it starts with the receive prefix, the
        /// command prefix and "=", in any case.
        /// </summary>
        public virtual bool VerifyResponse(string text)
        {
            return HasReplyHead(text);
        }

        /// <summary>
        /// True when prefix is this command's prefix, in any case.
        /// </summary>
        public bool VerifyPrefix(string prefix)
        {
            return string.Equals(prefix, CommandPrefix, StringComparison.OrdinalIgnoreCase);
        }

        private bool HasReplyHead(string text)
        {
            return text != null && text.StartsWith(ReceivePrefix + CommandPrefix + "=", StringComparison.OrdinalIgnoreCase);
        }

        internal static string JoinFields(IEnumerable<Field> fields)
        {
            var text = new StringBuilder();
            var first = true;
            foreach (var field in fields)
            {
                if (!first)
                    text.Append(',');
                first = false;
                var value = field.ToString(false);
                if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                    value = "\"" + value.Replace("\"", "\"\"") + "\"";
                text.Append(value);
            }
            return text.ToString();
        }

        internal static List<string> SplitFields(string body)
        {
            var values = new List<string>();
            var value = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < body.Length; i++)
            {
                var c = body[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < body.Length && body[i + 1] == '"')
                    {
                        value.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        value.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    values.Add(value.ToString());
                    value.Length = 0;
                }
                else
                    value.Append(c);
            }
            values.Add(value.ToString());
            return values;
        }
        #endregion

        #region Changes
        /// <summary>
        /// Makes the current field values the original ones.
        /// </summary>
        public void AcceptChanges()
        {
            foreach (var field in m_Fields)
                field.AcceptChanges();
        }

        /// <summary>
        /// Puts the original field values back.
        /// </summary>
        public void RejectChanges()
        {
            foreach (var field in m_Fields)
                field.RejectChanges();
        }

        /// <summary>
        /// Takes the field values of another command, field by field in order, as changes; Parsed
        /// is not raised.
        /// </summary>
        public virtual void CopyFrom(DeltaCommand other)
        {
            var count = Math.Min(m_Fields.Count, other.Fields.Count);
            for (var i = 0; i < count; i++)
                m_Fields[i].Parse(other.Fields[i].ToString(false));
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised after a reply has been read into the fields.
        /// </summary>
        public event EventHandler<CommandParsedEventArgs> Parsed;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
