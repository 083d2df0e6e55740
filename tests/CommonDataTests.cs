/*
 * Tests for the common logged-data library, in four areas. A logger configuration is saved to a
 * temporary XML file and loaded back, with its change tracking checked. Units are converted and
 * parsed, their defaults are kept, and reading interval text is read and written. Time series are
 * built from logged data blocks and read through the first/next reading cursor. Event logs are
 * parsed from XML and turned into state and derived channels. Each test builds its own objects
 * from the fixed time T0, while ReadAll, Readings and DoubleComparer turn series into arrays and
 * compare them within a tolerance. The units test and the file test put back the shared default
 * and delete their temporary folder in finally blocks.
 */
using System;
using System.Collections;
using System.IO;
using DalleRex.CommonData;
using Xunit;

// The tests share the settings file of the ConfigFile stand-in and Mono's WinForms: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeltaSeries.Tests
{
	/// <summary>
	/// Part 001 (DalleRex.CommonData).
	/// </summary>
	public class CommonDataTests
	{
		/// <summary>
		/// Base time for every series built here; the event-log XML below writes its times as text
		/// at this instant and its neighbours, so StartDate, EndDate and derived readings can be
		/// checked against offsets from T0.
		/// </summary>
		private static readonly DateTime T0 = new DateTime(2024, 3, 1, 10, 0, 0);

		#region Logger configuration (job 1)
		[Fact]
		public void LoggerConfig_SavedFileLoadsBackTheSameConfigurationWithItsChangesTracked()
		{
			// One site with one flow channel, one average logging function and one threshold event
			// is built in memory; each child takes its parent in its constructor and is then added
			// to the parent's collection.
			LoggerConfig objConfig = new LoggerConfig("North Reservoir");
			objConfig.SerialNumber = "DS1234";
			objConfig.LoggerFamily = "DeltaSeries";
			objConfig.LoggerDescription = "Delta logger";
			objConfig.SiteID = "42";
			objConfig.Notes = "Valve chamber";
			ChannelConfig objChannel = new ChannelConfig(objConfig);
			objChannel.ID = "D1a";
			objChannel.Description = "Inlet flow";
			objChannel.LoggingFunction = LoggingFunctionEnum.Flow;
			LoggingFunctionConfig objFunction = new LoggingFunctionConfig(objChannel);
			objFunction.ReadingsType = ReadingsTypeEnum.Average;
			objFunction.DataUnits = DataUnitsEnum.CubicMetresPerHour;
			objFunction.DataInterval = TimeSpan.FromMinutes(15);
			// The four values after the setup type come back as HighThreshold, LowThreshold,
			// Deadband and Alarm in that order, as the assertion after loading checks.
			objFunction.Events.Add(new EventConfig(objFunction, EventSetupType.OutsideThresholds, 12.5, 1.25, 0.5, true));
			objChannel.LoggingFunctions.Add(objFunction);
			objConfig.Channels.Add(objChannel);

			string strFolder = NewTempFolder();
			try
			{
				// The loaded copy reports this same path as its FileName, and the later saves
				// write back to it.
				objConfig.FileName = Path.Combine(strFolder, "site.xml");
				File.WriteAllText(objConfig.FileName, objConfig.GetXMLData());

				LoggerConfig objLoaded = new LoggerConfig();
				// LoadXMLData takes a path and returns whether loading worked, so it is asserted
				// before any property is read.
				Assert.True(objLoaded.LoadXMLData(objConfig.FileName));
				Assert.Equal(new[] { "North Reservoir", "DS1234", "DeltaSeries", "Delta logger", "42", "Valve chamber" },
					new[] { objLoaded.SiteName, objLoaded.SerialNumber, objLoaded.LoggerFamily, objLoaded.LoggerDescription, objLoaded.SiteID, objLoaded.Notes });
				// ConfigVersion is not set above, so the value checked here is the one the save
				// writes into the file.
				Assert.Equal(1.05, objLoaded.ConfigVersion);
				// The channel is asked for as "d1a" though it was saved as "D1a", so lookup by ID
				// ignores letter case.
				ChannelConfig objChannelLoaded = objLoaded.GetChannelConfig("d1a");
				Assert.Equal("Inlet flow", objChannelLoaded.Description);
				Assert.Equal(LoggingFunctionEnum.Flow, objChannelLoaded.LoggingFunction);
				// A channel's logging functions are looked up by their readings type.
				LoggingFunctionConfig objFunctionLoaded = objChannelLoaded.GetLoggingFunctionConfig(ReadingsTypeEnum.Average);
				Assert.Equal(DataUnitsEnum.CubicMetresPerHour, objFunctionLoaded.DataUnits.DataUnitsEnum);
				Assert.Equal(TimeSpan.FromMinutes(15), objFunctionLoaded.DataInterval);
				EventConfig objEvent = objFunctionLoaded.Events.Item(0);
				Assert.Equal(new object[] { EventSetupType.OutsideThresholds, 12.5, 1.25, 0.5, true },
					new object[] { objEvent.EventType, objEvent.HighThreshold, objEvent.LowThreshold, objEvent.Deadband, objEvent.Alarm });
				// An event keeps the tracker's own ignore list, which skips IsDirty; its null
				// properties stay unchanged.
				objEvent.AcceptChanges();
				// After AcceptChanges the event reports clean, and changing Threshold alone is
				// then enough to list it among the modified properties.
				Assert.False(objEvent.IsDirty);
				objEvent.Threshold = 20;
				Assert.Contains("Threshold", objEvent.GetModifiedProperties());

				// A freshly loaded configuration starts clean, so the change list below holds only
				// the one edit.
				Assert.False(objLoaded.IsDirty);
				objLoaded.Notes = "Moved";
				Assert.Equal(new[] { "Notes" }, objLoaded.GetModifiedProperties());
				// RejectChanges puts back the value held at load and clears the dirty state.
				objLoaded.RejectChanges();
				Assert.Equal("Valve chamber", objLoaded.Notes);
				Assert.False(objLoaded.IsDirty);
				// Setting a loaded string to null counts as a change like any other new value.
				objLoaded.SiteID = null;
				Assert.Equal(new[] { "SiteID" }, objLoaded.GetModifiedProperties());

				// Logging functions and channels removed from the configuration are removed from
				// the file too.
				objLoaded.GetChannelConfig("d1a").LoggingFunctions.Clear();
				// The file is saved over and loaded into a new object. The empty function list
				// shows that the save wrote the cleared list and did not merge it with the old
				// file.
				File.WriteAllText(objLoaded.FileName, objLoaded.GetXMLData());
				LoggerConfig objReloaded = new LoggerConfig();
				Assert.True(objReloaded.LoadXMLData(objLoaded.FileName));
				Assert.Empty(objReloaded.GetChannelConfig("d1a").LoggingFunctions);
				objLoaded.Channels.Clear();
				File.WriteAllText(objLoaded.FileName, objLoaded.GetXMLData());
				// Reloading into the same object after the channel list was saved empty gives no
				// channels back.
				Assert.True(objLoaded.LoadXMLData(objLoaded.FileName));
				Assert.Empty(objLoaded.Channels);
			}
			finally
			{
				// The temporary folder and its XML are deleted whether or not an assertion failed.
				Directory.Delete(strFolder, true);
			}
		}
		#endregion

		#region Units (job 2)
		[Fact]
		public void DefaultUnits_AreKeptInTheSettingsFile()
		{
			// The stored default is read first, with Unknown as the fallback, so the finally block
			// can restore whatever the shared settings file held before.
			DataUnitsEnum eBefore = DataUnitsType.GetDefaultUnits(LoggingFunctionEnum.Flow, DataUnitsEnum.Unknown);
			try
			{
				DataUnitsType.SetDefaultUnits(LoggingFunctionEnum.Flow, DataUnitsEnum.CubicMetresPerHour);
				Assert.Equal(DataUnitsEnum.CubicMetresPerHour, DataUnitsType.GetDefaultUnits(LoggingFunctionEnum.Flow, DataUnitsEnum.Unknown));
				// Functions without a kept default give back the units they are asked with.
				Assert.Equal(DataUnitsEnum.NTU, DataUnitsType.GetDefaultUnits(LoggingFunctionEnum.Turbidity, DataUnitsEnum.NTU));
			}
			finally
			{
				// Restoring matters because the settings file outlives this test and other tests
				// read it afterwards.
				DataUnitsType.SetDefaultUnits(LoggingFunctionEnum.Flow, eBefore);
			}
		}

		[Fact]
		public void ConvertUnits_GoesThroughTheGroupBaseUnit()
		{
			// 3.6 m³/h is 1 l/s (the flow base unit), which is 0.0864 ML/day; 1000 µS is 1 mS; 0 °C is 273.15 K.
			Assert.Equal(0.0864, DataUnitsType.ConvertUnits(3.6, DataUnitsEnum.CubicMetresPerHour, DataUnitsEnum.UnitsMegaLitresPerDay), 10);
			Assert.Equal(1, DataUnitsType.ConvertUnits(1000.0, DataUnitsEnum.MicroSiemens, DataUnitsEnum.MilliSiemens), 10);
			// Temperature needs an offset and not only a factor: 0 °C must come out as 273.15 K,
			// which no plain scale gives.
			Assert.Equal(273.15, DataUnitsType.ConvertUnits(0.0, DataUnitsEnum.DegreesCentigrade, DataUnitsEnum.DegreesKelvin), 10);
		}

		[Fact]
		public void ConvertUnits_BetweenUnrelatedUnitsKeepsTheReading()
		{
			double dResult;
			// Volts and metres share no group, so TryConvertUnits reports false and hands back the
			// reading unchanged; ConvertUnits returns the same reading without reporting anything.
			Assert.False(DataUnitsType.TryConvertUnits(5.0, DataUnitsEnum.Volts, DataUnitsEnum.Metres, out dResult));
			Assert.Equal(5.0, dResult);
			Assert.Equal(5.0, DataUnitsType.ConvertUnits(5.0, DataUnitsEnum.Volts, DataUnitsEnum.Metres));
			// A NaN reading is refused even between related flow units, and the out value stays
			// NaN.
			Assert.False(DataUnitsType.TryConvertUnits(double.NaN, DataUnitsEnum.LitresPerSecond, DataUnitsEnum.CubicMetresPerHour, out dResult));
			Assert.True(double.IsNaN(dResult));
		}

		[Fact]
		public void ParseUnits_TakesAbbreviationsAndNamesAndEmptyTextOnlyWhenUnitlessIsAllowed()
		{
			// Parse accepts both forms of text that GetDescription gives, in any letter case, as
			// the upper-cased second form shows.
			Assert.Equal(DataUnitsEnum.CubicMetresPerHour, DataUnitsType.Parse(DataUnitsType.GetDescription(DataUnitsEnum.CubicMetresPerHour, true)));
			Assert.Equal(DataUnitsEnum.LitresPerSecond, DataUnitsType.Parse(DataUnitsType.GetDescription(DataUnitsEnum.LitresPerSecond, false).ToUpper()));
			Assert.Equal(DataUnitsEnum.CubicMetresPerHour, DataUnitsType.Parse("M3/H"));
			// Empty text parses to Unitless only when the second argument allows it; without that,
			// empty text throws LoggedDataException just as an unknown word does.
			Assert.Equal(DataUnitsEnum.Unitless, DataUnitsType.Parse("", true));
			Assert.Throws<LoggedDataException>(() => DataUnitsType.Parse(""));
			Assert.Throws<LoggedDataException>(() => DataUnitsType.Parse("furlongs"));
		}

		[Fact]
		public void ReadingInterval_ParsesTheTextItWrites()
		{
			// Parse accepts the full unit word in lower case and the short "sec" form.
			Assert.Equal(ReadingIntervalEnum.ri15min, ReadingInterval.Parse("15 minutes"));
			Assert.Equal(ReadingIntervalEnum.ri30sec, ReadingInterval.Parse("30 sec"));
			// ToString writes the number and a capitalised unit word, and Parse reads that text
			// back to the same interval.
			Assert.Equal("15 Minutes", new ReadingInterval(ReadingIntervalEnum.ri15min).ToString());
			Assert.Equal(ReadingIntervalEnum.ri1day, ReadingInterval.Parse(new ReadingInterval(ReadingIntervalEnum.ri1day).ToString()));
			Assert.Throws<LoggedDataException>(() => ReadingInterval.Parse("15 fortnights"));
			// The available intervals include both given ends and every interval between them, in
			// ascending order.
			Assert.Equal(new[] { ReadingIntervalEnum.ri30min, ReadingIntervalEnum.ri1hour, ReadingIntervalEnum.ri2hour },
				ReadingInterval.GetAvailableReadingIntervals(ReadingIntervalEnum.ri30min, ReadingIntervalEnum.ri2hour));
		}
		#endregion

		#region Logged time series (job 3)
		[Fact]
		public void LoggedSeries_MergesBlocksReadsThemInAnyUnitsAndComesBackFromItsXml()
		{
			// The second block starts two hours on, eight 15-minute intervals after T0, and is
			// given in cubic metres per hour while the function stores litres per second.
			LoggingFunction objFlow = NewFlow(TimeSpan.FromMinutes(15));
			objFlow.AddLoggedDataBlock(T0, new double[] { 1, 2, 3 }, DataUnitsEnum.LitresPerSecond);
			objFlow.AddLoggedDataBlock(T0.AddHours(2), new double[] { 36, 7.2 }, DataUnitsEnum.CubicMetresPerHour);

			double NO = LoggingFunction.NO_VALUE;
			// ReadAll walks the gap between the blocks too. The intervals T0 to T0+30 min hold 1,
			// 2 and 3. The five intervals from T0+45 min to T0+1 h 45 min give NO_VALUE. Then 36
			// and 7.2 m³/h come out as 10 and 2 l/s.
			Assert.Equal(new double[] { 1, 2, 3, NO, NO, NO, NO, NO, 10, 2 }, ReadAll(objFlow));
			// Statistics leave out NO_VALUE: minimum 1, maximum 10, total 1+2+3+10+2 = 18 and
			// average 18/5 = 3.6.
			Assert.Equal(new double[] { 1, 10, 3.6, 18 }, new[] { objFlow.RangeMin, objFlow.RangeMax, objFlow.RangeAverage, objFlow.RangeTotal });
			DateTime dtAt = T0.AddHours(2).AddMinutes(5);
			// With snapping on, a time five minutes into an interval is moved back through the ref
			// argument to that interval's start. The reading is converted to the units asked for,
			// so 10 l/s comes out as 36 m³/h.
			Assert.Equal(36, objFlow.GetReading(ref dtAt, true, DataUnitsEnum.CubicMetresPerHour), 6);
			Assert.Equal(T0.AddHours(2), dtAt);

			LoggingFunction objLoaded = new LoggingFunction();
			// GetXMLData returns a string that LoadXMLData accepts directly. The loaded copy
			// matches by IsEqualTo and also in type, readings type, units and interval.
			Assert.True(objLoaded.LoadXMLData(objFlow.GetXMLData()));
			Assert.True(objLoaded.IsEqualTo(objFlow));
			Assert.Equal(LoggingFunctionEnum.Flow, objLoaded.Type.LoggingFunctionEnum);
			Assert.Equal(ReadingsTypeEnum.Average, objLoaded.ReadingsType.ReadingsTypeEnum);
			Assert.Equal(DataUnitsEnum.LitresPerSecond, objLoaded.DataUnits.DataUnitsEnum);
			Assert.Equal(TimeSpan.FromMinutes(15), objLoaded.DataInterval);

			// Merging into a channel in other units leaves the source's readings as they were.
			LoggingFunction objMerged = new LoggingFunction("Inflow", "North Reservoir", LoggingFunctionEnum.Flow, ReadingsTypeEnum.Average, DataUnitsEnum.CubicMetresPerHour, TimeSpan.FromMinutes(15));
			objMerged.AddLoggedDataBlock(objFlow);
			// The merged block holds 1, 2 and 3 l/s multiplied by 3.6 into m³/h.
			Assert.Equal(new double[] { 3.6, 7.2, 10.8 }, Readings(objMerged, 0));
			Assert.Equal(new double[] { 1, 2, 3 }, Readings(objFlow, 0));

			// Without snapping, a pass from a block's start gives its first reading; a new pass
			// starts where it is asked to, not where the last one stopped.
			double dReading;
			Assert.True(objFlow.GetFirstReading(out dReading, out dtAt, T0, false));
			Assert.Equal(new object[] { 1.0, T0 }, new object[] { dReading, dtAt });
			// Although the earlier pass started at T0, a pass asked to start two hours on, with
			// snapping, begins at that block's first reading, 10 l/s.
			Assert.True(objFlow.GetFirstReading(out dReading, out dtAt, T0.AddHours(2), true));
			Assert.Equal(new object[] { 10.0, T0.AddHours(2) }, new object[] { dReading, dtAt });
		}

		[Fact]
		public void AddLoggedDataBlock_NewReadingsReplaceTheOldOnesTheyCover()
		{
			// With one-minute intervals the three blocks cover minutes 0–2, 10–11 and 20–22 after
			// T0.
			LoggingFunction objFlow = NewFlow(TimeSpan.FromMinutes(1));
			objFlow.AddLoggedDataBlock(T0, new double[] { 1, 1, 1 }, DataUnitsEnum.LitresPerSecond);
			objFlow.AddLoggedDataBlock(T0.AddMinutes(10), new double[] { 2, 2 }, DataUnitsEnum.LitresPerSecond);
			objFlow.AddLoggedDataBlock(T0.AddMinutes(20), new double[] { 3, 3, 3 }, DataUnitsEnum.LitresPerSecond);
			// The first covers the end of the first block, the second wholly encloses the middle one.
			objFlow.AddLoggedDataBlock(T0.AddMinutes(2), new double[] { 4, 4 }, DataUnitsEnum.LitresPerSecond);
			objFlow.AddLoggedDataBlock(T0.AddMinutes(9), new double[] { 5, 5, 5, 5 }, DataUnitsEnum.LitresPerSecond);

			// Minutes 2 and 3 overwrite the last 1 and extend the first block to four readings.
			// Minutes 9 to 12 take in the whole middle block, which becomes four 5s. The block
			// count stays at three.
			Assert.Equal(new double[] { 1, 1, 4, 4 }, Readings(objFlow, 0));
			Assert.Equal(new double[] { 5, 5, 5, 5 }, Readings(objFlow, 1));
			Assert.Equal(3, objFlow.LoggedDataBlockCount);
			// Data from the middle of an interval starts at that interval.
			LoggedDataBlock objPart = ((LoggedDataBlock)objFlow.GetDataBlocks()[2]).GetDataFrom(T0.AddMinutes(21).AddSeconds(30));
			Assert.Equal(T0.AddMinutes(21), objPart.DataStart);
			// A block starting 90 seconds after T0, half way through a one-minute interval, is
			// refused with LoggedDataException.
			Assert.Throws<LoggedDataException>(() => objFlow.AddLoggedDataBlock(T0.AddSeconds(90), new double[] { 6 }, DataUnitsEnum.LitresPerSecond));
		}

		[Fact]
		public void AddLoggedDataBlock_FindsGapsAndValuesWithOrWithoutFillFlags()
		{
			double NO = LoggingFunction.NO_VALUE;
			LoggingFunction objFlow = NewFlow(TimeSpan.FromMinutes(1));
			// A block with one value and one gap sets both flags, while a block of only gaps sets
			// the gap flag without the value flag.
			LoggedDataBlock objMixed = objFlow.AddLoggedDataBlock(T0, new double[] { 1, NO }, DataUnitsEnum.LitresPerSecond);
			// This overload takes the readings as an ArrayList together with a bool array holding
			// one entry per reading.
			LoggedDataBlock objEmpty = objFlow.AddLoggedDataBlock(T0.AddMinutes(10), new ArrayList { NO, NO }, DataUnitsEnum.LitresPerSecond, new[] { true, true });
			// A gap stays a gap when the readings come in other units.
			LoggedDataBlock objConverted = objFlow.AddLoggedDataBlock(T0.AddMinutes(20), new double[] { 36, NO }, DataUnitsEnum.CubicMetresPerHour);
			// 36 m³/h becomes 10 l/s, while NO_VALUE passes through the conversion untouched.
			Assert.Equal(new[] { 10, NO }, (double[])objConverted.DataReadings.ToArray(typeof(double)));

			Assert.Equal(new[] { true, true }, new[] { objMixed.m_bHasGaps, objMixed.m_bHasValues });
			Assert.Equal(new[] { true, false }, new[] { objEmpty.m_bHasGaps, objEmpty.m_bHasValues });
		}

		[Fact]
		public void Statistics_FollowTheReadingsWhenBlocksChange()
		{
			LoggingFunction objFlow = NewFlow(TimeSpan.FromMinutes(1));
			// Minutes 0, 1 and 2 hold 1, 5 and 0, so a zero reading counts as the minimum.
			objFlow.AddLoggedDataBlock(T0, new double[] { 1, 5, 0 }, DataUnitsEnum.LitresPerSecond);
			Assert.Equal(new double[] { 0, 5 }, new[] { objFlow.RangeMin, objFlow.RangeMax });

			// The new readings replace the 5 and the 0.
			objFlow.AddLoggedDataBlock(T0.AddMinutes(1), new double[] { 2, 3 }, DataUnitsEnum.LitresPerSecond);
			// Minutes 1 and 2 now read 2 and 3, so the block reads 1, 2, 3 and both statistics are
			// recomputed from it rather than kept from the replaced values.
			Assert.Equal(new double[] { 1, 3 }, new[] { objFlow.RangeMin, objFlow.RangeMax });
		}

		[Fact]
		public void IsZeroValue_RoundsHalfAtTheFourthPlaceAwayFromZero()
		{
			// 0.00004 rounds to 0.0000 and counts as zero; 0.00005 rounds to 0.0001 and does not.
			Assert.True(LoggingFunction.IsZeroValue(0.00004));
			Assert.False(LoggingFunction.IsZeroValue(0.00005));
		}

		[Fact]
		public void CumulativeTotal_IsADerivedSeriesThatKeepsItsSourceName()
		{
			LoggingFunction objFlow = NewFlow(TimeSpan.FromMinutes(15));
			objFlow.AddLoggedDataBlock(T0, new double[] { 10, 10, 10 }, DataUnitsEnum.LitresPerSecond);

			// The total is built at the same 15-minute interval, in cubic metres, from the l/s
			// readings.
			LoggingFunction objTotal = objFlow.CreateDerivedCumulativeTotalLoggingFunction(TimeSpan.FromMinutes(15), DataUnitsEnum.CubicMetres);
			// Each reading adds 10/24/4.
			Assert.Equal(new[] { 10 / 96.0, 20 / 96.0, 30 / 96.0 }, ReadAll(objTotal), new DoubleComparer());
			Assert.True(objTotal.IsCumulative());
			Assert.Equal("Derived Inflow", objTotal.ShortDescription);
			// A series of maximum readings gives null instead of a total.
			Assert.Null(NewFlow(TimeSpan.FromMinutes(15), ReadingsTypeEnum.Max).CreateDerivedCumulativeTotalLoggingFunction(TimeSpan.FromMinutes(15), DataUnitsEnum.CubicMetres));
		}

		[Fact]
		public void SplitName_FindsTheChannelIdInTheName()
		{
			LoggingFunction objFunction = NewFlow(TimeSpan.FromMinutes(15));
			// A name ending in a letter and a digit yields those two characters.
			objFunction.Name = "LoggerA3";
			Assert.Equal("A3", objFunction.SplitName());
			// A name without such an ending gets its ID from the function type: "D1a" while the
			// type is flow, "A1" once it is pressure.
			objFunction.Name = "Inflow 1";
			Assert.Equal("D1a", objFunction.SplitName());
			objFunction.Type = LoggingFunctionEnum.Pressure;
			Assert.Equal("A1", objFunction.SplitName());
		}
		#endregion

		#region Event log (job 4)
		/// <summary>
		/// Two system entries bracket the log: programmed at T0 minus one hour and read back at T0
		/// plus 30 minutes. The pump block is channel 1 at flow rate 2.0. It switches on at T0 for
		/// 7.5 minutes and again at T0 plus 20 minutes for 5 minutes, with times written day first.
		/// </summary>
		private const string EVENT_LOG =
			"<PWEML xmlns=\"http://www.valmebex.co.uk/dallerex/1.01\"><Site ID=\"North Reservoir\">" +
			"<EventData><EventEntry Time=\"01/03/2024 09:00:00\" Type=\"System\" State=\"LoggerProgrammed\" />" +
			"<EventEntry Time=\"01/03/2024 10:30:00\" Type=\"System\" State=\"LoggerReadBack\" /></EventData>" +
			"<EventData Type=\"Pump\" Channel=\"1\" FlowRate=\"2.0\">" +
			"<EventEntry Time=\"01/03/2024 10:00:00\" Type=\"ChangeOfState\" State=\"OneHighLevel\" />" +
			"<EventEntry Time=\"01/03/2024 10:07:30\" Type=\"ChangeOfState\" State=\"ZeroLowLevel\" />" +
			"<EventEntry Time=\"01/03/2024 10:20:00\" Type=\"ChangeOfState\" State=\"OneHighLevel\" />" +
			"<EventEntry Time=\"01/03/2024 10:25:00\" Type=\"ChangeOfState\" State=\"ZeroLowLevel\" /></EventData>" +
			"</Site></PWEML>";

		[Fact]
		public void EventLog_LoadsSavesAndTurnsPumpEventsIntoChannels()
		{
			EventData objEvents = new EventData();
			// EventDataBlockTypes.All loads every block type. The Site ID attribute becomes
			// SiteName, and the earliest and latest entries set StartDate and EndDate.
			Assert.True(objEvents.LoadXMLData(EVENT_LOG, EventDataBlockTypes.All));
			Assert.Equal("North Reservoir", objEvents.SiteName);
			Assert.Equal(new[] { T0.AddHours(-1), T0.AddMinutes(30) }, new[] { objEvents.StartDate, objEvents.EndDate });
			EventData objReloaded = new EventData();
			// Saving, reloading and saving again must give identical XML text.
			objReloaded.LoadXMLData(objEvents.GetXMLData(), EventDataBlockTypes.All);
			Assert.Equal(objEvents.GetXMLData(), objReloaded.GetXMLData());

			// One reading per event, then the last state again at the read back.
			LoggingFunction objStates = objEvents.CreateNonDerivedLoggingFunction(EventDataBlockTypes.Pump, "1");
			Assert.Equal(LoggingFunctionEnum.ChangeOfState, objStates.Type.LoggingFunctionEnum);
			// The four changes give 1, 0, 1, 0, and the last state is repeated at the read-back
			// time.
			Assert.Equal(new double[] { 1, 0, 1, 0, 0 }, ReadAll(objStates));

			// Flow rate 2.0 for 450 s and 300 s of each 900 s interval; the read back closes the log.
			LoggingFunction objFlow = objEvents.CreateDerivedLoggingFunction(TimeSpan.FromMinutes(15), EventDataBlockTypes.Pump, "1");
			Assert.True(objFlow.IsDerived);
			Assert.Equal(DataUnitsEnum.CubicMetresPerHour, objFlow.DataUnits.DataUnitsEnum);
			// Each reading is the flow rate times the share of the interval the pump was on. The
			// interval that opens at the read back has no on-time, so it reads 0.
			Assert.Equal(new[] { 1.0, 600 / 900.0, 0 }, ReadAll(objFlow), new DoubleComparer());
			// The read back closes the derived channel only; the log itself is unchanged.
			Assert.Equal(objReloaded.GetXMLData(), objEvents.GetXMLData());

			// With no channel given, the block of the type asked for is removed.
			objEvents.GetEventDataBlockEx(EventDataBlockTypes.Alarm, "");
			// The Ex lookup leaves an Alarm block in the log, since the removal then reports true
			// and a plain lookup afterwards returns null.
			Assert.True(objEvents.RemoveEventDataBlock(EventDataBlockTypes.Alarm, ""));
			Assert.Null(objEvents.GetEventDataBlock(EventDataBlockTypes.Alarm, ""));
			// Removing the Alarm block leaves the Generic block in place.
			Assert.NotNull(objEvents.GetEventDataBlock(EventDataBlockTypes.Generic, ""));
		}

		[Fact]
		public void DerivedChannels_RainGaugeCountsTipsAndOverflowPacksSpillsWithSeconds()
		{
			EventData objEvents = new EventData();
			// Tips puts rain gauge tips at 10:01 to 10:05 and 10:16 to 10:17. The overflow block
			// goes high at 10:00 and low at 10:10.
			objEvents.LoadXMLData(
				"<PWEML><Site ID=\"North\"><EventData Type=\"RainGauge\" Channel=\"2\" HeightPerTip=\"0.2\">" +
				Tips("01/03/2024 10:0{0}:00", 1, 5) + Tips("01/03/2024 10:1{0}:00", 6, 7) + "</EventData>" +
				"<EventData Type=\"Overflow\" Channel=\"3\">" +
				"<EventEntry Time=\"01/03/2024 10:00:00\" Type=\"ChangeOfState\" State=\"OneHighLevel\" />" +
				"<EventEntry Time=\"01/03/2024 10:10:00\" Type=\"ChangeOfState\" State=\"ZeroLowLevel\" /></EventData>" +
				"</Site></PWEML>", EventDataBlockTypes.All);

			// 0.2 mm a tip: 5 tips in 15 minutes is 96 mm/day, 2 tips 38.4 mm/day.
			LoggingFunction objRain = objEvents.CreateDerivedLoggingFunction(TimeSpan.FromMinutes(15), EventDataBlockTypes.RainGauge, "2");
			Assert.Equal(DataUnitsEnum.MilliMetresPerDay, objRain.DataUnits.DataUnitsEnum);
			Assert.Equal(new[] { 96, 38.4 }, ReadAll(objRain), new DoubleComparer());
			// One spill, 600 s long: the count in the upper 32 bits, the seconds below.
			LoggingFunction objSpill = objEvents.CreateDerivedLoggingFunction(TimeSpan.FromMinutes(15), EventDataBlockTypes.Overflow, "3");
			Assert.Equal(new double[] { (1L << 32) + 600 }, ReadAll(objSpill));
		}

		[Fact]
		public void DerivedChannel_IntervalsStayOnTheirBoundariesOverManySteps()
		{
			EventData objEvents = new EventData();
			// The events are added in code instead of loaded. The flow rate is then set as text
			// through the block's ExtraParameters.
			objEvents.AddEvent(new ChangeOfStateEventEntry(T0, ChangeOfStateEventState.OneHighLevel, "1", false), EventDataBlockTypes.Pump);
			objEvents.AddEvent(new ChangeOfStateEventEntry(T0.AddSeconds(1000), ChangeOfStateEventState.ZeroLowLevel, "1", false), EventDataBlockTypes.Pump);
			objEvents.GetEventDataBlock(EventDataBlockTypes.Pump, "1").ExtraParameters["FlowRate"] = "1";

			// One reading per second from the first event up to and including the last one.
			LoggingFunction objFlow = objEvents.CreateDerivedLoggingFunction(TimeSpan.FromSeconds(1), EventDataBlockTypes.Pump, "1");
			double[] arReadings = ReadAll(objFlow);
			// 1000 s at one-second intervals gives indexes 0 to 1000. Index 999 covers the last
			// second the pump was on, and index 1000 falls on the off event itself.
			Assert.Equal(1001, arReadings.Length);
			Assert.Equal(new double[] { 1, 1, 0 }, new[] { arReadings[0], arReadings[999], arReadings[1000] });
		}

		[Fact]
		public void EventDataBlock_IsProcessedUnlessMarkedNo()
		{
			EventDataBlock objBlock = new EventDataBlock();
			// IsProcessed is read from the Processed text: "YES" gives true and "NO" gives false.
			objBlock.Processed = "YES";
			Assert.True(objBlock.IsProcessed);
			objBlock.Processed = "NO";
			Assert.False(objBlock.IsProcessed);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Builds the "Inflow" flow series in litres per second that most tests start from; only
		/// the interval and the readings type vary.
		/// </summary>
		private static LoggingFunction NewFlow(TimeSpan tsInterval, ReadingsTypeEnum eReadings = ReadingsTypeEnum.Average)
		{
			return new LoggingFunction("Inflow", "North Reservoir", LoggingFunctionEnum.Flow, eReadings, DataUnitsEnum.LitresPerSecond, tsInterval);
		}

		/// <summary>
		/// Every reading of a series, through its retrieval cursor.
		/// </summary>
		private static double[] ReadAll(LoggingFunction objFunction)
		{
			ArrayList arReadings = new ArrayList();
			double dReading;
			DateTime dtReading;
			// GetFirstReading starts the cursor and GetNextReading moves it on until it returns
			// false; a series with no readings gives an empty array.
			if (objFunction.GetFirstReading(out dReading, out dtReading))
			{
				do
				{
					arReadings.Add(dReading);
				} while (objFunction.GetNextReading(out dReading, out dtReading));
			}
			return (double[])arReadings.ToArray(typeof(double));
		}

		private static double[] Readings(LoggingFunction objFunction, int iBlock)
		{
			// Unlike ReadAll, this returns one block's stored readings in the units it keeps,
			// without the cursor and without the gaps between blocks.
			return (double[])((LoggedDataBlock)objFunction.GetDataBlocks()[iBlock]).DataReadings.ToArray(typeof(double));
		}

		private static string Tips(string strTimeFormat, int iFirst, int iLast)
		{
			string strEntries = "";
			for (int i = iFirst; i <= iLast; i++)
			{
				// Only the last digit of each index, i % 10, goes into the time format, so each
				// call must stay within one ten-minute span.
				strEntries += string.Format("<EventEntry Time=\"" + strTimeFormat + "\" Type=\"ChangeOfState\" State=\"ZeroLowLevel\" />", i % 10);
			}
			return strEntries;
		}

		private static string NewTempFolder()
		{
			// A new GUID per call gives each run its own folder under the system temp path.
			string strFolder = Path.Combine(Path.GetTempPath(), "CommonDataTests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			return strFolder;
		}

		private class DoubleComparer : System.Collections.Generic.IEqualityComparer<double>
		{
			public bool Equals(double x, double y)
			{
				// Two doubles match when they differ by less than 1e-9.
				return Math.Abs(x - y) < 1e-9;
			}

			/// <summary>
			/// Every value hashes alike, so hashing never separates two values that Equals would
			/// match.
			/// </summary>
			public int GetHashCode(double d)
			{
				return 0;
			}
		}
		#endregion
	}
}
