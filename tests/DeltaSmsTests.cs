using System;
using System.IO;
using System.Linq;
using System.Text;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Additions;
using Xunit;

namespace DeltaSeries.Tests
{
    /// <summary>
    /// Part 003: binary SMS decoding (DeltaSMS) and the saved alarm wording (AlarmString). The messages are built
    /// here from the bit layouts DeltaSMS documents.
    /// </summary>
    public class DeltaSmsTests
    {
        #region Message builders
        /// <summary>
        /// Packs (value, bit count) pairs, most significant bit first, into bytes.
        /// </summary>
        private static byte[] Pack(params long[] valueBits)
        {
            var bits = new StringBuilder();
            for (int i = 0; i < valueBits.Length; i += 2)
            {
                int count = (int)valueBits[i + 1];
                bits.Append(Convert.ToString(valueBits[i] & ((1L << count) - 1), 2).PadLeft(count, '0'));
            }
            return Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.ToString(i * 8, 8), 2)).ToArray();
        }

        private static long[] Codes(int[] codes, int bits)
        {
            return codes.SelectMany(c => new long[] { c, bits }).ToArray();
        }

        /// <summary>
        /// An F2/F3 message: code, channel byte, seconds since 2000 in machine order, header bytes 6 to 11, min and
        /// max floats, then 96 ten-bit codes.
        /// </summary>
        private static byte[] OneChannelMessage(byte code, byte channel, uint seconds, byte[] bytes6To11, float min, float max, int[] codes)
        {
            return new[] { code, channel }.Concat(BitConverter.GetBytes(seconds)).Concat(bytes6To11)
                .Concat(BitConverter.GetBytes(min)).Concat(BitConverter.GetBytes(max)).Concat(Pack(Codes(codes, 10))).ToArray();
        }

        /// <summary>
        /// Float arithmetic in the decoder (and NO_VALUE stored as a float) allows small differences.
        /// </summary>
        private static void AssertValues(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            Assert.All(expected.Zip(actual, (e, a) => Math.Abs(e - a)), d => Assert.InRange(d, 0, 1e-3));
        }

        private static readonly int[] s_TenBitCodes = Enumerable.Range(0, 96).Select(i => i == 3 ? 1023 : i * 10).ToArray();
        #endregion

        #region Decoding (job 1)
        [Fact]
        public void DecodeSMS_OneChannelForm_ReadsHeaderLimitsAndTenBitValues()
        {
            // Analogue channel 2, sub channel B; 31 days and 1 hour after 2000; 15 minute interval.
            var bytes = OneChannelMessage(0xF2, 0x92, 31 * 86400 + 3600,
                new byte[] { (byte)TimeInterval.FIFTEEN_MIN, (byte)LoggingFunctionEnum.Depth, (byte)DataUnitsEnum.Metres, 0, 0, 0 },
                0f, 10.22f, s_TenBitCodes);
            Assert.Equal(140, bytes.Length);

            var message = DeltaSMS.DecodeSMS(bytes).Single();

            Assert.Equal(new ChannelIndex(2, ChannelType.Analogue, SubChannel.B), message.ChannelNumber);
            Assert.Equal(new DateTime(2000, 2, 1, 1, 15, 0), message.TimeStamp);
            Assert.Equal(TimeInterval.FIFTEEN_MIN, message.Interval);
            Assert.Equal(LoggingFunctionEnum.Depth, message.ChannelType);
            Assert.Equal(DataUnitsEnum.Metres, message.ChannelUnits);
            Assert.Equal(DataUnitsEnum.Litres, message.TotaliserUnits);
            Assert.Equal(0f, message.MinValue);
            Assert.Equal(10.22f, message.MaxValue);
            AssertValues(s_TenBitCodes.Select(c => c == 1023 ? LoggingFunction.NO_VALUE : c / 100.0).ToArray(), message.DataValues);
        }

        [Fact]
        public void DecodeSMS_FlowAndPressureForm_ReadsBothChannels()
        {
            // FD: day bits 3-4 = 01 in the code, so day 12 is 8 + 4; June; hour 9. Flow limits -1.0 and 1.0 (11-bit
            // two's complement) times 2^3; pressure limits 0.25 and 1.5 times 2^2.
            var flowCodes = Enumerable.Range(0, 96).Select(i => i == 5 ? 127 : i).ToArray();
            var pressureCodes = Enumerable.Range(0, 96).Select(i => i % 16).ToArray();
            var afterHeader = new long[] { 0x200, 11, 0x600, 11, 3, 3, 32, 8, 192, 8, 2, 3 }
                .Concat(Codes(flowCodes, 7)).Concat(Codes(pressureCodes, 4)).ToArray();
            var bytes = Pack(new long[] { 0xFD, 8, 4, 3, 6, 4, 0, 1, 9, 4 }.Concat(afterHeader).ToArray());
            Assert.Equal(140, bytes.Length);

            var messages = DeltaSMS.DecodeSMS(bytes);

            Assert.Equal(2, messages.Count);
            var flow = messages[0];
            var pressure = messages[1];
            Assert.Equal(new DateTime(DateTime.Now.Year, 6, 12, 9, 15, 0), flow.TimeStamp);
            Assert.Equal(TimeInterval.ONE_MIN, pressure.Interval);
            Assert.Equal(new ChannelIndex(1, ChannelType.Analogue, SubChannel.Flow), flow.ChannelNumber);
            Assert.Equal(new ChannelIndex(1, ChannelType.AnalogueDifferential, SubChannel.Pressure), pressure.ChannelNumber);
            Assert.Equal(new[] { DataUnitsEnum.LitresPerSecond, DataUnitsEnum.Bar }, new[] { flow.ChannelUnits, pressure.ChannelUnits });
            AssertValues(flowCodes.Select(c => c == 127 ? LoggingFunction.NO_VALUE : -8 + 16.0 * c / 126).ToArray(), flow.DataValues);
            AssertValues(pressureCodes.Select(c => c == 15 ? LoggingFunction.NO_VALUE : 1 + 5.0 * c / 14).ToArray(), pressure.DataValues);

            // Hour 17 is 1 0001: its top bit is the last bit of byte 1.
            bytes = Pack(new long[] { 0xFD, 8, 4, 3, 6, 4, 1, 1, 1, 4 }.Concat(afterHeader).ToArray());
            Assert.Equal(17, DeltaSMS.DecodeSMS(bytes)[0].TimeStamp.Hour);
        }

        [Fact]
        public void DecodeSMS_FlowForm_ReadsThe34BitTotaliserAndItsAbsence()
        {
            // Byte 6: totaliser unit index 1 in the high nibble, interval in the low one. Bytes 7-10 and the low two
            // bits of byte 11 hold 0x2_9876_5432; byte 10 >= 0x80 must not sign-extend. Units 0 fall back to l/s. The
            // limits come reversed and are swapped.
            var header = new byte[] { 0x10 | (byte)TimeInterval.TEN_MIN, 0x32, 0x54, 0x76, 0x98, 0x02 };
            var message = DeltaSMS.DecodeSMS(OneChannelMessage(0xF3, 0x01, 0, header, 1f, 0f, s_TenBitCodes)).Single();

            Assert.Equal(0x298765432L, message.TotaliserValue);
            Assert.Equal(DataUnitsEnum.CubicMetres, message.TotaliserUnits);
            Assert.Equal(DataUnitsEnum.LitresPerSecond, message.ChannelUnits);
            Assert.Equal(LoggingFunctionEnum.Flow, message.ChannelType);
            Assert.Equal(new DateTime(2000, 1, 1, 0, 10, 0), message.TimeStamp);
            Assert.Equal(new[] { 0f, 1f }, new[] { message.MinValue, message.MaxValue });

            // All ones in bytes 7-10 and both low bits of byte 11 mean no totaliser.
            header = new byte[] { (byte)TimeInterval.TEN_MIN, 0xFF, 0xFF, 0xFF, 0xFF, 0x03 };
            message = DeltaSMS.DecodeSMS(OneChannelMessage(0xF3, 0x01, 0, header, 0f, 1f, s_TenBitCodes)).Single();
            Assert.False(message.HasTotaliser);
            Assert.Equal(0L, message.TotaliserValue);
        }

        [Fact]
        public void DecodeSMS_UnusableInputGivesNothingAndABadHeaderGivesNoData()
        {
            Assert.Empty(DeltaSMS.DecodeSMS(null));
            Assert.Empty(DeltaSMS.DecodeSMS(new byte[] { 0x41, 1, 2 }));
            Assert.Empty(DeltaSMS.DecodeSMS(new byte[] { 0xF2, 1, 2 }));

            // Day 0 and month 0 are no date: both channels come back, with no values.
            var bytes = new byte[140];
            bytes[0] = 0xFC;
            var messages = DeltaSMS.DecodeSMS(bytes);
            Assert.Equal(2, messages.Count);
            Assert.All(messages, m => Assert.All(m.DataValues, v => Assert.Equal(0, v)));
        }

        [Fact]
        public void IsBinaryResponse_AcceptsWholeMessagesOnly()
        {
            var bytes = OneChannelMessage(0xF2, 0x01, 0, new byte[6], 0f, 1f, s_TenBitCodes);
            Assert.True(DeltaSMS.IsBinaryResponse(bytes));
            Assert.False(DeltaSMS.IsBinaryResponse(bytes.Take(139).ToArray()));
            Assert.False(DeltaSMS.IsBinaryResponse(new byte[140]));
            Assert.False(DeltaSMS.IsBinaryResponse((byte[])null));

            // The hex text form: two digits a byte, exactly 280 characters.
            var hex = DeltaSMS.ConvertBytesToHexString(bytes);
            Assert.Equal("F201000000", hex.Substring(0, 10));
            Assert.True(DeltaSMS.IsBinaryResponse(hex));
            Assert.False(DeltaSMS.IsBinaryResponse(hex + "00"));
            Assert.False(DeltaSMS.IsBinaryResponse(hex.Substring(2)));
        }

        [Fact]
        public void IsAlarmResponse_NamesTheAlarmType()
        {
            string type;
            Assert.True(DeltaSMS.IsAlarmResponse("dalarm=1,0201", out type));
            Assert.Equal("ALARM", type);
            Assert.True(DeltaSMS.IsAlarmResponse("dALMCLR=1", out type));
            Assert.Equal("ALMCLR", type);
            Assert.True(DeltaSMS.IsAlarmResponse("dCONTROL=2", out type));
            Assert.Equal("CONTROL", type);
            Assert.False(DeltaSMS.IsAlarmResponse("dNAME=Site", out type));
            Assert.Equal(string.Empty, type);
        }

        [Fact]
        public void IsCommandResponse_HandsRepliesToTheLogger()
        {
            var logger = new DeltaLogger();

            Assert.True(DeltaSMS.IsCommandResponse("dNAME=Pump Station", logger));
            Assert.Equal("Pump Station", logger.Config.SiteName);

            // A data reply (dRDA) is taken without the logger; a text without the "d" of a reply never reaches it.
            Assert.True(DeltaSMS.IsCommandResponse("dRDA=1", null, true));
            Assert.False(DeltaSMS.IsCommandResponse("NAME=Other", null));
            Assert.False(DeltaSMS.IsCommandResponse("NAME=Other", null, false));
        }
        #endregion

        #region Alarm wording (job 2)
        /// <summary>
        /// AlarmString loads its file once, in its static constructor, so each step runs in an AppDomain of its own;
        /// a new AppDomain has no entry assembly, so the file is named after the library.
        /// </summary>
        private static string InNewDomain(CrossAppDomainDelegate step)
        {
            var domain = AppDomain.CreateDomain("AlarmString", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(step);
                return (string)domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void SaveCustomPumpWording()
        {
            AlarmString.pump.HighStateText = "Running";
            AlarmString.Save();
        }

        private static void ReadCustomWording()
        {
            AppDomain.CurrentDomain.SetData("result", string.Join(";", AlarmString.Entries.Where(e => e.IsCustom)
                .Select(e => e.AlarmTypeText + ":" + e.HighStateText + "/" + e.LowStateText)));
        }

        [Fact]
        public void AlarmString_SavedWordingIsReadBackOnTheNextLoad()
        {
            // Loads this domain's wording first, so that other tests here never read the file this test writes.
            Assert.NotEmpty(AlarmString.Entries);
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valmebex.Logger.DeltaSeries", "alarmstrings.xml");
            var saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
            try
            {
                if (saved != null)
                    File.Delete(path);

                InNewDomain(SaveCustomPumpWording);

                Assert.True(File.Exists(path));
                Assert.Equal(Resources.String_EventType_Pump + ":Running/" + Resources.String_AlarmMessage_Off, InNewDomain(ReadCustomWording));
            }
            finally
            {
                if (saved != null)
                    File.WriteAllBytes(path, saved);
                else
                {
                    File.Delete(path);
                    if (!Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(path)).Any())
                        Directory.Delete(Path.GetDirectoryName(path));
                }
            }
        }
        #endregion
    }
}
