/*
 * Classifies incoming logger text as command, alarm or binary replies, and unpacks binary SMS
 * payloads into per-channel series of up to 96 readings. DecodeSMS picks the layout from the first
 * byte. F2 and F3 carry a 12-byte header and one channel of 10-bit samples, while FC to FF carry a
 * 3-byte header and a combined pair of flow and pressure channels. The header pass fills code,
 * channel, units, interval and start time on each _10BitMessage, and only if it succeeds does
 * DecodeBinaryData unpack the samples into the same objects. The decode helpers catch their own
 * exceptions and report failure as false, so malformed input yields default or partly filled
 * messages rather than a throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalleRex.CommonData;
using System.Configuration.Assemblies;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    public class DeltaSMS
    {
        /// <summary>
        /// FC to FF differ only in their two low bits, which DecodeBinaryMessageHeader reads as the
        /// top bits of the day.
        /// </summary>
        public enum MessageCodes : byte
        {
            Generic10BitMessage = 0xF2,
            Flow10BitMessage = 0xF3,
            FC = 252,
            FD = 253,
            FE = 254,
            FF = 255,
            UnDefined = 0
        }
        /// <summary>
        /// One decoded channel series, made of header fields plus DataValues, which holds 96 slots
        /// from construction; the decoders write into those slots rather than replacing the array.
        /// </summary>
        public class _10BitMessage
        {
            public float MinValue
            {
                get { return m_fltMinValue; }
                set { m_fltMinValue = value; }
            }
            public float MaxValue
            {
                get { return m_fltMaxValue; }
                set { m_fltMaxValue = value; }
            }

            public double[] DataValues
            {
                get { return m_DataValues; }
                set { m_DataValues = value; }
            }

            public bool HasTotaliser
            {
                // A totaliser counts as present only when positive, and the header decoder leaves
                // the value at 0 when the field reads all ones, so a real reading of zero also
                // looks absent.
                get { return m_longTotaliserValue > 0; }
            }

            public long TotaliserValue
            {
                get { return m_longTotaliserValue; }
                set { m_longTotaliserValue = value; }
            }

            public DataUnitsEnum ChannelUnits
            {
                get { return m_ChannelUnits; }
                set { m_ChannelUnits = value; }
            }

            public DataUnitsEnum TotaliserUnits
            {
                get { return m_TotaliserUnits; }
                set { m_TotaliserUnits = value; }
            }

            public MessageCodes MessageCode
            {
                get { return m_MessageCode; }
                set { m_MessageCode = value; }
            }

            public ChannelIndex ChannelNumber
            {
                get { return m_ChannelNumber; }
                set { m_ChannelNumber = value; }
            }

            public DateTime TimeStamp
            {
                get { return m_dtTimeStamp; }
                set { m_dtTimeStamp = value; }
            }

            public TimeInterval Interval
            {
                get { return m_interval; }
                set { m_interval = value; }
            }

            public LoggingFunctionEnum ChannelType
            {
                get
                {
                    return m_ChannelType;
                }
                set
                {
                    m_ChannelType= value;
                }
            }

            MessageCodes m_MessageCode;
            ChannelIndex m_ChannelNumber;
            DateTime m_dtTimeStamp = DateTime.MinValue;
            TimeInterval m_interval;
            LoggingFunctionEnum m_ChannelType;
            DataUnitsEnum m_ChannelUnits;
            DataUnitsEnum m_TotaliserUnits;
            long m_longTotaliserValue = 0;
            /// <summary>
            /// 96 slots match one 140-byte message: 24 groups of five bytes at four values each, or
            /// 12 groups of seven bytes at eight flow values each.
            /// </summary>
            double[] m_DataValues= new double[96];
            float m_fltMinValue = 0;
            float m_fltMaxValue = 0;
        }

        /// <summary>
        /// Both IsBinaryResponse overloads accept only this exact length, while DecodeSMS accepts
        /// any length long enough for its header.
        /// </summary>
        const int BINARYMESSAGELENGTH = 140;
        public static string ConvertBytesToHexString(Byte[] bytes)
        {
            // Two upper-case hex digits a byte, the text form IsBinaryResponse(string) matches.
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// Only text starting with a lower-case d counts as a command reply. dRDA replies are
        /// accepted at once without the logger seeing them, and any other d reply goes to the
        /// logger, whose answer becomes the result.
        /// </summary>
        public static bool IsCommandResponse(string a_strMessage, DeltaLogger logger, bool bVerification)
        {
            if (a_strMessage.StartsWith("d"))
            {
                if (a_strMessage.StartsWith("dRDA"))
                {
                    return true;
                }
                return logger.ProcessIncomingCommand(a_strMessage, bVerification);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the three-argument overload, dRDA replies also go to the logger here.
        /// </summary>
        public static bool IsCommandResponse(string a_strMessage, DeltaLogger logger)
        {
            if (a_strMessage.StartsWith("d"))
            {
                return logger.ProcessIncomingCommand(a_strMessage);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Discards the alarm type for callers that only need the yes or no answer.
        /// </summary>
        public static bool IsAlarmResponse(string a_strMessage)
        {
            string alarmType = "";
            return IsAlarmResponse(a_strMessage, out alarmType);
        }

        public static bool IsAlarmResponse(string a_strMessage, out string alarmType)
        {
            // Prefixes match regardless of case, and alarmType gets the matched prefix without its
            // leading d, or an empty string when none matches.
            if (a_strMessage.StartsWith("dALARM", StringComparison.InvariantCultureIgnoreCase))
            {
                alarmType = "ALARM";
                return true;
            }
            if (a_strMessage.StartsWith("dALMCLR", StringComparison.InvariantCultureIgnoreCase))
            {
                alarmType = "ALMCLR";
                return true;
            }
            if (a_strMessage.StartsWith("dCONTROL", StringComparison.InvariantCultureIgnoreCase))
            {
                alarmType = "CONTROL";
                return true;
            }

            alarmType = string.Empty;

            return false;

        }

        public static bool IsBinaryResponse(string a_strMessage)
        {
            // Hex text form: 2 code characters plus 278 more make exactly 280, the 140 bytes of
            // BINARYMESSAGELENGTH; the end anchor rejects longer text.
            return new System.Text.RegularExpressions.Regex(@"(^F[2-3])(.{278})$|(^F[C-F])(.{278})$").IsMatch(a_strMessage);
        }

        public static bool IsBinaryResponse(byte[] a_arbyteMessage)
        {
            // An empty array throws on index 0 and a null one on access, and the catch turns
            // either into false. A first byte of 0 maps to UnDefined and is rejected, as is any
            // byte that is not a listed code.
            MessageCodes code = MessageCodes.UnDefined;
            try
            {
                if (Enum.IsDefined(typeof(MessageCodes), a_arbyteMessage[0]))
                {
                    code = (MessageCodes)a_arbyteMessage[0];
                }

                return code != MessageCodes.UnDefined && a_arbyteMessage.Length == BINARYMESSAGELENGTH;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Returns an empty list for null or empty input, an unknown first byte, or input shorter
        /// than the header. Otherwise it returns one or two messages even when decoding fails part
        /// way, so the list's count does not show whether decoding succeeded.
        /// </summary>
        public static List<_10BitMessage> DecodeSMS(byte[] a_arbyteMessage)
        {

            List<_10BitMessage> messages = new List<_10BitMessage>();
            int iHeaderLength = 12;

            if (a_arbyteMessage == null || a_arbyteMessage.Length == 0)
            {
                return messages;
            }

            // The cast does not check the byte, so any value outside the listed codes falls
            // through the switch with the list still empty.
            switch ((MessageCodes)a_arbyteMessage[0])
            {
                case MessageCodes.Generic10BitMessage:
                case MessageCodes.Flow10BitMessage:
                    iHeaderLength = 12;
                    messages = new List<_10BitMessage>(new[] { new _10BitMessage() });
                    break;
                case MessageCodes.FC:
                case MessageCodes.FD:
                case MessageCodes.FE:
                case MessageCodes.FF:
                    iHeaderLength = 3;
                    messages = new List<_10BitMessage>(new[] { new _10BitMessage(), new _10BitMessage() });
                    break;
            }

            if (messages.Count == 0 || a_arbyteMessage.Length < iHeaderLength)
            {
                return new List<_10BitMessage>();
            }

            byte[] arbyteHeaderData = new byte[iHeaderLength];
            int iDataStartIndex = iHeaderLength;
            // The 3-byte layout shares its last byte: the high nibble holds the hour's low bits
            // and the low nibble starts the combined data, so data begins at index 2. A 140-byte
            // FC message gives 138 data bytes; an F2 message gives 128 (8 for the range, 120 for
            // samples).
            if (iHeaderLength == 3)
            {
                iDataStartIndex--;
            }

            byte[] arbyteData = new byte[a_arbyteMessage.Length - iDataStartIndex];
            Array.Copy(a_arbyteMessage, 0, arbyteHeaderData, 0, iHeaderLength);

            Array.Copy(a_arbyteMessage, iDataStartIndex, arbyteData, 0, arbyteData.Length);


            // Samples are decoded only after the header pass succeeds, because DecodeBinaryData
            // picks its layout from the MessageCode the header pass stores; its own result is
            // ignored.
            if (DecodeBinaryMessageHeader(ref messages, arbyteHeaderData))
            {
                DecodeBinaryData(messages, arbyteData);
            }

            return messages;
        }

        /// <summary>
        /// Fills each message's header fields from the same bytes. On any exception, such as an
        /// impossible date, it stops and returns false, and messages not yet reached keep their
        /// defaults.
        /// </summary>
        private static bool DecodeBinaryMessageHeader(ref List<_10BitMessage> messages, byte[] a_Header)
        {
            try
            {
                foreach (_10BitMessage message in messages)
                {
                    message.MessageCode = (MessageCodes)a_Header[0];
                    if (a_Header.Length == 3)
                    {
                        // SECF or SECFA data. Fixed 500 ppr 60 seconds
                        message.Interval = TimeInterval.ONE_MIN;
                        // Day takes the low 2 bits of byte 0 as its top bits plus the top 3 bits
                        // of byte 1. Month is bits 1 to 4 of byte 1, and hour is the low bit of
                        // byte 1 plus the high nibble of byte 2. Example: bytes FD 6B 20 give day
                        // (1<<3)+3 = 11, month 5 and hour 16+2 = 18.
                        int iDay = ((a_Header[0] & 3) << 3) + ((a_Header[1] & 224) >> 5);
                        int iMonth = ((a_Header[1] & 30) >> 1);

                        // year is not given.
                        int iHour = ((a_Header[1] & 1) << 4) + ((a_Header[2] & 240) >> 4);

                        // The year comes from the local clock and the minute is fixed at 15. A
                        // month of 0, a day beyond the month or an hour above 23 makes the
                        // constructor throw, and the catch turns that into false.
                        message.TimeStamp = new DateTime(DateTime.Now.Year, iMonth, iDay, iHour, 15, 0);
                        // The first list entry becomes the flow channel and the second the
                        // pressure channel, matching the order in which
                        // DecodeCombinedBinaryMessageData copies values.
                        if (messages.IndexOf(message) == 0)
                        {
                            message.ChannelType = LoggingFunctionEnum.Flow;
                            message.ChannelUnits = DataUnitsEnum.LitresPerSecond;
                            message.ChannelNumber = new ChannelIndex(1, ChannelType.Analogue, SubChannel.Flow);
                        }
                        else
                        {
                            message.ChannelType = LoggingFunctionEnum.Pressure;
                            message.ChannelUnits = DataUnitsEnum.Bar;
                            message.ChannelNumber =
                                new ChannelIndex(1, ChannelType.AnalogueDifferential, SubChannel.Pressure);
                        }
                    }
                    else
                    {

                        // In the 12-byte layout, byte 1 is the channel and bytes 2 to 5 are
                        // seconds since the start of 2000, read by BitConverter in the machine's
                        // byte order.
                        message.ChannelNumber = ChannelIndex.FromByte(a_Header[1]);
                        message.TimeStamp = new DateTime(2000, 1, 1);
                        message.TimeStamp =
                            message.TimeStamp.AddSeconds(BitConverter.ToUInt32(a_Header, 2));
                        if (message.MessageCode == MessageCodes.Generic10BitMessage)
                        {
                            message.Interval = (TimeInterval)a_Header[6];
                            message.TotaliserUnits = DataUnitsEnum.Litres;
                            message.ChannelType = (LoggingFunctionEnum)a_Header[7];
                            message.ChannelUnits = (DataUnitsEnum)a_Header[8];
                        }
                        if (message.MessageCode == MessageCodes.Flow10BitMessage)
                        {
                            // For flow messages byte 6 holds two fields: the low nibble is the
                            // interval and the high nibble is the totaliser unit index used for
                            // TotaliserUnits below.
                            message.Interval = (TimeInterval)((ushort)a_Header[6] & (ushort)0x0F);
                            // Units sit in the upper six bits of byte 11, whose low two bits are
                            // the totaliser's top bits. A zero units field (None) falls back to
                            // litres per second.
                            message.ChannelUnits = (DataUnitsEnum)(a_Header[11] >> 2);
                            if (message.ChannelUnits == DataUnitsEnum.None)
                            {
                                message.ChannelUnits = DataUnitsEnum.LitresPerSecond;
                            }

                            message.ChannelType = GetMessageDataType(message.ChannelUnits);

                            message.TotaliserUnits = TotaliserUnits.GetUnitFromIndex(a_Header[6] >> 4).Unit.DataUnitsEnum;

                            // If bytes 7 to 10 are all FF and both low bits of byte 11 are set,
                            // there is no totaliser, so TotaliserValue stays 0 and HasTotaliser
                            // reports false.
                            if (!((a_Header[10] & a_Header[9] & a_Header[8] & a_Header[7]) == 0xFF && ((a_Header[11] & 0x3) == 0x3)))
                            {
                                // 34 bits: byte 7 is the lowest byte and the low two bits of byte
                                // 11 are bits 32 and 33; long shifts keep byte 10 from sign-extending.
                                message.TotaliserValue = ((long)(a_Header[11] & 0x03) << 32)
                                                       | ((long)a_Header[10] << 24)
                                                       | (a_Header[9] << 16)
                                                       | a_Header[8] << 8
                                                       | a_Header[7];
                            }
                        }

                        // For both 12-byte codes the stored time ends one logging interval past
                        // the header's seconds value.
                        message.TimeStamp = message.TimeStamp.Add(TimeIntervalClass.ToTimeSpan(message.Interval));
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Obtains the <see cref="LoggingFunctionEnum"/> corresponding to the <see cref="DataUnitsEnum"/>
        /// </summary>
        /// <param name="dataUnit"><see cref="DataUnitsEnum"/></param>
        /// <returns><see cref="LoggingFunctionEnum"/></returns>
        private static LoggingFunctionEnum GetMessageDataType(DataUnitsEnum dataUnit)
        {
            // Takes the data type of the first unit group whose base unit is the given unit or
            // whose unit map holds it; with no match the result is Unknown.
            var messageDataType = DataUnitsType.GetUnitGroups()
                .Where(p => (p.BaseUnit == dataUnit) || p.Units.ContainsKey(dataUnit)).Select(p => p.DataType);
            
            return messageDataType.Any() ? messageDataType.First() : LoggingFunctionEnum.Unknown;
        }


        /// <summary>
        /// In the single-channel layout two floats give the range, and each following group of 5
        /// bytes packs four 10-bit samples, most significant bit first.
        /// </summary>
        private static bool DecodeBinaryMessageData(_10BitMessage a_message, byte[] a_Data)
        {
            try
            {
                float fltMinValue = BitConverter.ToSingle(a_Data, 0);

                float fltMaxValue = BitConverter.ToSingle(a_Data, 4);

                float fltTemp;

                // Swapping keeps MinValue from ever exceeding MaxValue, whatever order the two
                // floats arrive in.
                if (fltMinValue > fltMaxValue)
                {
                    fltTemp = fltMinValue;
                    fltMinValue = fltMaxValue;
                    fltMaxValue = fltTemp;
                }

                a_message.MinValue = fltMinValue;
                a_message.MaxValue = fltMaxValue;
                int iIdx = 8;
                int j = 0;
                // The loop expects whole groups of five bytes after the range. A partial last
                // group, or more than 24 groups, reads past an array and ends in the catch, with
                // earlier samples already stored.
                while (iIdx < a_Data.Length)
                {
                    int iTmp = (a_Data[iIdx] << 2) + (a_Data[iIdx + 1] >> 6);
                    // Code 1023 means no reading, and 0 to 1022 map linearly onto the range: with
                    // min 0 and max 10.22, a code of 511 gives 5.11.
                    a_message.DataValues[j] = (iTmp == 1023) ? LoggingFunction.NO_VALUE : fltMinValue + (iTmp * (fltMaxValue - fltMinValue)) / 1022;

                    iTmp = ((a_Data[iIdx + 1] & 0x3F) << 4) + (a_Data[iIdx + 2] >> 4);
                    a_message.DataValues[j + 1] = (iTmp == 1023) ? LoggingFunction.NO_VALUE : fltMinValue + (iTmp * (fltMaxValue - fltMinValue)) / 1022;

                    iTmp = ((a_Data[iIdx + 2] & 0xF) << 6) + ((a_Data[iIdx + 3] & 0xFC) >> 2);
                    a_message.DataValues[j + 2] = (iTmp == 1023) ? LoggingFunction.NO_VALUE : fltMinValue + (iTmp * (fltMaxValue - fltMinValue)) / 1022;

                    iTmp = ((a_Data[iIdx + 3] & 0x3) << 8) + a_Data[iIdx + 4];
                    a_message.DataValues[j + 3] = (iTmp == 1023) ? LoggingFunction.NO_VALUE : fltMinValue + (iTmp * (fltMaxValue - fltMinValue)) / 1022;
                    iIdx += 5;
                    j += 4;
                }

                return true;

            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// In the combined layout six bytes pack signed flow limits with a shared exponent and
        /// unsigned pressure limits with their own exponent. After them come 7-bit flow samples,
        /// and the last 48 bytes hold 4-bit pressure samples.
        /// </summary>
        private static bool DecodeCombinedBinaryMessageData(List<_10BitMessage> a_messages, byte[] a_Data)
        {
            try
            {
                // Maximum flow is 11 bits: the low nibble of byte 0 followed by the top seven bits
                // of byte 1.
                int iTemp = ((a_Data[0] & 0xF) << 7) + ((a_Data[1] & 0xFE) >> 1);
                // Bit 10 is the sign. The negated-mask form sign-extends the 11-bit two's
                // complement value, so 0x7FF gives -1, which becomes -1/512 after the division.
                bool bSign = ((iTemp & 0x0400) >> 10) == 1;
                float fltFlowMaxFlow = 0;
                if (bSign)
                {
                    fltFlowMaxFlow = ~((~iTemp) & 0x07FF) / 512.0f;
                }
                else
                {
                    // Positive values carry nine fractional bits, so 0x200 gives 512/512 = 1.0.
                    fltFlowMaxFlow = (iTemp & 0x07FF) / 512.0f;
                }

                // Minimum flow is the low bit of byte 1, all of byte 2 and the top two bits of
                // byte 3.
                iTemp = ((a_Data[1] & 0x1) << 10) + (a_Data[2] << 2) + ((a_Data[3] & 0xC0) >> 6);
                bSign = ((iTemp & 0x0400) >> 10) == 1;
                float fltFlowMinFlow = 0;
                if (bSign)
                {
                    fltFlowMinFlow = ~((~iTemp) & 0x07FF) / 512.0f;
                }
                else
                {
                    fltFlowMinFlow = (iTemp & 0x07FF) / 512.0f;
                }

                // One 3-bit exponent scales both flow limits by a power of two; with 0x200 and an
                // exponent of 3, a limit becomes 8.0.
                int iFlowExp = (a_Data[3] & 0x38) >> 3;
                fltFlowMaxFlow = (float)(fltFlowMaxFlow * Math.Pow(2, iFlowExp));
                fltFlowMinFlow = (float)(fltFlowMinFlow * Math.Pow(2, iFlowExp));
                // Pressure limits are unsigned 8-bit values with seven fractional bits, so 128
                // stands for 1.0. Both share the exponent in the low three bits of byte 5.
                float fltPressureMinPressure = (((((a_Data[3] & 0x7) << 5) + ((a_Data[4] & 0xF8) >> 3))) / 128.0f);
                float fltPressureMaxPressure = (((((a_Data[4] & 0x7) << 5) + ((a_Data[5] & 0xF8) >> 3))) / 128.0f);
                iTemp = (a_Data[5] & 0x7);
                fltPressureMinPressure = (float)(fltPressureMinPressure * Math.Pow(2, iTemp));
                fltPressureMaxPressure = (float)(fltPressureMaxPressure * Math.Pow(2, iTemp));

                List<float> flowValues = DecodeCombinedFlowValues(a_Data, 6, fltFlowMinFlow, fltFlowMaxFlow);
                List<float> pressureValues = DecodeCombinedPressureValues(a_Data, fltPressureMinPressure, fltPressureMaxPressure);

                // Array.Copy widens each float into the double slots. A 138-byte data block gives
                // 96 values for each list; a longer block overflows the 96 slots, throws and
                // yields false.
                Array.Copy(flowValues.ToArray(), a_messages[0].DataValues, flowValues.Count);
                Array.Copy(pressureValues.ToArray(), a_messages[1].DataValues, pressureValues.Count);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static List<float> DecodeCombinedPressureValues(byte[] a_Data, float fltMinPressure, float fltMaxPressure)
        {
            List<float> pressureValues = new List<float>();

            // Pressure always reads the final 48 bytes, whatever the block's length, taking the
            // high nibble first for two samples per byte.
            for (int iIdx = a_Data.Length - 48; iIdx < a_Data.Length; iIdx++)
            {
                int iTemp = ((a_Data[iIdx] & 0xF0) >> 4);
                AddPressuereValue(fltMinPressure, fltMaxPressure, pressureValues, iTemp);
                iTemp = ((a_Data[iIdx] & 0x0F));
                AddPressuereValue(fltMinPressure, fltMaxPressure, pressureValues, iTemp);

            }
            return pressureValues;
        }

        private static List<float> DecodeCombinedFlowValues(byte[] a_Data, int startIndex, float fltMinFlow, float fltMaxFlow)
        {
            List<float> flowValues = new List<float>();

            // Flow samples fill the bytes from startIndex up to the pressure block. Each outer
            // pass consumes seven bytes (56 bits) and yields eight 7-bit samples, so bytes 6 to 89
            // of a 138-byte block give 12 passes and 96 values.
            for (int iIdx = startIndex; iIdx < a_Data.Length - 48; iIdx++)
            {
                int iMask = 0x01;   /* Byte 0 Bit 0 & Byte 1 Bit 7 */
                int iMask2 = 0xFC;   /* Byte 1 Bit 2 - 7 */
                int iShift = 6;
                int iBitsIn = 1;  /* Number of bits if byte 2 that have been used for the next copican value */

                // First flow value is special
                int iTemp = ((a_Data[iIdx] >> iBitsIn++));
                AddFlowValue(fltMinFlow, fltMaxFlow, flowValues, iTemp);

                // Remaining 7 flow values are composite
                for (int j = 2; j < 8; j++)
                {
                    // Each composite sample joins the bits left over in the current byte with the
                    // high bits of the next one. The current byte's share grows by one bit each
                    // step while the next byte's shrinks by one, so every sample stays 7 bits
                    // wide.
                    int iValue = ((a_Data[iIdx] & iMask) << iShift) +
                                 ((a_Data[iIdx + 1] & iMask2) >> iBitsIn++);
                    iShift--;
                    AddFlowValue(fltMinFlow, fltMaxFlow, flowValues, iValue);
                    iMask = (iMask << 1) + 1;
                    // iMask2 keeps moving left past bit 7; the AND with a byte drops the bits that
                    // moved out.
                    iMask2 = iMask2 << 1;
                    iIdx++;
                }

                // The last sample of the pass is the low seven bits of the seventh byte, which the
                // mask now covers.
                iTemp = ((a_Data[iIdx] & iMask));
                AddFlowValue(fltMinFlow, fltMaxFlow, flowValues, iTemp);
            }
            return flowValues;
        }

        private static void AddFlowValue(float fltMinFlow, float fltMaxFlow, List<float> flowValues, int iValue)
        {
            // 127 means no reading, and 0 to 126 map linearly onto the range, so 63 lands halfway
            // between min and max.
            if (iValue == 127)
            {
                flowValues.Add((float)LoggingFunction.NO_VALUE);
            }
            else
            {
                flowValues.Add(fltMinFlow + ((fltMaxFlow - fltMinFlow) * (iValue / 126.0f)));
            }
        }

        private static void AddPressuereValue(float fltMinPressure, float fltMaxPressure, List<float> pressureValues, int iValue)
        {
            // 15 means no reading, and 0 to 14 map onto the range in steps of one fourteenth.
            if (iValue == 15)
            {
                pressureValues.Add((float)LoggingFunction.NO_VALUE);
            }
            else
            {
                pressureValues.Add(fltMinPressure + ((fltMaxPressure - fltMinPressure) * (iValue / 14.0f)));
            }
        }

        private static bool DecodeBinaryData(List<_10BitMessage> a_messages, byte[] a_Data)
        {
            // The layout follows the first message's code, which the header pass wrote into every
            // message.
            if (a_messages[0].MessageCode == MessageCodes.Flow10BitMessage || a_messages[0].MessageCode == MessageCodes.Generic10BitMessage)
            {
                return DecodeBinaryMessageData(a_messages[0], a_Data);
            }
            else
            {
                return DecodeCombinedBinaryMessageData(a_messages, a_Data);
            }
        }
    }
}
