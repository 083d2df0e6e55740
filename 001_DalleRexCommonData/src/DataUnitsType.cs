/*
 * Describes measurement units for logged data. It converts readings between units, turns units
 * into abbreviated or localised text and back, and reads and writes the preferred units for each
 * logging function in the settings file. A static table of UnitGroup objects ties each logging
 * function to a base unit and the other units listed with it; the static constructor builds this
 * table once. ConvertUnits searches the table for the first group that holds both units, and the
 * unit-list and prime-log helpers take their unit order from the first group for a function.
 * GetDescription and Parse work as a pair, so the text SetDefaultUnits writes can be parsed back
 * by GetDefaultUnits. Each DataUnitsType instance wraps one DataUnitsEnum value, converts
 * implicitly to and from it, and compares, hashes and orders by that value.
 */
#region Using directives

using System;
using System.Collections;

using System.Resources;
using Valmebex.Utilities;
using System.Globalization;
using DalleRex.CommonLib.Xml;

using System.Collections.Generic;

#endregion

namespace DalleRex.CommonData
{
    /// <summary>
    /// Summary description for Units.
    /// </summary>
    public class DataUnitsType: IComparable
    {
        /// <summary>
        /// Cache the values of DataUnitsEnum
        /// </summary>
        private DataUnitsEnum m_eDataUnitsType = DataUnitsEnum.Unknown;

        /// <summary>
        /// Section name under which default units are stored in the settings file. Each key inside
        /// it is a logging function name, such as "Flow", and each value is unit text that Parse
        /// can read.
        /// </summary>
        private static string DEFAULTUNITS = "DefaultUnits";

        /// <summary>
        /// Shared conversion table, filled by the static constructor. Its order matters, because
        /// ConvertUnits and UnitsFromDataType both stop at the first group that matches.
        /// </summary>
        private static UnitGroup[] UnitGroups = null;

