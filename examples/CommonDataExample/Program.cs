/*
 * Runs one short demonstration of each main job of the common data library, building all its input
 * in memory and printing one numbered line per job. The steps run in order in Main and share few
 * values. The fixed start time T0 anchors the logged blocks and both data reports. The temporary
 * file path built for the configuration round trip is reused as the site node's file in step 6,
 * after that file has been deleted. The SLI configuration is written with GetXMLData and read back
 * with LoadXMLData, so the printed channel shows what survived the round trip.
 */
using System;
using System.IO;
using System.Linq;
using DalleRex.CommonData;
using DalleRex.PhocusSMS.BusinessObjects;
using Valmebex.SLI;
using Result = DalleRex.PhocusSMS.BusinessObjects.DataReportResponseData.SiteWrapper.DataReportResult;

namespace CommonDataExample
{
	/// <summary>
	/// Calls the main jobs of DalleRex.CommonData on data it makes itself and prints the results.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// A fixed start time for steps 3 and 10, so the readings and reports they print don't
		/// depend on the clock.
		/// </summary>
		private static readonly DateTime T0 = new DateTime(2024, 3, 1, 10, 0, 0);

		private static void Main()
		{
			// 1 and 11. An SLI logger configuration, saved to a temporary file and loaded back.
			SLILoggerConfig config = new SLILoggerConfig();
			config.SiteName = "North Reservoir";
			config.SerialNumber = "S100";
			config.LoggerFamily = "SLI";
			config.LoggerDescription = "Level logger";
			config.SiteID = "42";
			ChannelConfig channel = new SLIChannelConfig(config);
			channel.ID = "A1";
			channel.LoggingFunction = LoggingFunctionEnum.Depth;
			// The cast is needed because channel is declared as the base ChannelConfig, while this
			// constructor takes an SLIChannelConfig.
			LoggingFunctionConfig levelConfig = new SLILoggingFunctionConfig((SLIChannelConfig)channel);
			levelConfig.ReadingsType = ReadingsTypeEnum.Average;
			levelConfig.DataUnits = DataUnitsEnum.Metres;
			levelConfig.DataInterval = TimeSpan.FromMinutes(15);
			channel.LoggingFunctions.Add(levelConfig);
			config.Channels.Add(channel);
			string strFile = Path.Combine(Path.GetTempPath(), "CommonDataExample.xml");
			// The file goes to the temp folder under a fixed name, so a second run overwrites the
			// earlier file.
			File.WriteAllText(strFile, config.GetXMLData());
			SLILoggerConfig loaded = new SLILoggerConfig();
			// The configuration is loaded into a fresh object, so what is printed comes only from
			// the file and not from config.
			loaded.LoadXMLData(strFile);
			File.Delete(strFile);
			// The channel is looked up by the ID set above. Printing its runtime type shows which
			// ChannelConfig subclass loading produced.
			ChannelConfig loadedChannel = loaded.GetChannelConfig("A1");
			Console.WriteLine("1/11. Config {0} (site ID {1}): channel {2} is {3}, {4}", loaded.SiteName, loaded.SiteID,
				loadedChannel.ID, loadedChannel.LoggingFunctionDescription, loadedChannel.GetType().Name);

			// 2. Units.
			Console.WriteLine("2. 3.6 m3/h = {0} l/s = {1} Ml/day", DataUnitsType.ConvertUnits(3.6, DataUnitsEnum.CubicMetresPerHour, DataUnitsEnum.LitresPerSecond),
				DataUnitsType.ConvertUnits(3.6, DataUnitsEnum.CubicMetresPerHour, DataUnitsEnum.UnitsMegaLitresPerDay));

			// 3. A logged series of two blocks with a gap.
			LoggingFunction flow = new LoggingFunction("Inflow", "North Reservoir", LoggingFunctionEnum.Flow, ReadingsTypeEnum.Average, DataUnitsEnum.LitresPerSecond, TimeSpan.FromMinutes(15));
			// The first block holds three 15-minute readings, for 10:00, 10:15 and 10:30.
			flow.AddLoggedDataBlock(T0, new double[] { 1, 2, 3 }, DataUnitsEnum.LitresPerSecond);
			// The second block starts an hour after T0, which leaves the 10:45 slot empty. It is
			// given in m3/h: 36 m3/h equals 10 l/s, the channel's units.
			flow.AddLoggedDataBlock(T0.AddHours(1), new double[] { 36 }, DataUnitsEnum.CubicMetresPerHour);
			Console.WriteLine("3. {0}: min {1}, max {2}, average {3}", flow.Name, flow.RangeMin, flow.RangeMax, flow.RangeAverage);

			// 4. Rain gauge tips turned into a derived channel, named from the host's Engineer.Language.
			EventData events = new EventData();
			// Five tips one minute apart, 10:01 to 10:05, are built with Enumerable.Range. The
			// literal 0 before i keeps the minutes two digits wide, which holds only while i is
			// below 10.
			events.LoadXMLData("<PWEML><Site ID=\"North Reservoir\"><EventData Type=\"RainGauge\" Channel=\"A1\" HeightPerTip=\"0.2\">" +
				string.Concat(Enumerable.Range(1, 5).Select(i => "<EventEntry Time=\"01/03/2024 10:0" + i + ":00\" Type=\"ChangeOfState\" State=\"ZeroLowLevel\" />")) +
				"</EventData></Site></PWEML>", EventDataBlockTypes.All);
			LoggingFunction rain = events.CreateDerivedLoggingFunction(TimeSpan.FromMinutes(15), EventDataBlockTypes.RainGauge, "A1");
			double dRain;
			DateTime dtRain;
			// GetFirstReading returns through out parameters, so the value and its time are
			// declared first.
			rain.GetFirstReading(out dRain, out dtRain);
			Console.WriteLine("4. {0}: {1} {2} at {3:HH:mm}", rain.Name, dRain, rain.DataUnits.ToString(true), dtRain);

			// 5. The host's data tree with map coordinates.
			PWObject root = PWObject.Create(ObjectType.Root, "Root", null);
			PWObject group = PWObject.Create(ObjectType.Group, "North", root);
			// Pump2 is created before Pump1, so the printed site list shows the order GetLoggers
			// returns them in.
			PWObject pump2 = PWObject.Create(ObjectType.Site, "Pump2", group);
			PWObject pump1 = PWObject.Create(ObjectType.Site, "Pump1", group);
			PWObject.Create(ObjectType.LoggedData, "Flow", pump1);
			pump1.SetCoordinates(new ValmebexPoint(51.5, -0.3, 0, 0));
			pump2.SetCoordinates(new ValmebexPoint(52.5, -0.1, 0, 0));
			Console.WriteLine("5. Sites {0}; map centre {1}", string.Join(", ", root.GetLoggers().Select(o => o.FullName)), root.GetMapCentre());

			// 6. The node tree.
			GroupNode north = GroupNode.Create("North", null, true);
			// The FileInfo reuses the path of the file deleted in step 1.
			SiteNode site = SiteNode.Create("Pump1", SubGroupNode.Create("Zone1", north, false), false, new FileInfo(strFile));
			LoggedDataNode level = LoggedDataNode.Create("Level", site, false, null);
			// ChildExists is asked of the group two levels above the logged data node, through the
			// sub group and the site.
			Console.WriteLine("6. Group {0} holds {1} of site {2}: {3}", north.Name, level.Name, site.Name, north.ChildExists(level));

			// 7. Messages through the queue; the repeated one is skipped.
			ThreadMessageQueue<MessageBase> queue = new ThreadMessageQueue<MessageBase>();
			SMSTextMessage sms = new SMSTextMessage("07700900123", "READ A1");
			// The same message object is put twice in a row.
			queue.Put(sms);
			queue.Put(sms);
			queue.Put(new FTPMessage("S100", "LOG", "SLI"));
			Console.WriteLine("7. {0} messages queued; first to {1}: {2}", queue.Count, sms.PhoneNumber, ((SMSTextMessage)queue.Get(false)).Content);

			// 8. The modem activity log of this month.
			ActivityFile.Instance.SaveLog("Pump1", "07700900123", "Example call");
			Console.WriteLine("8. {0} modem log entries this month", ActivityFile.Instance.ModemLogs.Count);

			// 9. The networks in the settings (defaults written on first use).
			Console.WriteLine("9. Networks: {0}", string.Join(", ", new NetworkConfig().GetNetworks().Select(n => n.Text)));

			// 10. An SMS data report merged with a later one, by day.
			DataReportResponseData report = new DataReportResponseData("Pump1", "07700900123", new[] { new Result(T0, 10, 1, false) }, T0, "3.6", false, 20);
			// The later report holds one result two hours after T0 on the same day and one on the
			// next day, with a later start time and new values.
			report.Update(new DataReportResponseData("Pump1", "07700900123", new[] { new Result(T0.AddHours(2), 11, 1, false), new Result(T0.AddDays(1), 12, 1, false) }, T0.AddDays(1), "3.5", false, 18));
			Console.WriteLine("10. {0} from {1:d}: CNV {2}", report.FullDescription, report.StartDate, string.Join(", ", report.Site.DataReportResults.Select(r => r.CNV)));
		}
	}
}
