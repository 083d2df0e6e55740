using System.Text;
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class TextFile : FileBase
    {
        FieldString m_Text = new FieldString();
        /// <summary>
        /// Reads index 1, not m_Text. This holds only if the base constructor adds exactly one
        /// field before m_Text.
        /// </summary>
        public FieldString Text { get { return (FieldString)this.Fields[1]; } }

        public TextFile(string filePath, string sendPrefix, string receivePrefix) :
            base(filePath, sendPrefix, receivePrefix)
        {
            this.Fields.Add(m_Text);
        }

        /// <summary>
        /// Clears the text.
        /// </summary>
        public void Clear()
        {
            m_Text.Value = string.Empty;
            NotifyPropertyChanged("Text");
        }

        /// <summary>
        /// Appends a string to the Text property.
        /// </summary>
        public void AppendString(string s)
        {
            // Appending to a null value gives just s, because string concatenation treats null as
            // empty.
            m_Text.Value += s;
            NotifyPropertyChanged("Text");
        }

        /// <summary>
        /// Appends a newline to the Text property.
        /// </summary>
        public void AppendLine()
        {
            // Always CR LF, regardless of platform.
            m_Text.Value += "\r\n";
            NotifyPropertyChanged("Text");
        }

        /// <summary>
        /// Appends a string and a newline character to the Text property.
        /// </summary>
        public void AppendLine(string s)
        {
            AppendString(s);
            AppendLine();
            // PropertyChanged for Text fires three times in total: once from each call above and
            // once here.
            NotifyPropertyChanged("Text");
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            return base.OnParse(strCommand, out error);
        }

        public override byte[] GetFileContents()
        {
            string text = this.Text.Value;

            // Null and empty text both give a zero-length array.
            if (string.IsNullOrEmpty(text))
            {
                return new byte[] { };
            }

            // Encoded with USBDevice.Encoding, so the byte count depends on that encoding.
            return USBDevice.Encoding.GetBytes(text);
        }
    }
}
