/*
 * Part of EventConfig that holds the state shared while readings are processed, namely channel
 * status and time arrays, an offset pointer, calibration points and the last value seen for each
 * kind of reading, plus a static number parser with a fixed culture.
 */
using System;
using System.Data;
using System.Resources;
using System.Globalization;
using System.Threading;
using CommonLib;
using Valmebex.Utilities;

namespace DalleRex.CommonData
{
    /// <summary>
    /// Summary description for EventConfig.
    /// </summary>
    public partial class EventConfig
    {
        #region Variables

        private ProgressivMutex m_objMutex = new ProgressivMutex();
        // Common vars for processing
        private string[] m_arStrChannelStatus;
        private DateTime[] m_arDtChannelDTG;
        private long m_iaLastOffsetPointer;
        private bool m_bIsMasterConfigLoaded = false; // remnants from old excel app
        private DataTable m_dtCalibrationPoints;
        private double m_dLastLevel = 0;
        private double m_dLastFlow = 0;
        private double m_dLastRate = 0;
        private double m_dLastTotal = 0;
        private double m_dLastPressure = 0;
        private double m_dLastRain = 0;
        private double m_dLastPressureBE = 0;
        private double m_dLastRxReading = 0;
        private double m_dLastTransReading = 0;
        private double m_dLastBattery1 = 0;
        private double m_dLastBattery2 = 0;
        private double m_dLastChlorine = 0;
        /// <summary>
        /// Starts at -9999.9, not at 0 like the other last readings.
        /// </summary>
        private double m_dLastChlorinePH = -9999.9;
        private double m_dLastPumpOut = 0;

        private double m_dLastColour = 0;
        private bool m_bColourUnitOverload = false;
        private bool m_bColourUnitFailed = false;

        private double m_dLastTurbidity = 0;
        private bool m_bTurbilityUnitOverload = false;
        private bool m_bTurbidityUnitFailed = false;

        private double m_dT1ts = 0;
        private double m_dT2ts = 0;

        private bool m_blnIsAtmospheric;
		#endregion // END OF VARIABLES


		#region ACCESORS
		public bool IsMasterConfigLoaded
		{
			get { return m_bIsMasterConfigLoaded; }
		}
		#endregion

		/// <summary>
		/// Parses a culture(invariant) double
		/// </summary>
		/// <param name="strValue"></param>
		/// <param name="dDefaultValue"></param>
		/// <returns></returns>
		public static double ParseDouble(string strValue, double dDefaultValue)
		{
			// Parses under en-GB and puts the thread's culture back in the finally block even when
			// parsing fails, since CurrentCulture is per-thread state that other code reads.
			// double.Parse with its default styles accepts thousands separators, so "1,234.5"
			// gives 1234.5; null, or text that does not parse such as "abc" or "1.2.3", returns
			// dDefaultValue, because the outer catch swallows the exception.
			try
			{
				if (strValue != null)
				{
					System.Globalization.CultureInfo objCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
					System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
					try
					{
						dDefaultValue = double.Parse(strValue);
					}
					finally
					{
						System.Threading.Thread.CurrentThread.CurrentCulture = objCultureInfo;
					}
				}
			}
			catch
			{}

			return dDefaultValue;
		}

    }
}