        /// <summary>
        /// Looks up full unit names in the DalleRex.CommonData.Language resources of this assembly.
        /// GetDescription passes it either null, which means the current UI culture, or the
        /// invariant culture.
        /// </summary>
        private static ResourceManager resourceManager = new ResourceManager("DalleRex.CommonData.Language", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Construct a new instance of Units that represents the specified DataUnitsEnum.
        /// </summary>
        /// <param name="eDataType">
        /// The DataUnitsEnum to represent.
        /// </param>
        public DataUnitsType(DataUnitsEnum eDataType)
        {
            // Any enum value is accepted here, including None and Unknown. Nothing checks that the
            // value belongs to a unit group, so conversions involving it fail only later, in
            // ConvertUnits.
            m_eDataUnitsType = eDataType;
        }

        /// <summary>
        /// Initializes a new instance of the Units class.
        /// </summary>
        public DataUnitsType() : this(DataUnitsEnum.Unknown)
        {
        }


        /// <summary>
        /// Runs once, before the first use of the class. The static field initializers, including
        /// the null for UnitGroups and the resource manager, run before this body, so the table
        /// built here is not overwritten.
        /// </summary>
        static DataUnitsType()
        {
            // Must finish before any other static member reads UnitGroups, because every lookup
            // below iterates the array without a null check.
            BuildUnitGroups();
        }

        /// <summary>
        /// Builds the table of groups. In each group the first argument is the base unit and the
        /// second is the logging function. Each UnitPair gives another unit with its factor, which
        /// is the number of that unit in one base unit. The order in which groups are added is the
        /// order in which they are searched later.
        /// </summary>
        private static void BuildUnitGroups()
        {
            List<UnitGroup> units = new List<UnitGroup>();

            // Flow, based on l/s. For example, 1 l/s is 60 l/min, 3600 l/h, 0.001 m³/s and 3.6
            // m³/h. It is also 86400 litres a day, which gives the 0.0864 ML/day factor.
            units.Add(new UnitGroup(DataUnitsEnum.LitresPerSecond, LoggingFunctionEnum.Flow,
                new UnitPair(DataUnitsEnum.LitresPerMinute, 60),
                new UnitPair(DataUnitsEnum.LitresPerHour, 3600),
                new UnitPair(DataUnitsEnum.CubicMetresPerSecond, 0.001M),
                new UnitPair(DataUnitsEnum.CubicMetresPerHour, 3.6M),
                new UnitPair(DataUnitsEnum.UnitsMegaLitresPerDay, 0.0864M),
                new UnitPair(DataUnitsEnum.UnitsUSGallonsPerSecond, 0.264172052M),
                new UnitPair(DataUnitsEnum.UnitsUSGallonsPerMinute, 15.85032312M),
                new UnitPair(DataUnitsEnum.UnitsUSGallonsPerHour, 951.0193872M),
                new UnitPair(DataUnitsEnum.UnitsUSGallonsPerDay, 22824.4652928M),
                new UnitPair(DataUnitsEnum.UnitsUSMegaGallonsPerDay, 0.0228244652928M),
                new UnitPair(DataUnitsEnum.CubicFeetPerSecond, 0.0353146667M),
                new UnitPair(DataUnitsEnum.CubicFeetPerMinute, 2.11888M),
                new UnitPair(DataUnitsEnum.CubicFeetPerHour, 127.1328M), 
                new UnitPair(DataUnitsEnum.CubicFeetPerDay, 3051.1872M)));


            // These factors are per metre. For example, 1 m = 1000 mm, and 1 m of water head ≈
            // 98.0584 mBar = 9.80584 kPa. Because of this, lengths and pressures convert into each
            // other within one group.
            List<UnitPair> millimetreGroupUnits = new List<UnitPair>(new UnitPair[]{
                    new UnitPair(DataUnitsEnum.MilliMetres, 1000), 
                    new UnitPair(DataUnitsEnum.Feet, 3.2808399M),
                    new UnitPair(DataUnitsEnum.Inches, 39.3700787M),
                    new UnitPair(DataUnitsEnum.Centimetres, 100), 
                    new UnitPair(DataUnitsEnum.MilliBar, 98.0584M), 
                    new UnitPair(DataUnitsEnum.UnitsPoundsPerSquareInch, 1.4223M),
                    new UnitPair(DataUnitsEnum.Bar, 0.0980584M), 
                    new UnitPair(DataUnitsEnum.Kilopascals, 9.80584M),
                    new UnitPair(DataUnitsEnum.Megapascals, 0.00980584M),
            });

            // Height and Depth each get their own array from ToArray, built from the same pairs,
            // so they convert the same way. Because Height is added first, a conversion between
            // two of these length or pressure units resolves in the Height group.
            units.Add(new UnitGroup(DataUnitsEnum.Metres, LoggingFunctionEnum.Height, millimetreGroupUnits.ToArray()));
            units.Add(new UnitGroup(DataUnitsEnum.Metres, LoggingFunctionEnum.Depth, millimetreGroupUnits.ToArray()));

            // The pressure list starts as a copy of the shared pairs, so adding to it leaves the
            // Height and Depth arrays unchanged.
            List<UnitPair> pressureUnits = new List<UnitPair>(millimetreGroupUnits);
            // KilogramsPerCentimetreSquared is only in the Pressure group. A conversion such as
            // Metres to kg/cm² therefore passes over Height and Depth and resolves here.
            pressureUnits.Add(new UnitPair(DataUnitsEnum.KilogramsPerCentimetreSquared, 0.099974399331M));

            units.Add(new UnitGroup(DataUnitsEnum.Metres, LoggingFunctionEnum.Pressure, pressureUnits.ToArray()));


            // Volume, based on m³. 1 m³ is 1000 litres, 35.3146667 ft³ and 264.172052 US gallons,
            // and that gallon figure divided by a million gives the megagallon factor
            // 0.000264172052.
            units.Add(new UnitGroup(DataUnitsEnum.CubicMetres, LoggingFunctionEnum.Volume, new UnitPair(DataUnitsEnum.Litres, 1000), 
                new UnitPair(DataUnitsEnum.CubicFeet, 35.3146667M),
                new UnitPair(DataUnitsEnum.UnitsUSGallons, 264.172052M),
                new UnitPair(DataUnitsEnum.UnitsUSMegaGallons, 0.000264172052M)));

            // Rainfall, based on mm/h. 1 mm/h is 24 mm/day. This group also holds mm/s and in/s,
            // which the Velocity group below holds too. Since Rainfall comes first, a conversion
            // such as mm/h to mm/s resolves here.
            units.Add(new UnitGroup(DataUnitsEnum.MilliMetresPerHour, LoggingFunctionEnum.Rainfall, new UnitPair(DataUnitsEnum.MilliMetresPerSecond, 0.000277777778M),
                new UnitPair(DataUnitsEnum.MilliMetresPerDay, 24),
                new UnitPair(DataUnitsEnum.InchesPerSecond, 0.000010936133M))); 

            // Velocity, based on m/s. 1 m/s is 1000 mm/s, 3,600,000 mm/h (1000 × 3600) and
            // 86,400,000 mm/day. MetresPerSecond and FeetPerSecond appear only in this group.
            units.Add(new UnitGroup(DataUnitsEnum.MetresPerSecond, LoggingFunctionEnum.Velocity, new UnitPair(DataUnitsEnum.MilliMetresPerSecond, 1000),
                new UnitPair(DataUnitsEnum.MilliMetresPerHour, 3600000),
                new UnitPair(DataUnitsEnum.MilliMetresPerDay, 86400000),
                new UnitPair(DataUnitsEnum.InchesPerSecond, 39.3700787M),
                new UnitPair(DataUnitsEnum.FeetPerSecond, 3.2808399M)));

            // This group and the ones for Colour, Turbidity, Chlorine, DissolvedOxygen, REDOX and
            // the two UV functions list no UnitPair, so the table gives these functions no unit
            // besides their base.
            units.Add(new UnitGroup(DataUnitsEnum.Unitless, LoggingFunctionEnum.pH));

            units.Add(new UnitGroup(DataUnitsEnum.Hazen, LoggingFunctionEnum.Colour));

            units.Add(new UnitGroup(DataUnitsEnum.NTU, LoggingFunctionEnum.Turbidity));

            units.Add(new UnitGroup(DataUnitsEnum.MilliGramsPerLitre, LoggingFunctionEnum.Chlorine));

            // Chlorine and DissolvedOxygen share mg/l. A conversion from mg/l to mg/l returns
            // early in ConvertUnits and never reaches this table.
            units.Add(new UnitGroup(DataUnitsEnum.MilliGramsPerLitre, LoggingFunctionEnum.DissolvedOxygen));

            units.Add(new UnitGroup(DataUnitsEnum.Volts, LoggingFunctionEnum.REDOX));

            // Conductivity, based on µS. 1 µS is 0.001 mS.
            units.Add(new UnitGroup(DataUnitsEnum.MicroSiemens, LoggingFunctionEnum.Conductivity, new UnitPair(DataUnitsEnum.MilliSiemens, 0.001M)));

            // Temperature conversions are offsets, so they use pairs of delegates rather than a
            // factor. The first delegate goes from the base unit °C and the second goes back. For
            // example, 100 °C → 100×9/5+32 = 212 °F, and 0 °C → 273.15 K.
            units.Add(new UnitGroup(DataUnitsEnum.DegreesCentigrade, LoggingFunctionEnum.Temperature, 
                new UnitPair(DataUnitsEnum.DegreesFarenheit, delegate(decimal p) { return (p * 9 / 5) + 32; }, delegate(decimal p) { return (p - 32) * 5 / 9; }),
                new UnitPair(DataUnitsEnum.DegreesKelvin, delegate(decimal p) { return (p + 273.15M); }, delegate(decimal p) { return (p - 273.15M); })));

            // Energy, based on kWh. 1 kWh is 1000 Wh, 0.001 MWh and 3,600,000 J (1000 W × 3600 s).
            units.Add(new UnitGroup(DataUnitsEnum.KilowattHour, LoggingFunctionEnum.Energy,
                new UnitPair(DataUnitsEnum.WattHour, 1000),
                new UnitPair(DataUnitsEnum.Joules, 3600000),
                new UnitPair(DataUnitsEnum.MegawattHour, 0.001M)));

            // Power, based on kW. 1 kW is 1000 W, which is also 1000 J/s, and 0.001 MW.
            units.Add(new UnitGroup(DataUnitsEnum.Kilowatt, LoggingFunctionEnum.Power,
                new UnitPair(DataUnitsEnum.Watt, 1000),
                new UnitPair(DataUnitsEnum.JoulesPerSecond, 1000),
                new UnitPair(DataUnitsEnum.Megawatt, 0.001M)
                ));

            units.Add(new UnitGroup(DataUnitsEnum.MilliJoulesPerCentimetreSquared, LoggingFunctionEnum.UVEnergy));
            
            units.Add(new UnitGroup(DataUnitsEnum.MilliWattsPerCentimetreSquared, LoggingFunctionEnum.UVIntensity));

            // The shared array is assigned only after every group has been added.
            UnitGroups = units.ToArray();

        }


        /// <summary>
        /// Get a readonly view of all the unit groups for all the data types
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<UnitGroup> GetUnitGroups()
        {
            // Array.Clone makes a new array that holds the same UnitGroup objects. A caller cannot
            // replace entries in the shared table, but the groups themselves are still shared.
            return (IEnumerable<UnitGroup>)UnitGroups.Clone();
        }


        /// <summary>
        /// Get this index
        /// </summary>
        public int Index
        {
            // The numeric value of the enum. CompareTo orders instances by the same number.
            get { return (int)m_eDataUnitsType; }
        }

        /// <summary>
        /// Get/Set the DataUnitsEnum associated with this instance.
        /// </summary>
        public DataUnitsEnum DataUnitsEnum
        {
            get { return this.m_eDataUnitsType; }
            // Equals and GetHashCode follow this value. Changing it while the instance sits in a
            // hashed collection leaves the instance filed under its old hash.
            set { this.m_eDataUnitsType = value; }
        }


        /// <summary>
        /// Get a description of the data type
        /// </summary>
        public string Description
        {
            get
            {
                // The full name, localised for the current UI culture, taken through
                // GetDescription.
                return this.ToString(false);
            }
        }

        /// <summary>
        /// Get a shortened description of the data type
        /// </summary>
        public string ShortDescription
        {
            get
            {
                // ToString() gives the abbreviation, for example "l/s" rather than the localised
                // full name.
                return this.ToString();
            }
        }



        #region Default Unit Functions

        /// <summary>
        /// Built-in fallbacks that GetDefaultUnits passes to the settings lookup. Height falls back
        /// to millimetres, while pressure falls back to metres, which is the base unit of both
        /// groups.
        /// </summary>
        private static DataUnitsEnum GetDefaultFlowUnits()
        {
            return DataUnitsEnum.LitresPerSecond;
        }

        private static DataUnitsEnum GetDefaultPressureUnits()
        {
            return DataUnitsEnum.Metres;
        }

        private static DataUnitsEnum GetDefaultHeightUnits()
        {
            return DataUnitsEnum.MilliMetres;
        }

        private static DataUnitsEnum GetDefaultVelocityUnits()
        {
            return DataUnitsEnum.MetresPerSecond;
        }
        
        private static DataUnitsEnum GetDefaultVolumeUnits()
        {
            return DataUnitsEnum.CubicMetres;
        }

        /// <summary>
        /// Get the default units (from Settings.ini) for a logging function
        /// </summary>
        /// <param name="a_enLoggingFunc"></param>
        /// <param name="a_enDataUnits"></param>
        /// <returns></returns>
        public static DataUnitsEnum GetDefaultUnits(LoggingFunctionEnum a_enLoggingFunc,
            DataUnitsEnum a_enDataUnits)
        {
            ConfigFile objSettingsFile = new ConfigFile();

            DataUnitsEnum eRetVal = DataUnitsEnum.Unknown;
            // Each case reads the DefaultUnits section with the function name as key. It passes
            // the built-in default's enum name, such as "LitresPerSecond", as the third argument,
            // then parses the text. Parse accepts both that enum name and the abbreviation
            // SetDefaultUnits writes, such as "l/s". Text that Parse cannot match makes it throw
            // LoggedDataException, which this method does not catch.
            switch (a_enLoggingFunc)
            {
                case LoggingFunctionEnum.Flow:
                    eRetVal = DataUnitsType.Parse(objSettingsFile.GetString(DEFAULTUNITS, 
                        LoggingFunctionEnum.Flow.ToString(), GetDefaultFlowUnits().ToString()));
                    break;
                case LoggingFunctionEnum.Pressure:
                    eRetVal = DataUnitsType.Parse(objSettingsFile.GetString(DEFAULTUNITS, 
                        LoggingFunctionEnum.Pressure.ToString(), GetDefaultPressureUnits().ToString()));
                    break;
                case LoggingFunctionEnum.Height:
                    eRetVal = DataUnitsType.Parse(objSettingsFile.GetString(DEFAULTUNITS, 
                        LoggingFunctionEnum.Height.ToString(), GetDefaultHeightUnits().ToString()));
                    break;
                case LoggingFunctionEnum.Velocity:
                    eRetVal = DataUnitsType.Parse(objSettingsFile.GetString(DEFAULTUNITS, 
                        LoggingFunctionEnum.Velocity.ToString(), GetDefaultVelocityUnits().ToString()));
                    break;
                case LoggingFunctionEnum.Volume:
                    eRetVal = DataUnitsType.Parse(objSettingsFile.GetString(DEFAULTUNITS, LoggingFunctionEnum.Volume.ToString(), 
                        GetDefaultVolumeUnits().ToString()));
                    break;
                default:
                    // Functions with no stored preference, such as Temperature or pH, give back
                    // the caller's units unchanged.
                    eRetVal = a_enDataUnits;
                    break;
            }
            return eRetVal;
        }

        /// <summary>
        /// Get the default units (from Settings.ini) for a logging function
        /// </summary>
        /// <param name="a_objLoggingFunction"></param>
        /// <returns></returns>
        public static DataUnitsEnum GetDefaultUnits(LoggingFunction a_objLoggingFunction)
        {
            // Cumulative functions take the Volume default instead of their own. A cumulative flow
            // therefore gets CubicMetres unless the settings name another unit.
            LoggingFunctionEnum eFunction = a_objLoggingFunction.Type.LoggingFunctionEnum;
            if (a_objLoggingFunction.IsCumulative())
                eFunction = LoggingFunctionEnum.Volume;

            // The function's own units are passed along, so functions without a setting keep them.
            return DataUnitsType.GetDefaultUnits(eFunction, a_objLoggingFunction.DataUnits);
        }

        /// <summary>
        /// Save the default units for a logging function
        /// </summary>
        /// <param name="a_enLoggingFunc"></param>
        /// <param name="a_objDataUnits"></param>
        public static void SetDefaultUnits(LoggingFunctionEnum a_enLoggingFunc, DataUnitsEnum a_objDataUnits)
        {
            ConfigFile objSettingsFile = new ConfigFile();
            // Stores the abbreviation, for example "m³/h" for CubicMetresPerHour. On the next
            // read, Parse matches this text against each unit's abbreviation.
            objSettingsFile.SetString(DEFAULTUNITS, a_enLoggingFunc.ToString(), DataUnitsType.GetDescription(a_objDataUnits, true));
        }
        
        #endregion

        /// <summary>
        /// Convert a value from one data type to another.
        /// </summary>
        /// <param name="dReading">
        /// The value to convert.
        /// </param>
        /// <param name="eCurrentUnits">
        /// Enumerated value representing the current units.
        /// </param>
        /// <param name="eNewUnits">
        /// Enumerated value representing the units to convert to.
        /// </param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public static double ConvertUnits(double dReading, DataUnitsEnum eCurrentUnits, DataUnitsEnum eNewUnits)
        {
            try
            {
                // The decimal cast itself throws OverflowException for NaN, infinity or values
                // beyond the decimal range. The catch below handles that case as well as a unit
                // pair that cannot be converted.
                return (double)ConvertUnits((decimal)dReading, eCurrentUnits, eNewUnits);
            }
            catch
            {
                // A failure gives back the reading unchanged, as TryConvertUnits does.
                return dReading;
            }
        }

        /// <summary>
        /// Converts through the first unit group that holds both units, and throws
        /// LoggedDataException when no group does. The message names both units by their
        /// abbreviations.
        /// </summary>
        public static decimal ConvertUnits(decimal mReading, DataUnitsEnum eCurrentUnits, DataUnitsEnum eNewUnits)
        {
            // This exact reading is treated as a missing value. It becomes
            // LoggingFunction.NO_VALUE whatever the units, before any unit check, so it is never
            // passed to a group's conversion.
            if (mReading == -999999.99M)
                return Convert.ToDecimal(LoggingFunction.NO_VALUE);

            UnitGroup convertFromGroup = null;

            // This check comes before the table search, so equal units never throw, even when
            // neither unit is in any group, as with OnOff to OnOff.
            if (eCurrentUnits.Equals(eNewUnits))
                return mReading;

            // Groups are tried in table order, and the first one holding both units is used. For
            // example, Metres to MilliBar matches Height first, while Metres to kg/cm² passes over
            // Height and Depth and matches Pressure.
            foreach (UnitGroup group in UnitGroups)
            {
                if (group.IsConvertable(eCurrentUnits) && group.IsConvertable(eNewUnits))
                {
                    convertFromGroup = group;
                    break;
                }
            }

            decimal res;
            if (convertFromGroup != null)
            {
                // The chosen group does the arithmetic, using either its factor or, for
                // temperature, its delegate pair.
                res = convertFromGroup.ConvertUnits(mReading, eCurrentUnits, eNewUnits);
            }
            else
                throw new LoggedDataException("Unable to convert data units from " + new DataUnitsType(eCurrentUnits).ToString() + " to " + new DataUnitsType(eNewUnits).ToString());

            return res;
        }

        /// <summary>
        /// Wraps the decimal ConvertUnits. On any exception it returns false and hands back the
        /// reading unchanged, so a caller can keep using the original value.
        /// </summary>
        public static bool TryConvertUnits(decimal mReading, DataUnitsEnum eCurrentUnits, DataUnitsEnum eNewUnits, out decimal mResult)
        {
            try
            {
                mResult = ConvertUnits(mReading, eCurrentUnits, eNewUnits);
                return true;
            }
            catch
            {
                mResult = mReading;
                return false;
            }
        }

        /// <summary>
        /// Double form of TryConvertUnits. A successful decimal result is cast back to double,
        /// which keeps only the digits a double can hold.
        /// </summary>
        public static bool TryConvertUnits(double dReading, DataUnitsEnum eCurrentUnits, DataUnitsEnum eNewUnits, out double mResult)
        {
            decimal mRes = default(decimal);
            // A reading that has no decimal form (NaN, infinite or out of range) is not cast, and
            // like any failure it comes back unchanged with false.
            if (Math.Abs(dReading) < (double)decimal.MaxValue && TryConvertUnits((decimal)dReading, eCurrentUnits, eNewUnits, out mRes))
            {
                mResult = (double)mRes;
                return true;
            }
            else
            {
                mResult = dReading;
                return false;
            }
        }



        /// <summary>
        /// Get an array of DataUnitsTypes that d this data type can
        /// be converted into. The current DataUnitsEnum will also be
        /// included in the returned array.
        /// </summary>
        /// <returns>
        /// An array of DataUnitsTypes that this type can be converted into. 
        /// </returns>
        public DataUnitsType[] GetConvertableUnits()
        {
            return this.GetConvertableUnits(LoggingFunctionEnum.Unknown);
        }


        /// <summary>
        /// Get the units a logging function can be converted in to
        /// </summary>
        /// <param name="eLoggingFunction">The function</param>
        /// <returns>Arrry of available unit types</returns>
        public DataUnitsType[] GetConvertableUnits(LoggingFunctionEnum eLoggingFunction)
        {
            // Passes this instance's units along. The list itself is chosen by the function,
            // through UnitsFromDataType.
            return GetConvertableUnits(eLoggingFunction, this.m_eDataUnitsType);
        }

        /// <summary>
        /// Get the units a logging function can be converted in to
        /// </summary>
        /// <param name="eLoggingFunction">The function</param>
        /// <param name="eDataUnitsType">The current data type</param>
        /// <returns>Arrry of available unit types</returns>
        public static DataUnitsType[] GetConvertableUnits(LoggingFunctionEnum eLoggingFunction,
           DataUnitsEnum eDataUnitsType)
        {
            return UnitsFromDataType(eLoggingFunction);
        }

        /// <summary>
        /// Returns one new DataUnitsType for each key of the first group whose function matches, in
        /// the order the group's Units keys come out. FindPrimeLogDataUnit and
        /// GetPrimeLogdataUnitIndex rely on that order. A function with no group gives an empty
        /// array, never null.
        /// </summary>
        public static DataUnitsType[] UnitsFromDataType(LoggingFunctionEnum eLoggingFunction)
        {
            List<DataUnitsType> units = new List<DataUnitsType>();
            foreach (UnitGroup group in UnitGroups)
            {
                if (group.DataType == eLoggingFunction)
                {
                    foreach (DataUnitsEnum unit in group.Units.Keys)
                    {
                        units.Add(new DataUnitsType(unit));
                    }
                    // Stops after the first matching group. In the table built above, each logging
                    // function appears in exactly one group.
                    break;
                }
            }
            return units.ToArray();
        }


        /// <summary>
        /// Static function returns a description of the specified
        /// DataUnitsEnum.
        /// </summary>
        /// <param name="eDataUnits">
        /// To get a description of.
        /// </param>
        /// <returns>
        /// Description.
        /// </returns>
        public static string GetDescription(DataUnitsEnum eDataUnits)
        {
            // Defaults to the abbreviation, for example "mg/l" for MilliGramsPerLitre.
            return DataUnitsType.GetDescription(eDataUnits, true, false);
        }

        public static string GetDescription(DataUnitsEnum eDataUnits, bool bAbreviation)
        {
            return DataUnitsType.GetDescription(eDataUnits, bAbreviation, false);
        }

        /// <summary>
        /// With bAbreviation set, the text is a fixed abbreviation that does not depend on culture.
        /// Otherwise it is the resource string for the current UI culture, or for the invariant
        /// culture when bEnglishValue is true. A missing resource, which GetString reports as null,
        /// falls back to the enum name, for example "MilliAmps".
        /// </summary>
        public static string GetDescription(DataUnitsEnum eDataUnits, bool bAbreviation, bool bEnglishValue)
        {
            string strRetVal = "";

            // A null culture makes ResourceManager use the current UI culture.
            CultureInfo info = bEnglishValue ? CultureInfo.InvariantCulture : null;
            switch (eDataUnits)
            {
                case DataUnitsEnum.LitresPerSecond:
                    strRetVal = (bAbreviation) ? "l/s" : resourceManager.GetString("srLitresPerSecond", info);
                    break;
                case DataUnitsEnum.LitresPerHour:
                    strRetVal = (bAbreviation) ? "l/h" : resourceManager.GetString("srLitresPerHour", info);
                    break;
                case DataUnitsEnum.CubicMetresPerSecond:
                    strRetVal = (bAbreviation) ? "m³/s" : resourceManager.GetString("srCubicMetresPerSecond", info);
                    break;
                case DataUnitsEnum.CubicMetresPerHour:
                    strRetVal = (bAbreviation) ? "m³/h" : resourceManager.GetString("srCubicMetresPerHour", info);
                    break;
                case DataUnitsEnum.Metres:
                    strRetVal = (bAbreviation) ? "m" : resourceManager.GetString("srMetres", info);
                    break;
                case DataUnitsEnum.Bar:
                    strRetVal = (bAbreviation) ? "Bar" : resourceManager.GetString("srBar", info);
                    break;
                case DataUnitsEnum.MilliMetres:
                    strRetVal = (bAbreviation) ? "mm" : resourceManager.GetString("srMillimetres", info);
                    break;
                case DataUnitsEnum.MilliBar:
                    strRetVal = (bAbreviation) ? "mBar" : resourceManager.GetString("srMilliBar", info);
                    break;
                case DataUnitsEnum.CubicMetres:
                    strRetVal = (bAbreviation) ? "m³" : resourceManager.GetString("srCubicMetres", info);
                    break;
                case DataUnitsEnum.Litres:
                    strRetVal = (bAbreviation) ? "litres" : resourceManager.GetString("srLitres", info);
                    break;
                case DataUnitsEnum.MilliGramsPerLitre:
                    strRetVal = (bAbreviation) ? "mg/l" : resourceManager.GetString("srMilligramsPerLitre", info);
                    break;
                case DataUnitsEnum.Hazen:
                    strRetVal = (bAbreviation) ? "Hazen" : resourceManager.GetString("srHazen", info);
                    break;
                case DataUnitsEnum.NTU:
                    strRetVal = (bAbreviation) ? "NTU" : resourceManager.GetString("srNTU", info);
                    break;
                case DataUnitsEnum.DegreesCentigrade:
                    strRetVal = (bAbreviation) ? "°C" : resourceManager.GetString("srDegreesCentigrade", info);
                    break;
                case DataUnitsEnum.DegreesFarenheit:
                    strRetVal = (bAbreviation) ? "°F" : resourceManager.GetString("srDegreesFarenheit", info);
                    break;
                case DataUnitsEnum.DegreesKelvin:
                    strRetVal = (bAbreviation) ? "°K" : resourceManager.GetString("srDegreesKelvin", info);
                    break;
                case DataUnitsEnum.MilliMetresPerHour:
                    strRetVal = (bAbreviation) ? "mm/h" : resourceManager.GetString("srMillimetresPerHour", info);
                    break;
                case DataUnitsEnum.MilliMetresPerDay:
                    strRetVal = (bAbreviation) ? "mm/day" : resourceManager.GetString("srMillimetresPerDay", info);
                    break;
                case DataUnitsEnum.MicroSiemens:
                    strRetVal = (bAbreviation) ? "µS" : resourceManager.GetString("srMicroSeimens", info);
                    break;
                case DataUnitsEnum.MilliSiemens:
                    strRetVal = (bAbreviation) ? "mS" : resourceManager.GetString("srMilliSeimens", info);
                    break;
                case DataUnitsEnum.Volts:
                    strRetVal = (bAbreviation) ? "V" : resourceManager.GetString("srVolts", info);
                    break;
                case DataUnitsEnum.Unitless:
                    // Unitless is the only unit whose abbreviation is the empty string. Parse has
                    // to guard against that when it matches abbreviations.
                    strRetVal = (bAbreviation) ? "" : resourceManager.GetString("srUnitless", info);
                    break;
                case DataUnitsEnum.Centimetres:
                    strRetVal = (bAbreviation) ? "cm" : resourceManager.GetString("srCentimetres", info);
                    break;
                case DataUnitsEnum.OnOff:
                    strRetVal = (bAbreviation) ? "On/Off" : resourceManager.GetString("srOnOff", info);
                    break;
                case DataUnitsEnum.MilliAmps:
                    strRetVal = (bAbreviation) ? "mA" : resourceManager.GetString("srMilliAmps", info);
                    break;
                case DataUnitsEnum.UnitsUSGallons:
                    strRetVal = (bAbreviation) ? "US gal" : resourceManager.GetString("srUSGallons", info);
                    break;
                case DataUnitsEnum.UnitsUSMegaGallons:
                    strRetVal = (bAbreviation) ? "US Mgal" : resourceManager.GetString("srUSMegaGallons", info);
                    break;
                case DataUnitsEnum.CubicFeet:
                    strRetVal = (bAbreviation) ? "ft³" : resourceManager.GetString("srCubicFeet", info);
                    break;
                case DataUnitsEnum.CubicFeetPerDay:
                    strRetVal = (bAbreviation) ? "ft³/day" : resourceManager.GetString("srCubicFeetPerDay", info);
                    break;
                case DataUnitsEnum.CubicFeetPerHour:
                    strRetVal = (bAbreviation) ? "ft³/h" : resourceManager.GetString("srCubicFeetPerHour", info);
                    break;
                case DataUnitsEnum.CubicFeetPerMinute:
                    strRetVal = (bAbreviation) ? "ft³/m" : resourceManager.GetString("srCubicFeetPerMinute", info);
                    break;
                case DataUnitsEnum.CubicFeetPerSecond:
                    strRetVal = (bAbreviation) ? "ft³/s" : resourceManager.GetString("srCubicFeetPerSecond", info);
                    break;
                case DataUnitsEnum.UnitsUSGallonsPerDay:
                    strRetVal = (bAbreviation) ? "US gal/day" : resourceManager.GetString("srUSGallonsPerDay", info);
                    break;
                case DataUnitsEnum.UnitsUSGallonsPerHour:
                    strRetVal = (bAbreviation) ? "US gal/h" : resourceManager.GetString("srUSGallonsPerHour", info);
                    break;
                case DataUnitsEnum.UnitsUSGallonsPerMinute:
                    strRetVal = (bAbreviation) ? "US gal/m" : resourceManager.GetString("srUSGallonsPerMinute", info);
                    break;
                case DataUnitsEnum.UnitsUSGallonsPerSecond:
                    strRetVal = (bAbreviation) ? "US gal/s" : resourceManager.GetString("srUSGallonsPerSecond", info);
                    break;
                case DataUnitsEnum.UnitsUSMegaGallonsPerDay:
                    strRetVal = (bAbreviation) ? "US Mgal/day" : resourceManager.GetString("srUSMegaGallonsPerDay", info);
                    break;
                case DataUnitsEnum.Feet:
                    strRetVal = (bAbreviation) ? "ft" : resourceManager.GetString("srFeet", info);
                    break;
                case DataUnitsEnum.Inches:
                    strRetVal = (bAbreviation) ? "in" : resourceManager.GetString("srInches", info);
                    break;
                case DataUnitsEnum.UnitsPoundsPerSquareInch:
                    strRetVal = (bAbreviation) ? "PSI" : resourceManager.GetString("srPoundsPerSquareInch", info);
                    break;
                case DataUnitsEnum.MilliMetresPerSecond:
                    strRetVal = (bAbreviation) ? "mm/s" : resourceManager.GetString("srMillimetresPerSecond", info);
                    break;
                case DataUnitsEnum.MetresPerSecond:
                    strRetVal = (bAbreviation) ? "m/s" : resourceManager.GetString("srMetresPerSecond", info);
                    break;
                case DataUnitsEnum.FeetPerSecond:
                    strRetVal = (bAbreviation) ? "ft/s" : resourceManager.GetString("srFeetPerSecond", info);
                    break;
                case DataUnitsEnum.InchesPerSecond:
                    strRetVal = (bAbreviation) ? "in/s" : resourceManager.GetString("srInchesPerSecond", info);
                    break;
                case DataUnitsEnum.LitresPerMinute:
                    strRetVal = (bAbreviation) ? "l/m" : resourceManager.GetString("srLitresPerMinute", info);
                    break;
                case DataUnitsEnum.UnitsMegaLitresPerDay:
                    strRetVal = (bAbreviation) ? "MLD" : resourceManager.GetString("srMegaLitresPerDay", info);
                    break;
                case DataUnitsEnum.KilowattHour:
                    strRetVal = (bAbreviation) ? "kWh" : resourceManager.GetString("srKilowattHour", info);
                    break;
                case DataUnitsEnum.Kilowatt:
                    strRetVal = (bAbreviation) ? "kW" : resourceManager.GetString("srKilowatt", info);
                    break;
                case DataUnitsEnum.WattHour:
                    strRetVal = (bAbreviation) ? "Wh" : resourceManager.GetString("srWattHour", info);
                    break;
                case DataUnitsEnum.Watt:
                    strRetVal = (bAbreviation) ? "W" : resourceManager.GetString("srWatt", info);
                    break;
                case DataUnitsEnum.Joules:
                    strRetVal = (bAbreviation) ? "J" : resourceManager.GetString("srJoule", info);
                    break;
                case DataUnitsEnum.JoulesPerSecond:
                    strRetVal = (bAbreviation) ? "J/s" : resourceManager.GetString("srJoulesPerSecond", info);
                    break;
                case DataUnitsEnum.MilliWattsPerCentimetreSquared:
                    strRetVal = (bAbreviation) ? "mW/cm²" : resourceManager.GetString("srMilliWattsPerCentimetreSquared", info);
                    break;
                case DataUnitsEnum.MilliJoulesPerCentimetreSquared:
                    strRetVal = (bAbreviation) ? "mJ/cm²" : resourceManager.GetString("srMilliJoulesPerCentimetreSquared", info);
                    break;
                case DataUnitsEnum.KilogramsPerCentimetreSquared:
                    strRetVal = (bAbreviation) ? "kg/cm²" : resourceManager.GetString("srKilogramsPerCentimetreSquared", info);
                    break;
                case DataUnitsEnum.Megawatt:
                    strRetVal = (bAbreviation) ? "MW" : resourceManager.GetString("srMegaWatt", info);
                    break;
                case DataUnitsEnum.MegawattHour:
                    strRetVal = (bAbreviation) ? "MWh" : resourceManager.GetString("srMegaWattHour", info);
                    break;
                case DataUnitsEnum.Kilopascals:
                    strRetVal = (bAbreviation) ? "kPa" : resourceManager.GetString("srKilopascals", info);
                    break;
                case DataUnitsEnum.Megapascals:
                    strRetVal = (bAbreviation) ? "MPa" : resourceManager.GetString("srMegapascals", info);
                    break;
                // None has its own text. Any value without a case, including Unknown, takes the
                // default branch.
                case DataUnitsEnum.None:
                    strRetVal = (bAbreviation) ? "None" : resourceManager.GetString("srNone", info);
                    break;
                default:
                    // This branch calls GetString without the culture argument, so bEnglishValue
                    // does not change the name it returns.
                    strRetVal = (bAbreviation) ? "Unknown" : resourceManager.GetString("srUnknown");
                    break;
            }
            // Covers resource names that are missing for the culture in use.
            if (strRetVal == null)
                strRetVal = eDataUnits.ToString();
            return strRetVal;
        }


        /// <summary>
        /// Convert a string into a data units enum
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static DataUnitsEnum Parse(string strValue)
        {
            // Passes false for bAllowUnitless, so an empty string parses to Unknown and throws.
            return Parse(strValue, false);
        }

        /// <summary>
        /// Matches the text against every unit's abbreviation and full name first, then against the
        /// fixed spellings in the switch. It throws LoggedDataException if neither finds a unit, so
        /// it never returns Unknown. A null strValue throws NullReferenceException at the first
        /// Length or ToUpper call.
        /// </summary>
        public static DataUnitsEnum Parse(string strValue, bool bAllowUnitless)
        {
            DataUnitsEnum eReturn = DataUnitsEnum.Unknown;

            DataUnitsType type;
            string strDescription;
            string strShortDescription;
            // This loop walks every enum value from None up to, but not including, Unknown, and
            // compares case-insensitively against both the abbreviation and the localised full
            // name. The first match wins. The empty text is left to the switch below, which
            // accepts it only when bAllowUnitless is true.
            for (DataUnitsEnum index = DataUnitsEnum.None; index < DataUnitsEnum.Unknown; index++)
            {
                // The full name compared here is the one for the current UI culture. The switch
                // below adds fixed spellings that match whatever the culture is.
                type = new DataUnitsType(index);
                strDescription = type.ToString(false);
                strShortDescription = type.ToString(true);
                // The length check keeps empty input from matching Unitless, whose abbreviation is
                // empty.
                if (strValue.Length > 0 && strValue.ToUpper().Equals(strShortDescription.ToUpper()))
                {
                    eReturn = index;
                    break;
                }
                else if (strValue.ToUpper().Equals(strDescription.ToUpper()))
                {
                    eReturn = index;
                    break;
                }
            }

            // Runs only when the loop found nothing. The cases are upper-case to match the ToUpper
            // of the input. They include enum names such as "LITRESPERSECOND", which is the form
            // GetDefaultUnits passes as its fallback.
            if (eReturn == DataUnitsEnum.Unknown)
            {
                switch (strValue.ToUpper())
                {
                    case "LITRESPERSECOND":
                    case "L/S":
                    case "LITRES/SECOND":
                        eReturn = DataUnitsEnum.LitresPerSecond;
                        break;
                    case "L/H":
                    case "LITRESPERHOUR":
                    case "LITRES/HOUR":
                        eReturn = DataUnitsEnum.LitresPerHour;
                        break;
                    // Several spellings of the cubic-metre units are accepted here, including the
                    // ^3, 3 and ³ forms.
                    case "Mі/S":
                    case "M^3/S":
                    case "MЈ/S":
                    case "M³/S":
                    case "CUBICMETRESPERSECOND":
                    case "M3/S":
                        eReturn = DataUnitsEnum.CubicMetresPerSecond;
                        break;
                    case "Mі/H":
                    case "M^3/H":
                    case "MЈ/H":
                    case "M³/H":
                    case "CUBICMETRESPERHOUR":
                    case "M3/H":
                        eReturn = DataUnitsEnum.CubicMetresPerHour;
                        break;
                    case "M":
                    case "METRES":
                        eReturn = DataUnitsEnum.Metres;
                        break;
                    case "BAR":
                        eReturn = DataUnitsEnum.Bar;
                        break;
                    case "MM":
                    case "MILLIMETRES":
                        eReturn = DataUnitsEnum.MilliMetres;
                        break;
                    case "MBAR":
                    case "MILLIBAR":
                        eReturn = DataUnitsEnum.MilliBar;
                        break;
                    case "M³":
                    case "M^3":
                    case "M3":
                    case "Mі":
                    case "MЈ":
                    case "CUBICMETRES":
                    case "CUBIC METRES":
                        eReturn = DataUnitsEnum.CubicMetres;
                        break;
                    case "LITRES":
                        eReturn = DataUnitsEnum.Litres;
                        break;
                    case "MG/L":
                    case "MILLIGRAMSPERLITRE":
                        eReturn = DataUnitsEnum.MilliGramsPerLitre;
                        break;
                    case "HAZEN":
                        eReturn = DataUnitsEnum.Hazen;
                        break;
                    case "NTU":
                        eReturn = DataUnitsEnum.NTU;
                        break;
                    case "DEG.C":
                    case "DEGREESCENTIGRADE":
                    case "°C":
                        eReturn = DataUnitsEnum.DegreesCentigrade;
                        break;
                    case "DEG.F":
                    case "DEGREESFARENHEIT":
                    case "°F":
                        eReturn = DataUnitsEnum.DegreesFarenheit;
                        break;
                    case "DEG.K":
                    case "DEGREESKELVIN":
                    case "°K":
                        eReturn = DataUnitsEnum.DegreesKelvin;
                        break;
                    case "MM/H":
                    case "MILLIMETRESPERHOUR":
                    case "MM/HOUR":
                        eReturn = DataUnitsEnum.MilliMetresPerHour;
                        break;
                    case "MM/DAY":
                    case "MILLIMETRESPERDAY":
                        eReturn = DataUnitsEnum.MilliMetresPerDay;
                        break;
                    case "µS":
                    case "MICROSIEMENS":
                        eReturn = DataUnitsEnum.MicroSiemens;
                        break;
                    case "MS":
                    case "MILLISIEMENS":
                        eReturn = DataUnitsEnum.MilliSiemens;
                        break;
                    case "V":
                    case "VOLTS":
                        eReturn = DataUnitsEnum.Volts;
                        break;
                    case "UNITLESS":
                        eReturn = DataUnitsEnum.Unitless;
                        break;
                    case "":
                        eReturn = (bAllowUnitless ? DataUnitsEnum.Unitless : DataUnitsEnum.Unknown);
                        break;
                    case "CM":
                    case "CENTIMETRES":
                        eReturn = DataUnitsEnum.Centimetres;
                        break;
                    case "ONOFF":
                        eReturn = DataUnitsEnum.OnOff;
                        break;
                    case "US GAL":
                    case "UNITSUSGALLONS":
                        eReturn = DataUnitsEnum.UnitsUSGallons;
                        break;
                    case "US MGAL":
                    case "UNITSUSMEGAGALLONS":
                        eReturn = DataUnitsEnum.UnitsUSMegaGallons;
                        break;
                    case "FT3":
                    case "FTі":
                    case "FT³":
                    case "CUBICFEET":
                    case "FT^3":
                        eReturn = DataUnitsEnum.CubicFeet;
                        break;
                    case "FT3/DAY":
                    case "FT³/DAY":
                    case "FT³/D":
                    case "CUBICFEETPERDAY":
                    case "FT3/D":
                        eReturn = DataUnitsEnum.CubicFeetPerDay;
                        break;
                    case "FT3/H":
                    case "CUBICFEETPERHOUR":
                    case "FT³/H":
                        eReturn = DataUnitsEnum.CubicFeetPerHour;
                        break;
                    case "FT3/M":
                    case "CUBICFEETPERMINUTE":
                    case "FT³/M":
                        eReturn = DataUnitsEnum.CubicFeetPerMinute;
                        break;
                    case "FT3/S":
                    case "CUBICFEETPERSECOND":
                    case "FT³/S":
                        eReturn = DataUnitsEnum.CubicFeetPerSecond;
                        break;
                    case "US GAL/DAY":
                    case "UNITSUSGALLONSPERDAY":
                    case "US GAL/D":
                        eReturn = DataUnitsEnum.UnitsUSGallonsPerDay;
                        break;
                    case "UNITSUSGALLONSPERHOUR":
                    case "US GAL/H":
                        eReturn = DataUnitsEnum.UnitsUSGallonsPerHour;
                        break;
                    case "UNITSUSGALLONSPERMINUTE":
                    case "US GAL/M":
                        eReturn = DataUnitsEnum.UnitsUSGallonsPerMinute;
                        break;
                    case "UNITSUSGALLONSPERSECOND":
                    case "US GAL/S":
                        eReturn = DataUnitsEnum.UnitsUSGallonsPerSecond;
                        break;
                    case "US MGAL/DAY":
                    case "UNITSUSMEGAGALLONSPERDAY":
                    case "US MGAL/D":
                        eReturn = DataUnitsEnum.UnitsUSMegaGallonsPerDay;
                        break;
                    case "FEET":
                    case "FT":
                        eReturn = DataUnitsEnum.Feet;
                        break;
                    case "INCHES":
                    case "IN":
                        eReturn = DataUnitsEnum.Inches;
                        break;
                    case "UNITSPOUNDSPERSQUAREINCH":
                    case "PSI":
                        eReturn = DataUnitsEnum.UnitsPoundsPerSquareInch;
                        break;
                    case "MILLIMETRESPERSECOND":
                    case "MM/S":
                        eReturn = DataUnitsEnum.MilliMetresPerSecond;
                        break;
                    case "METRESPERSECOND":
                    case "M/S":
                        eReturn = DataUnitsEnum.MetresPerSecond;
                        break;
                    case "FEETPERSECOND":
                    case "FT/S":
                        eReturn = DataUnitsEnum.FeetPerSecond;
                        break;
                    case "INCHESPERSECOND":
                    case "IN/S":
                        eReturn = DataUnitsEnum.InchesPerSecond;
                        break;
                    case "LITRESPERMINUTE":
                    case "L/M":
                        eReturn = DataUnitsEnum.LitresPerMinute;
                        break;
                    case "MLD":
                    case "UNITSMEGALITRESPERDAY":
                    case "ML/D":
                        eReturn = DataUnitsEnum.UnitsMegaLitresPerDay;
                        break;
                    case "KWH":
                    case "KW·H":
                    case "KILOWATTHOUR":
                        eReturn = DataUnitsEnum.KilowattHour;
                        break;
                    case "KW":
                    case "KILOWATT":
                        eReturn = DataUnitsEnum.Kilowatt;
                        break;
                    case "NONE":
                        eReturn = DataUnitsEnum.None;
                        break;
                    // Text such as "Unknown" ends up here. The loop stops before the Unknown
                    // value, so it cannot match it, and the throw below follows.
                    default:
                        eReturn = DataUnitsEnum.Unknown;
                        break;
                }
            }
            
            // The message carries the original text, for example "Unknown data units (gpm)" for
            // the input "gpm".
            if (eReturn == DataUnitsEnum.Unknown)
                throw new LoggedDataException("Unknown data units (" + strValue + ")");

            return eReturn;
        }

        public static string[] GetConvertableUnitsDescriptionList(LoggingFunctionEnum eLoggingFunction, 
            bool bAbreviation)
        {
            // Lists the text for each unit of the function's first group, in the same order as
            // GetConvertableUnits, as either abbreviations or localised full names.
            DataUnitsEnum eDataUnits = LoggingFunctionType.GetDefaultUnits(eLoggingFunction);
            DataUnitsType[] pConvertableTypes = GetConvertableUnits(eLoggingFunction, eDataUnits);
            string[] pDescriptions = new string[pConvertableTypes.Length];
            for (int intIndex = 0; intIndex < pConvertableTypes.Length; intIndex ++)
            {
                pDescriptions[intIndex] = pConvertableTypes[intIndex].ToString(bAbreviation);
            }
            return pDescriptions;
        }

        public static DataUnitsType FindPrimeLogDataUnit(LoggingFunctionEnum eLoggingFunction, int a_intIndex)
        {
            // Picks the unit at a given position in the function's unit list. An a_intIndex below
            // zero, or at or past the list length, throws IndexOutOfRangeException. A function
            // with no group has an empty list, so any index throws.
            DataUnitsEnum eDataUnits = LoggingFunctionType.GetDefaultUnits(eLoggingFunction);
            DataUnitsType[] pUnits = DataUnitsType.GetConvertableUnits(eLoggingFunction, eDataUnits);
            if (pUnits != null)
                return pUnits[a_intIndex];
            else
                return null;
        }

        /// <summary>
        /// Get the base units for the logging function (usually index 0 but volume=litres)
        /// </summary>
        /// <param name="eLoggingFunction"></param>
        /// <returns></returns>
        public static DataUnitsType GetPrimeLogBaseUnits(LoggingFunctionEnum eLoggingFunction)
        {
            // For Volume the base is litres, reached through the implicit conversion from the
            // enum. Other functions take position 0 of their list.
            if (eLoggingFunction == LoggingFunctionEnum.Volume)
            {
                return DataUnitsEnum.Litres;
            }
            return DataUnitsType.FindPrimeLogDataUnit(eLoggingFunction, 0);
        }

        /// <summary>
        /// Get the default units for the logging function
        /// </summary>
        /// <param name="eLoggingFunction"></param>
        /// <returns></returns>
        public static DataUnitsType GetPrimeLogDefaultUnits(LoggingFunctionEnum eLoggingFunction)
        {
            // When IsADSVersion is true, flow and pressure default to position 4 of their unit
            // lists and volume to position 3.
            if (ADSUtilities.IsADSVersion())
            {
                switch (eLoggingFunction)
                {
                    case LoggingFunctionEnum.Flow:
                    case LoggingFunctionEnum.Pressure:
                        {
                            return DataUnitsType.FindPrimeLogDataUnit(eLoggingFunction, 4);
                        }

                    case LoggingFunctionEnum.Volume:
                        {
                            return DataUnitsType.FindPrimeLogDataUnit(eLoggingFunction, 3);
                        }
                }
            }
            // Every other function, and every function when IsADSVersion is false, falls through
            // to the base units.
            return DataUnitsType.GetPrimeLogBaseUnits(eLoggingFunction);
        }

        /// <summary>
        /// Finds this unit's position in the function's list by comparing enums. A unit that is not
        /// in the list also gives 0, the same as the first unit, so the result cannot tell the two
        /// cases apart.
        /// </summary>
        public int GetPrimeLogdataUnitIndex(LoggingFunctionEnum eLoggingFunction)
        {
            DataUnitsType[] units = this.GetConvertableUnits(eLoggingFunction);
            if (units != null)
            {
                for (int index = 0; index < units.Length; index ++)
                {
                    if (units[index].DataUnitsEnum == this.DataUnitsEnum)
                        return index;
                }
            }
            return 0;
        }

        /// <summary>
        /// Convert an array of values from one data type to another.
        /// </summary>
        /// <param name="a_dblValue">
        /// The values to convert, converted in place.
        /// </param>
        /// <param name="a_intValues">
        /// The number of values to convert.
        /// </param>
        /// <param name="a_objUnitFrom">
        /// The current units.
        /// </param>
        /// <param name="a_objUnitTo">
        /// The units to convert to.
        /// </param>
        /// <returns>
        /// The number of values converted.
        /// </returns>
        public static int ConvertPrimeLogDataUnits(
            ref double[] a_dblValue, int a_intValues,
            DataUnitsType a_objUnitFrom, DataUnitsType a_objUnitTo)
        {
            // a_intValues must not be larger than the array length. Values that fail to convert
            // stay as they are, through the double ConvertUnits overload.
            for (int intCounter = 0; intCounter < a_intValues; intCounter++)
            {
                // Each call goes through the implicit conversion to DataUnitsEnum, so a null
                // a_objUnitFrom or a_objUnitTo throws NullReferenceException there.
                a_dblValue[intCounter] = DataUnitsType.ConvertUnits(a_dblValue[intCounter], 
                    a_objUnitFrom, a_objUnitTo);
            }

            // Returns the count it was asked for, whether or not each value actually converted.
            return a_intValues;
        }

        /// <summary>
        /// Reads the field directly, so converting a null DataUnitsType throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator DataUnitsEnum(DataUnitsType value)
        {
            return value.m_eDataUnitsType;
        }

        /// <summary>
        /// Makes a new instance for each conversion. Equals compares by enum, so two such instances
        /// still compare equal.
        /// </summary>
        public static implicit operator DataUnitsType(DataUnitsEnum value)
        {
            return new DataUnitsType(value);
        }

        /// <summary>
        /// The default text is the abbreviation, the same form that SetDefaultUnits stores and that
        /// the ConvertUnits exception message shows.
        /// </summary>
        public override string ToString()
        {
            return this.ToString(true, false);
        }

        public string ToString(bool bAbreviation)
        {
            return this.ToString(bAbreviation, false);
        }

        /// <summary>
        /// Every ToString form ends in GetDescription. bEnglishValue selects the invariant-culture
        /// resources for the full name.
        /// </summary>
        public string ToString(bool bAbreviation, bool bEnglishValue)
        {
            return DataUnitsType.GetDescription(this.m_eDataUnitsType, bAbreviation, bEnglishValue);
        }



        #region Object Members

        /// <summary>
        /// A boxed DataUnitsEnum is not a DataUnitsType, so comparing against one falls to object
        /// equality and gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two DataUnitsType objects are equal when their enums match, and so are their hash
            // codes.
            if (obj is DataUnitsType)
                return (obj as DataUnitsType).DataUnitsEnum.Equals(this.DataUnitsEnum);
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return m_eDataUnitsType.GetHashCode();
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by the enum's numeric value, the same number Index returns. Anything that is not
        /// a DataUnitsType, null included, compares as equal and gives 0.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if(obj is DataUnitsType)
            {
                DataUnitsType other = (DataUnitsType)obj;
                if(DataUnitsEnum == other.DataUnitsEnum){
                    return 0;
                }else if((int)DataUnitsEnum > (int)other.DataUnitsEnum) {
                    return 1;
                }else{
                    return -1;
                }
            }
            return 0;
        }


        #endregion
    }
}
