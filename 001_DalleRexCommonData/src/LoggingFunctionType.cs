/*
 * Wraps a logging function enum value so it can be shown as English or localized text, parsed back
 * from either form, and mapped to a default data unit. Implicit conversions let the wrapper and
 * the bare enum stand in for each other, which Parse and ParseNoException rely on when returning.
 * Localized names come from a shared resource manager. Default units come first from the unit
 * groups and then from a fixed table.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;

namespace DalleRex.CommonData 
{
    public class LoggingFunctionType
	{
		/// <summary>
		/// Shared by every instance; looks up the DalleRex.CommonData.Language resources embedded
		/// in this assembly.
		/// </summary>
		static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("DalleRex.CommonData.Language", System.Reflection.Assembly.GetExecutingAssembly());

		public LoggingFunctionType(LoggingFunctionEnum value)
		{
			m_eLoggingFunction = value;
		}

		/// <summary>
		/// The default instance holds Unknown.
		/// </summary>
		public LoggingFunctionType() : this(LoggingFunctionEnum.Unknown)
		{}


		private LoggingFunctionEnum m_eLoggingFunction = LoggingFunctionEnum.Unknown;
		public LoggingFunctionEnum LoggingFunctionEnum
		{
			get{ return m_eLoggingFunction; }
            set { m_eLoggingFunction = value; }
		}

		public string Description
		{
			get{ return this.ToString(); }
		}

		/// <summary>
		/// Returns the localized form.
		/// </summary>
		public override string ToString()
		{
			return ToString(false);
		}

		/// <summary>
		/// With bEnglishValue true a fixed English name is returned; otherwise it returns the
		/// sr-prefixed resource string for the current UI culture, which is null if the resource
		/// lacks the key. The thread culture read on entry is written back in finally, so it is the
		/// same after the call even if a lookup throws.
		/// </summary>
		public string ToString(bool bEnglishValue)
		{
			CultureInfo currentCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;

			try
			{
				switch (m_eLoggingFunction)
				{
					case  LoggingFunctionEnum.None: return bEnglishValue ? "None" : resourceManager.GetString("srNone");
					case  LoggingFunctionEnum.Flow: return bEnglishValue ? "Flow" :resourceManager.GetString("srFlow");
					case  LoggingFunctionEnum.Pressure: return bEnglishValue ? "Pressure" : resourceManager.GetString("srPressure");
					case  LoggingFunctionEnum.Depth: return bEnglishValue ? "Depth" : resourceManager.GetString("srDepth");
					case  LoggingFunctionEnum.Volume: return bEnglishValue ? "Volume" :resourceManager.GetString("srVolume");
					case  LoggingFunctionEnum.Chlorine: return bEnglishValue ? "Chlorine" : resourceManager.GetString("srChlorine"); 
					case  LoggingFunctionEnum.Colour: return bEnglishValue ? "Colour" : resourceManager.GetString("srColour");
					case  LoggingFunctionEnum.Turbidity: return bEnglishValue ? "Turbidity" : resourceManager.GetString("srTurbidity");
					case  LoggingFunctionEnum.Temperature: return bEnglishValue ? "Temperature" : resourceManager.GetString("srTemperature");
					case  LoggingFunctionEnum.Rainfall: return bEnglishValue ? "Rainfall" : resourceManager.GetString("srRainfall");
					case  LoggingFunctionEnum.REDOX: return bEnglishValue ? "REDOX" :resourceManager.GetString("srREDOX");
					case  LoggingFunctionEnum.pH: return bEnglishValue ? "PH" : resourceManager.GetString("srPH");
					case  LoggingFunctionEnum.DissolvedOxygen: return bEnglishValue ? "Dissolved Oxygen" :resourceManager.GetString("srDissolvedOxygen");
					case  LoggingFunctionEnum.Conductivity: return bEnglishValue ? "Conductivity" :resourceManager.GetString("srConductivity");
					case  LoggingFunctionEnum.Height: return bEnglishValue ? "Height" :resourceManager.GetString("srHeight");
					case  LoggingFunctionEnum.ChangeOfState: return bEnglishValue ? "Change Of State" :resourceManager.GetString("srChangeOfState");
					case  LoggingFunctionEnum.Velocity: return bEnglishValue ? "Velocity":resourceManager.GetString("srVelocity");
					case  LoggingFunctionEnum.Power: return bEnglishValue ? "Power" : resourceManager.GetString("srPower");
					case  LoggingFunctionEnum.Energy: return bEnglishValue ? "Energy" : resourceManager.GetString("srEnergy");
					case  LoggingFunctionEnum.UVEnergy: return bEnglishValue ? "UV Energy" : resourceManager.GetString("srUVEnergy");
					case LoggingFunctionEnum.UVIntensity: return bEnglishValue ? "UV Intensity" : resourceManager.GetString("srUVIntensity");
				}

				// Unknown and any value without a case above land here.
				return bEnglishValue ? "Unknown" : resourceManager.GetString("srUnknown");
			}
			finally
			{
				// Restore the current culture.
	  			System.Threading.Thread.CurrentThread.CurrentCulture = currentCultureInfo;
			}
		}

		/// <summary>
		/// Upper-cases the input and tests it against both the English and the localized name of
		/// each enum value in declaration order, returning the first match. For example "dissolved
		/// oxygen" becomes "DISSOLVED OXYGEN", which equals the English name of DissolvedOxygen. No
		/// match yields Unknown, and a null value throws at ToUpper.
		/// </summary>
		public static LoggingFunctionEnum ParseNoException(string value)
		{
            LoggingFunctionEnum eResult = LoggingFunctionEnum.Unknown;

			string upper = value.ToUpper();
            foreach (LoggingFunctionEnum val in Enum.GetValues(typeof(LoggingFunctionEnum)))
			{
                LoggingFunctionType test = new LoggingFunctionType(val);
				if (test.ToString(true).ToUpper() == upper || test.ToString(false).ToUpper() == upper)
				{
					// Uses the implicit conversion below to unwrap the enum.
					return (LoggingFunctionEnum)test;
				}
			}

			return eResult;
		}

		/// <summary>
		/// Any input that resolves to Unknown, including the text "Unknown" itself, throws a
		/// LoggedDataException whose message is the localized error text followed by the input in
		/// parentheses.
		/// </summary>
		public static LoggingFunctionEnum Parse(string value)
		{
            LoggingFunctionEnum eResult = ParseNoException(value);
            if (eResult == LoggingFunctionEnum.Unknown)
			{
				throw new LoggedDataException(string.Format("{0} ({1})",
					resourceManager.GetString("srUnknownLoggingFunction"),
					value));
			}

			return eResult;
		}

        /// <summary>
        /// A null wrapper throws here, since its field is read directly.
        /// </summary>
        public static implicit operator LoggingFunctionEnum(LoggingFunctionType value)
        {
            return value.m_eLoggingFunction;
        }

        public static implicit operator LoggingFunctionType(LoggingFunctionEnum value)
        {
            return new LoggingFunctionType(value);
        }

		public DataUnitsEnum GetDefaultUnits()
		{
			return GetDefaultUnits(m_eLoggingFunction);
		}


		/// <summary>
		/// Unit groups take priority: the first group whose DataType matches returns its BaseUnit,
		/// and the switch runs only when none does. In the fallback, values without a case, such as
		/// UVEnergy and UVIntensity, return DataUnitsEnum.Unknown, while Unknown itself throws.
		/// </summary>
		public static DataUnitsEnum GetDefaultUnits(LoggingFunctionEnum eLoggingFunction)
		{
			DataUnitsEnum eResult = DataUnitsEnum.Unknown;

            foreach (UnitGroup objUnitGroup in DataUnitsType.GetUnitGroups())
            {
                if (objUnitGroup.DataType == eLoggingFunction)
                {
                    return objUnitGroup.BaseUnit;
                }
            }

			switch (eLoggingFunction)
			{
				case LoggingFunctionEnum.None:					eResult = DataUnitsEnum.None; break;
				case LoggingFunctionEnum.Flow:					eResult = DataUnitsEnum.LitresPerSecond; break;
				case LoggingFunctionEnum.Pressure:				eResult = DataUnitsEnum.Metres;break;
				case LoggingFunctionEnum.Depth:					eResult = DataUnitsEnum.Metres;break;
				case LoggingFunctionEnum.Volume:				eResult = DataUnitsEnum.CubicMetres; break;
				case LoggingFunctionEnum.Chlorine:				eResult = DataUnitsEnum.MilliGramsPerLitre; break;
				case LoggingFunctionEnum.Colour:				eResult = DataUnitsEnum.Hazen; break;
				case LoggingFunctionEnum.Turbidity:				eResult = DataUnitsEnum.NTU; break;
				case LoggingFunctionEnum.Temperature:			eResult = DataUnitsEnum.DegreesCentigrade; break;
				case LoggingFunctionEnum.Rainfall:				eResult = DataUnitsEnum.MilliMetresPerDay; break;
                case LoggingFunctionEnum.REDOX:                 eResult = DataUnitsEnum.Volts; break;
				case LoggingFunctionEnum.pH:					eResult = DataUnitsEnum.Unitless; break;
				case LoggingFunctionEnum.DissolvedOxygen:		eResult = DataUnitsEnum.MilliGramsPerLitre; break;
				case LoggingFunctionEnum.Conductivity:			eResult = DataUnitsEnum.MicroSiemens; break;
				case LoggingFunctionEnum.Height:				eResult = DataUnitsEnum.MilliMetres; break;
				case LoggingFunctionEnum.ChangeOfState:			eResult = DataUnitsEnum.OnOff; break;
				case LoggingFunctionEnum.Velocity:				eResult = DataUnitsEnum.MetresPerSecond; break;
				case LoggingFunctionEnum.Energy:				eResult = DataUnitsEnum.KilowattHour; break;
				case LoggingFunctionEnum.Power:					eResult = DataUnitsEnum.Kilowatt; break;
                // Reached only when no unit group lists Unknown.
                case LoggingFunctionEnum.Unknown:               throw new System.Exception("Unknown logging function");
			}

			return eResult;
		}

        /// <summary>
        /// Two wrappers are equal when their enum values match; any other non-null object falls
        /// back to object equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is LoggingFunctionType)
            {
                return this.LoggingFunctionEnum == (obj as LoggingFunctionType).LoggingFunctionEnum;
            }

            return base.Equals(obj);
        }
	}
}
