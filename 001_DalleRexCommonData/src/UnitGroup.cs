/*
 * Unit conversion within one group of related units, for example several units of one logged
 * quantity. Each UnitPair converts between its unit and the group's base unit, either by a fixed
 * multiplier or by a pair of delegates. ConvertUnits always goes through the base: source to base,
 * then base to target.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleRex.CommonData
{
    public class UnitGroup
    {
        private UnitGroup m_Parent;

        public DataUnitsEnum BaseUnit { get; private set; }
        public LoggingFunctionEnum DataType { get; private set; }
        public Dictionary<DataUnitsEnum, UnitPair> Units { get; private set; }

        internal UnitGroup(DataUnitsEnum baseUnit, LoggingFunctionEnum dataType, params UnitPair[] unitsPairs)
        {
            this.BaseUnit = baseUnit;
            this.DataType = dataType;
            this.Units = new Dictionary<DataUnitsEnum, UnitPair>();

            // The base unit is added first with a factor of 1, so a pair for the same unit in
            // unitsPairs is skipped, as is any later duplicate.
            this.Units.Add(this.BaseUnit, new UnitPair(baseUnit, 1.0m));

            foreach (UnitPair pair in unitsPairs)
                if(!this.Units.ContainsKey(pair.Unit))
                    this.Units.Add(pair.Unit, pair);
        }

        /// <summary>
        /// Does the given unit exist in this unit group
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Boolean IsConvertable(DataUnitsEnum unit)
        {
            // The base unit is always in Units, so the second test adds nothing.
            return this.Units.ContainsKey(unit) || this.BaseUnit == unit;
        }

        /// <summary>
        /// Convert a reading from One Unit into the REquired Unit of measurement
        /// </summary>
        /// <param name="mReading"></param>
        /// <param name="eCurrentUnits"></param>
        /// <param name="eNewUnits"></param>
        /// <returns></returns>
        public decimal ConvertUnits(decimal mReading, DataUnitsEnum eCurrentUnits, DataUnitsEnum eNewUnits)
        {
            if (IsConvertable(eCurrentUnits) && IsConvertable(eNewUnits))
            {
                // For example, with a unit whose multiplier is 1000, converting 2500 of it to the
                // base gives 2500 / 1000 = 2.5, and FromBase on the base pair multiplies by 1,
                // giving 2.5.
                UnitPair From = this.Units.ContainsKey(eCurrentUnits) ? this.Units[eCurrentUnits] : this.Units[this.BaseUnit];
                UnitPair To = this.Units.ContainsKey(eNewUnits) ? this.Units[eNewUnits] : this.Units[this.BaseUnit];

                if (this.Units.ContainsKey(eNewUnits))
                    To = this.Units[eNewUnits];

                return To.FromBase(From.ToBase(mReading));
            }
            else
                throw new Exception("Unit group does not contain source or destination units.");
        }

        public override string ToString()
        {
            return string.Format("{0} {1}",this.DataType.ToString(),this.BaseUnit.ToString());
        }
    }

    /// <summary>
    /// The multiplier is the number of this unit per one base unit: FromBase multiplies by it and
    /// ToBase divides by it. A zero multiplier makes ToBase throw DivideByZeroException.
    /// </summary>
    public class UnitPair
    {
        private UnitConversionDelegate m_FromBase = null;
        private UnitConversionDelegate m_ToBase = null;

        private decimal m_Multiplier;

        public DataUnitsEnum Unit { get; private set; }

        public UnitPair(DataUnitsEnum unit, decimal multiplier)
        {
            this.Unit = unit;
            this.m_Multiplier = multiplier;
        }

        /// <summary>
        /// The delegates handle conversions that a single factor can't express. When they are set,
        /// the multiplier stays zero and is not used.
        /// </summary>
        internal UnitPair(DataUnitsEnum unit, UnitConversionDelegate fromBase, UnitConversionDelegate toBase)
        {
            this.Unit = unit;
            this.m_ToBase = toBase;
            this.m_FromBase = fromBase;
        }

        public decimal FromBase(decimal value)
        {
            if (this.m_FromBase != null)
                return this.m_FromBase(value);
            else
                return value * this.m_Multiplier;
        }

        public decimal ToBase(decimal value)
        {
            if (this.m_ToBase != null)
                return this.m_ToBase(value);
            else
                return value / this.m_Multiplier;
        }
    }
}
