using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    public class Calibration
    {
        /// <summary>
        /// Calculates a calibration factor for the given units of <paramref name="fcal"/>
        /// </summary>
        /// <param name="fcal"></param>
        /// <param name="convertBack">If true it converts from a unit with a non user friendly factor to a more user friendly number. If false it converts from the user's number to the calculated Delta CAL factor.</param>
        /// <returns></returns>
        private static double CalculateCAL(double fcal, bool convertBack, DataUnitsEnum baseUnits, DataUnitsEnum currentUnits)
        {
            // Converting back runs from the current units to the base units, the reverse of the
            // forward direction.
            if (convertBack)
            {
                // Unlike the forward path, this uses ConvertUnits with no fallback if the
                // conversion is not possible.
                return DataUnitsType.ConvertUnits(fcal, currentUnits, baseUnits);
            }

            double newCal = fcal;
            // If the conversion fails, the factor is returned unchanged rather than raising an
            // error.
            if (DataUnitsType.TryConvertUnits(fcal, baseUnits, currentUnits, out newCal))
            {
                return newCal;
            }
            else
            {
                return fcal;
            }
        }

        /// <summary>
        /// Turns a user entered factor into the value stored on the logger.
        /// </summary>
        public static double CalculateCAL(double userEnteredCalFactor, DataUnitsEnum baseUnits, DataUnitsEnum currentUnits)
        {
            return CalculateCAL(userEnteredCalFactor, false, baseUnits, currentUnits);
        }

        /// <summary>
        /// Converts back the CAL value stored in the logger to a more human readable format.
        /// For example if the depth calibration is set to pressure read in bar and the CAL value on the logger is 6.24519
        /// this will convert it back to .1
        /// </summary>
        /// <param name="fcal"></param>
        /// <param name="baseUnits"></param>
        /// <param name="channel"></param>
        public static float ConvertBackCAL(float fcal, DataUnitsEnum baseUnits, DigitalChannel channel)
        {
            // The fcal argument is ignored; the value is read from FCALA on the channel and
            // rounded to 4 decimal places.
            return (float)System.Math.Round(CalculateCAL((double)channel.DigitalCommand.FCALA.Value, true, baseUnits, channel.DigitalCommand.UnitsEnum.Value), 4);
        }

        public static void ConvertFCAL(float fcal, DataUnitsEnum baseUnits, DigitalChannel channel)
        {
            // FCALA and FCALB both get the same converted factor.
            channel.DigitalCommand.FCALA.Value = (float)CalculateCAL((double)fcal, baseUnits, channel.DigitalCommand.UnitsEnum.Value);
            channel.DigitalCommand.FCALB.Value = (float)CalculateCAL((double)fcal, baseUnits, channel.DigitalCommand.UnitsEnum.Value);
        }

        public static void ConvertAnalogueCalibration(AnalogueChannel channel, float pressureRating)
        {
            // The pressure rating is taken as bar absolute and converted to the channel's units.
            channel.AnalogueCommand.ParameterP1.Value = (float)CalculateCAL((double)pressureRating, DataUnitsEnum.BarA, channel.AnalogueCommand.UnitsEnum.Value);
        }

        public static DataUnitsEnum ConvertVolumeToFlow(DataUnitsEnum volumeUnits)
        {
            // Units not listed in the switch fall back to litres per second.
            DataUnitsEnum flowUnits = DataUnitsEnum.LitresPerSec;

            switch (volumeUnits)
            {
                case DataUnitsEnum.Litres:
                    flowUnits = DataUnitsEnum.LitresPerSec;
                    break;
                case DataUnitsEnum.AcreFeet:
                    flowUnits = DataUnitsEnum.AcreFeetPerSec;
                    break;
                case DataUnitsEnum.USGallons:
                    flowUnits = DataUnitsEnum.USGallonsPerSec;
                    break;
                case DataUnitsEnum.ImperialGallons:
                    flowUnits = DataUnitsEnum.ImperialGallonsPerSec;
                    break;
            }
            return flowUnits;
        }

    }
}
