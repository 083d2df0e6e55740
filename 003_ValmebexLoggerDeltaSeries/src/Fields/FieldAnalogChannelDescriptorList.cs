using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// The descriptors of all analogue inputs of a logger, one per input in input order. On the
    /// wire each descriptor is two hex digits, with nothing between them: "0A0A" is two inputs.
    /// </summary>
    public class FieldAnalogChannelDescriptorList : Field<string>
    {
        public FieldAnalogChannelDescriptorList()
            : base(string.Empty)
        {
            Channels = new List<FieldAnalogChannelDescriptor>();
        }

        public List<FieldAnalogChannelDescriptor> Channels { get; private set; }

        /// <summary>
        /// Replaces Channels with new descriptors; a text that is not pairs of hex digits changes
        /// nothing.
        /// </summary>
        protected override bool TryParseValue(string text, out string value)
        {
            value = null;
            if (text == null)
                return false;
            text = text.Trim();
            if (text.Length % 2 != 0)
                return false;
            var channels = new List<FieldAnalogChannelDescriptor>();
            for (var i = 0; i < text.Length; i += 2)
            {
                byte code;
                if (!byte.TryParse(text.Substring(i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                    return false;
                channels.Add(new FieldAnalogChannelDescriptor((AnalogueChannelCapability)code));
            }
            Channels = channels;
            value = text.ToUpperInvariant();
            return true;
        }

        /// <summary>
        /// Written from Channels, so edits to the descriptors show here.
        /// </summary>
        public override string ToString(bool quoted)
        {
            var text = new StringBuilder();
            foreach (var channel in Channels)
                text.Append(((byte)channel.Value).ToString("X2", CultureInfo.InvariantCulture));
            return text.ToString();
        }
    }
}
