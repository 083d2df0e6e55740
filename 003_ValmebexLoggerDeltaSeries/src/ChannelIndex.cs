using System;
using System.Globalization;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The address of a channel: its number, type, sub channel and whether it is derived. Two
    /// indexes with the same four parts are equal.
    /// </summary>
    public class ChannelIndex : IEquatable<ChannelIndex>
    {
        public int ChannelNumber { get; private set; }
        public ChannelType ChannelType { get; private set; }
        public SubChannel SubChannel { get; private set; }
        public bool IsDerived { get; private set; }

        public ChannelIndex(int channelNumber, ChannelType channelType, SubChannel subChannel, bool isDerived)
        {
            ChannelNumber = channelNumber;
            ChannelType = channelType;
            SubChannel = subChannel;
            IsDerived = isDerived;
        }

        public ChannelIndex(int channelNumber, ChannelType channelType, SubChannel subChannel)
            : this(channelNumber, channelType, subChannel, false)
        {
        }

        /// <summary>
        /// The type as two hex digits, the sub channel as one digit, then the channel number and a
        /// trailing "D" when derived: digital channel 2, sub channel B, is "0212". The text is the
        /// channel's ID and part of file names on the logger, so it is kept short.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1}{2}{3}",
                (int)ChannelType, (int)SubChannel, ChannelNumber, IsDerived ? "D" : string.Empty);
        }

        /// <summary>
        /// Reads the text ToString writes; anything else throws FormatException.
        /// </summary>
        public static ChannelIndex FromString(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            var trimmed = text.Trim();
            var isDerived = trimmed.EndsWith("D", StringComparison.OrdinalIgnoreCase);
            if (isDerived)
                trimmed = trimmed.Substring(0, trimmed.Length - 1);
            int type;
            int number;
            if (trimmed.Length < 4
                || !int.TryParse(trimmed.Substring(0, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out type)
                || !char.IsDigit(trimmed[2])
                || !int.TryParse(trimmed.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out number))
                throw new FormatException("Not a channel index: " + text);
            return new ChannelIndex(number, (ChannelType)type, (SubChannel)(trimmed[2] - '0'), isDerived);
        }

        /// <summary>
        /// Reads the channel byte of a binary SMS message: bits 0-3 are the channel number, bit 4
        /// sub channel B, bit 5 a derived channel, and bit 7 an analogue (set) or digital (clear)
        /// channel.
        /// </summary>
        public static ChannelIndex FromByte(byte value)
        {
            return new ChannelIndex(value & 0x0F,
                (value & 0x80) != 0 ? ChannelType.Analogue : ChannelType.Digital,
                (value & 0x10) != 0 ? SubChannel.B : SubChannel.A,
                (value & 0x20) != 0);
        }

        public bool Equals(ChannelIndex other)
        {
            if (ReferenceEquals(other, null))
                return false;
            return ChannelNumber == other.ChannelNumber && ChannelType == other.ChannelType
                && SubChannel == other.SubChannel && IsDerived == other.IsDerived;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ChannelIndex);
        }

        public override int GetHashCode()
        {
            return (((ChannelNumber * 397) ^ (int)ChannelType) * 397 ^ (int)SubChannel) * 2 + (IsDerived ? 1 : 0);
        }
    }
}
