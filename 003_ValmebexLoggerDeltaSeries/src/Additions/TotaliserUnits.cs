using System;
using System.ComponentModel;
using System.Globalization;
using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    /// <summary>
    /// The volume units a totaliser can count in, by the index the logger uses for them.
    /// </summary>
    public class TotaliserUnits
    {
        private static readonly TotaliserUnit[] s_Units =
        {
            new TotaliserUnit(0, DataUnitsEnum.Litres),
            new TotaliserUnit(1, DataUnitsEnum.CubicMetres),
            new TotaliserUnit(2, DataUnitsEnum.UnitsUSGallons),
            new TotaliserUnit(3, DataUnitsEnum.CubicFeet),
            new TotaliserUnit(4, DataUnitsEnum.UnitsUSMegaGallons)
        };

        /// <summary>
        /// The unit with the given index; an index with no unit throws ArgumentOutOfRangeException.
        /// </summary>
        public static TotaliserUnit GetUnitFromIndex(int index)
        {
            if (index < 0 || index >= s_Units.Length)
                throw new ArgumentOutOfRangeException("index", index, "No totaliser unit has this index.");
            return s_Units[index];
        }

        /// <summary>
        /// One totaliser unit. On the wire (and in a Field) it is its index.
        /// </summary>
        [TypeConverter(typeof(TotaliserUnitConverter))]
        public class TotaliserUnit
        {
            internal TotaliserUnit(int index, DataUnitsEnum unit)
            {
                Index = index;
                Unit = new DataUnitsType(unit);
            }

            public int Index { get; private set; }

            public DataUnitsType Unit { get; private set; }

            public override string ToString()
            {
                return Index.ToString(CultureInfo.InvariantCulture);
            }
        }

        internal class TotaliserUnitConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                var text = value as string;
                if (text == null)
                    return base.ConvertFrom(context, culture, value);
                int index;
                if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index)
                    || index < 0 || index >= s_Units.Length)
                    throw new FormatException("Not a totaliser unit index: " + text);
                return s_Units[index];
            }
        }
    }
}
