/*
 * Holds eight control-output description strings that are read from and written to a text file on
 * the logger card, one per line in a fixed order. ParseContent fills the fields from the file text
 * and accepts them, and GetFileContents joins the current values back with CRLF. SetDescriptions
 * replaces the short codes in a loaded data file's events with the accepted descriptions. The list
 * index order set by the constructor decides both the line order in the file and which property
 * each line lands in.
 */
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries.Fields;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class ControlOutputDescriptions : FileBase, IFileSystemCommand
    {
        /// <summary>
        /// Index order matters: 0 is Immediate through 7 Regular, matching the constructor and the
        /// file's line order.
        /// </summary>
        List<FieldString> m_Desc = new List<FieldString>();

        public FieldString Immediate { get { return m_Desc[0]; } }
        public FieldString Timed { get { return m_Desc[1]; } }
        public FieldString Quantity { get { return m_Desc[2]; } }
        public FieldString EnterHigh { get { return m_Desc[3]; } }
        public FieldString EnterLow { get { return m_Desc[4]; } }
        public FieldString ClearHigh { get { return m_Desc[5]; } }
        public FieldString ClearLow { get { return m_Desc[6]; } }
        public FieldString Regular { get { return m_Desc[7]; } }

        /// <summary>
        /// Hides the base path field with its plain string value.
        /// </summary>
        public string FilePath { get { return base.FilePath.Value; } }

        /// <summary>
        /// Each field starts from a resource string, and FileBase gets the card path and the '#'
        /// and 'd' prefixes.
        /// </summary>
        public ControlOutputDescriptions() : base("config\\control.txt", "#", "d") {
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescImmediate));
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescTimed));
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescQuantity));
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescEnterHigh));
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescEnterLow));
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescClearHigh));
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescClearLow));
            m_Desc.Add(new FieldString(Resources.String_ControlOutput_DescRegular));
        }
        
        public override bool ParseContent(string content)
        {
            // Splits on CRLF only, so a file with bare LF endings gives a single line and fails
            // the length check.
            var fields = Regex.Split(content, "\\r\\n");
            if (fields.Length >= 8) {
                // Lines beyond the eighth are ignored, and with fewer than eight lines no field is
                // touched.
                for (var i = 0; i < m_Desc.Count; i++) {
                    m_Desc[i].Value = fields[i];
                    m_Desc[i].AcceptChanges();
                }
            }
            // True once the eight descriptions are loaded.
            return fields.Length >= 8;
        }

        /// <summary>
        /// For values "A" to "H" the text is "A\r\nB\r\n...H", with no newline after the last line,
        /// encoded with the device encoding.
        /// </summary>
        public override byte[] GetFileContents()
        {
            //We remove 2 in order to drop the last line's CRLF 13,10 => new line feed
            //We make sure the Length is greater than 2 first
            var fileText = m_Desc.Aggregate(
                new StringBuilder(),
                (b, f) => b.Append(f.Value + "\r\n"),
                b => {
                    if (b.Length > 2)
                        b.Length -= 2;
                    return b.ToString();
                });
            return USBDevice.Encoding.GetBytes(fileText);
        }

        public void SetDescriptions(ControlOutputDataFile dataFile)
        {
            // A Description matching one of the one- or two-letter codes is replaced by that
            // field's accepted text. Any other value, including an already replaced description,
            // is left as it is.
            foreach (ControlOutputEvent control in dataFile.Data)
            {
                switch (control.Description)
                {
                    case "Q":
                        control.Description = Quantity.OriginalValue;
                        break;
                    case "T":
                        control.Description = Timed.OriginalValue;
                        break;
                    case "I":
                        control.Description = Immediate.OriginalValue;
                        break;
                    case "R":
                        control.Description = Regular.OriginalValue;
                        break;
                    case "EH":
                        control.Description = EnterHigh.OriginalValue;
                        break;
                    case "EL":
                        control.Description = EnterLow.OriginalValue;
                        break;
                    case "CH":
                        control.Description = ClearHigh.OriginalValue;
                        break;
                    case "CL":
                        control.Description = ClearLow.OriginalValue;
                        break;
                }
            }
        }
    }
}
