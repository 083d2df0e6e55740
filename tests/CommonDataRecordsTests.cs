/*
 * Exercises the common-data record types through their public behaviour: the object tree and its
 * saved site sections, remote objects that ask a callback for their data, the node tree, messages
 * and the thread message queue, the modem activity log, the network list, the SMS data report
 * merge, the SLI logger configuration and derived channel naming. Each test builds its own
 * objects, but the activity log is a shared singleton and the network tests read and write
 * persisted settings. Those tests reset that state before or after they run, so they do not depend
 * on each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using DalleRex.CommonData;
using DalleRex.PhocusSMS.BusinessObjects;
using Valmebex.SLI;
using Valmebex.Utilities;
using Xunit;
using Result = DalleRex.PhocusSMS.BusinessObjects.DataReportResponseData.SiteWrapper.DataReportResult;

namespace DeltaSeries.Tests
{
	/// <summary>
	/// Part 001 (DalleRex.CommonData): the host's data tree, the node tree, messages, the modem
	/// activity log, the network list, the SMS data report, the SLI flavour and the derived channel's
	/// name (jobs 5–11).
	/// </summary>
	public class CommonDataRecordsTests
	{
		/// <summary>
		/// Builds the smallest site document that the save and load calls accept: a root holding
		/// one Site with an empty LoggerConfig.
		/// </summary>
		private static XmlDocument SiteDocument()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<PWCML><Site ID=\"Pump1\"><LoggerConfig /></Site></PWCML>");
			return doc;
		}

		[Fact]
		public void DataTree_CreateSortsSelectsAndKeepsMapCoordinates()
		{
			PWObject root = PWObject.Create(ObjectType.Root, "Root", null);
			PWObject group = PWObject.Create(ObjectType.Group, "North", root);
			PWObject pump2 = PWObject.Create(ObjectType.Site, "Pump2", group);
			PWObject pump1 = PWObject.Create(ObjectType.Site, "Pump1", group);
			PWObject flow = PWObject.Create(ObjectType.LoggedData, "Flow", pump1);

			// Pump2 was created first, but the children come back as Pump1 then Pump2, so adding a
			// child keeps the list sorted by name.
			Assert.Equal(new[] { pump1, pump2 }, group.Children.Cast<PWObject>());
			// The expected path uses the segment Group for the group node, not its name North.
			Assert.Equal(@"Root\Group\Pump1\Flow", flow.FullName);
			// The sites sit one level below the root, under the group, so GetLoggers searches the
			// whole subtree.
			Assert.Equal(new[] { pump1, pump2 }, root.GetLoggers());
			Assert.Same(pump1, flow.GetAssociatedSite());
			PWObject south = PWObject.Create(ObjectType.Group, "South", root);
			// Setting Parent moves the node: the old group loses it and the new group gains it, as
			// the next two asserts check.
			pump2.Parent = south;
			Assert.Equal(new[] { pump1 }, group.Children.Cast<PWObject>());
			Assert.Equal(new[] { pump2 }, south.Children.Cast<PWObject>());

			pump1.SetCoordinates(new ValmebexPoint(51.5, -0.3, 10, 20));
			pump2.SetCoordinates(new ValmebexPoint(52.5, -0.1, 0, 0));
			// The centre is the mean of the two sites: latitude (51.5 + 52.5) / 2 = 52.0 and
			// longitude (-0.3 + -0.1) / 2 = -0.2.
			ValmebexPoint centre = root.GetMapCentre();
			Assert.Equal(52.0, centre.m_latitude, 9);
			Assert.Equal(-0.2, centre.m_longitude, 9);

			XmlDocument doc = SiteDocument();
			pump1.OnSave(doc);
			// A new object with no parent reads back all four coordinate values, including the
			// screen position, from the document alone.
			PWObject loaded = PWObject.Create(ObjectType.Site, "Pump1", null);
			loaded.OnLoad(doc);
			ValmebexPoint point = loaded.GetCoordinates();
			Assert.Equal(new object[] { 51.5, -0.3, 10, 20 }, new object[] { point.m_latitude, point.m_longitude, point.m_screenX, point.m_screenY });
		}

		[Fact]
		public void ChildExists_IsFalseOnAFreshNodeAndSearchesTheWholeSubtree()
		{
			PWObject root = PWObject.Create(ObjectType.Root, "Root", null);
			PWObject site = PWObject.Create(ObjectType.Site, "Pump1", null);
			// A root with no children yet answers false here and null from SelectChild.
			Assert.False(root.ChildExists(site));
			Assert.Null(root.SelectChild(o => true));

			PWObject group = PWObject.Create(ObjectType.Group, "North", root);
			// Flow is two levels below the root, so the true result shows that ChildExists looks
			// past direct children.
			PWObject flow = PWObject.Create(ObjectType.LoggedData, "Flow", PWObject.Create(ObjectType.Site, "Pump2", group));
			Assert.True(root.ChildExists(flow));
			Assert.False(root.ChildExists(site));
		}

		[Fact]
		public void SiteProperties_ReplaceTheSectionOnSaveAndRoundTripAmpersands()
		{
			XmlDocument doc = SiteDocument();
			PWObject.SaveSiteProperties(doc, new Dictionary<string, string> { { "Owner", "Old" } }, "Contact", false);
			// Saving the same section a second time replaces it rather than adding to it, so only
			// one entry is loaded back, and the ampersand survives the round trip.
			PWObject.SaveSiteProperties(doc, new Dictionary<string, string> { { "Owner", "Smith & Sons" } }, "Contact", false);

			Assert.Single(PWObject.BaseLoadProperties(doc, "Contact", false));
			Assert.Equal("Smith & Sons", PWObject.LoadProperties(doc, "Contact", false)["Owner"]);
			// A section name with no element in the document gives null.
			Assert.Null(PWObject.LoadProperties(doc, "Missing", true));
			doc.DocumentElement.AppendChild(doc.CreateElement("Elsewhere"));
			// An element that exists but was never written as a properties section also gives
			// null.
			Assert.Null(PWObject.LoadProperties(doc, "Elsewhere", true));

			// A site without coordinates removes the saved section.
			PWObject site = PWObject.Create(ObjectType.Site, "Pump1", null);
			site.SetCoordinates(new ValmebexPoint(1, 2, 0, 0));
			site.OnSave(doc);
			// Saving with null coordinates removes the section the earlier save wrote, so the
			// static loader then finds nothing.
			site.SetCoordinates(null);
			site.OnSave(doc);
			Assert.Null(ValmebexPoint.OnLoad(doc));
		}

		/// <summary>
		/// Test callback whose answers reveal what the remote object asked for: the object's name
		/// joined to the data type, its data source, and data present only for LogData.
		/// </summary>
		private class Callback : IRemoteCallback
		{
			public object GetData(RemotePWObject objRemote, DataTypes eDataType)
			{
				return objRemote.Name + ":" + eDataType;
			}

			public ArrayList GetDataCollection(RemotePWObject objRemote, DataTypes eDataType)
			{
				return new ArrayList { objRemote.DataSource };
			}

			public bool ContainsData(RemotePWObject objRemote, DataTypes eDataType)
			{
				return eDataType == DataTypes.LogData;
			}
		}

		[Fact]
		public void RemoteObject_AsksTheCallbackAndSnapsTheSelectionIntoItsData()
		{
			Callback callback = new Callback();
			RemotePWObject site = new RemotePWObject(callback, ObjectType.Site, "Pump1", null, "modem");
			// The last constructor argument becomes the object's DataSource, which the callback
			// returns as the single collection item.
			RemotePWObject events = new RemotePWObject(callback, ObjectType.EventData, EventDataBlockTypes.Pump, "Events", site, "file");

			Assert.True(site.ChildExists(events));
			// LongName is built from the parent site's name and this object's name.
			Assert.Equal("(R) Pump1 - Events", events.LongName);
			Assert.Equal("Events:AllEvents", events.Data(DataTypes.AllEvents));
			Assert.Equal("file", events.DataCollection(DataTypes.Pump)[0]);
			Assert.True(events.ContainsData(DataTypes.LogData));
			Assert.False(events.ContainsData(DataTypes.Pump));

			events.DataStart = new DateTime(2024, 3, 1);
			events.DataEnd = new DateTime(2024, 3, 31);
			// Both selected values lie outside the data range, and each falls back to its own
			// bound. The late start becomes DataStart and the early end becomes DataEnd, rather
			// than each moving to the nearest edge.
			events.SelectedDataStart = new DateTime(2024, 4, 15);
			events.SelectedDataEnd = new DateTime(2024, 2, 1);
			Assert.Equal(new DateTime(2024, 3, 1), events.SelectedDataStart);
			Assert.Equal(new DateTime(2024, 3, 31), events.SelectedDataEnd);
			// A value inside the range is kept as given.
			events.SelectedDataStart = new DateTime(2024, 3, 10);
			Assert.Equal(new DateTime(2024, 3, 10), events.SelectedDataStart);
		}

		[Fact]
		public void NodeTree_CreateMakesEachNodeKindUnderItsParent()
		{
			FileInfo file = new FileInfo(Path.Combine(Path.GetTempPath(), "Pump1.xml"));
			// The third argument sets IsExpanded. Create also links each node under the parent it
			// is given.
			GroupNode group = GroupNode.Create("North", null, true);
			SubGroupNode zone = SubGroupNode.Create("Zone1", group, false);
			SiteNode site = SiteNode.Create("Pump1", zone, false, file);
			EventNode events = EventNode.Create("Events", site, false, file);
			LoggedDataNode flow = LoggedDataNode.Create("Flow", site, false, file);

			Assert.Equal(new[] { ObjectType.Group, ObjectType.SubGroup, ObjectType.Site, ObjectType.EventData, ObjectType.LoggedData },
				new BaseNode[] { group, zone, site, events, flow }.Select(n => n.Type).ToArray());
			Assert.True(group.IsExpanded);
			Assert.Same(site, flow.Parent);
			Assert.Same(file, events.FileLocation);
			// A site created without an ID reports an empty string, not null.
			Assert.Equal("", site.SiteID);
			Assert.True(group.ChildExists(flow));
			Assert.True(group.ChildExists(events));
		}

		[Fact]
		public void NodeTree_ANodeOfTheSameNameAndKindIsNotAddedTwice()
		{
			GroupNode group = GroupNode.Create("North", null, false);
			SiteNode first = SiteNode.Create("Pump1", group, false, null);
			// Creating a second site with the same name and kind under the same parent does not
			// add a second entry.
			SiteNode twin = SiteNode.Create("Pump1", group, false, null);
			EventNode other = EventNode.Create("Pump1", group, false, null);

			Assert.NotSame(first, twin);
			// AddChild refuses the twin, yet RemoveChild accepts it and removes the entry that
			// first holds. Children are therefore matched by name and kind, not by reference.
			Assert.False(group.AddChild(twin));
			Assert.True(group.RemoveChild(twin));
			Assert.False(group.ChildExists(first));
			// The event node shares the name but is a different kind, so it stays.
			Assert.True(group.ChildExists(other));
		}

		[Fact]
		public void Messages_CarryTheirContentAndTheQueueSkipsDuplicates()
		{
			SMSTextMessage text = new SMSTextMessage("07700900123", "READ A1");
			SMSBinaryMessage binary = new SMSBinaryMessage("07700900124", new byte[] { 1, 2, 3 });
			// The content is passed as bytes and read back as text, with a size of 2.
			FTPMessage ftp = new FTPMessage("1234", new byte[] { 0x68, 0x69 }, "Delta", FTPMessage.FtpDataType.LoggedData, "in", "out", "ALM");
			Assert.Equal("07700900123", text.PhoneNumber.ToString());
			Assert.Equal("READ A1", text.Content);
			Assert.Equal(new byte[] { 1, 2, 3 }, binary.Content);
			Assert.Equal(new object[] { "hi", 2, "out" }, new object[] { ftp.Content, ftp.Size, ftp.Destination });

			List<MessageBase> sent = new List<MessageBase> { text, binary };
			SendMessagesArgs<MessageBase> args = new SendMessagesArgs<MessageBase>(sent);
			// Clearing the source list after building the arguments leaves args.Messages
			// unchanged, so the arguments keep their own copy.
			sent.Clear();
			Assert.Equal(new MessageBase[] { text, binary }, args.Messages);

			ThreadMessageQueue<MessageBase> queue = new ThreadMessageQueue<MessageBase>();
			queue.Put(text);
			queue.Put(ftp);
			// Putting the same message again is ignored, so the count stays at 2.
			queue.Put(text);
			Assert.Equal(2, queue.Count);
			// Peek leaves the head in place, so the following Get returns the same message, in
			// first-in, first-out order.
			Assert.Same(text, queue.Peek(false));
			Assert.Same(text, queue.Get(false));
			Assert.Same(ftp, queue.Get(true));
			// A non-blocking Get on an empty queue returns null instead of waiting.
			Assert.Null(queue.Get(false));
			// Unlike a repeated message, null is queued and counted.
			queue.Put(null);
			queue.Put(text);
			Assert.Equal(2, queue.Count);
		}

		[Fact]
		public void Queue_ABlockingGetWakesOnPutAndOnDispose()
		{
			ThreadMessageQueue<string> queue = new ThreadMessageQueue<string>();
			Thread writer = new Thread(() => { Thread.Sleep(50); queue.Put("late"); });
			writer.Start();
			// The blocking Get waits about 50 ms until the writer thread puts a value.
			Assert.Equal("late", queue.Get(true));
			writer.Join();

			Thread closer = new Thread(() => { Thread.Sleep(50); queue.Dispose(); });
			closer.Start();
			// Disposing the queue wakes the blocked Peek, which then returns null. A Put after
			// disposal is dropped, as the count of 0 shows.
			Assert.Null(queue.Peek(true));
			closer.Join();
			queue.Put("ignored");
			Assert.Equal(0, queue.Count);
		}

		[Fact]
		public void ActivityLog_SaveLogKeepsTheEntryInMemoryAndInTheMonthFile()
		{
			ActivityFile log = ActivityFile.Instance;
			// The log is a process-wide singleton backed by a file, so it is emptied first to make
			// the single-entry asserts hold.
			log.DeleteLog();
			ModemActivityLog added = null;
			ActivityFile.LogAddedHandler handler = (sender, entry) => added = entry;
			log.LogAdded += handler;
			try
			{
				log.SaveLog("Pump1", "07700900123", "Dialled");
			}
			finally
			{
				// The handler is removed in finally so the shared singleton does not keep a
				// reference to this test.
				log.LogAdded -= handler;
			}

			Assert.Same(added, Assert.Single(log.ModemLogs));
			Assert.Equal(new object[] { "Pump1", "07700900123", "Dialled", enActivityMessage.Normal },
				new object[] { added.SiteName, added.PhoneNumber, added.Description, added.Activity });
			// Entries are written to a file named after the current month and year under local
			// application data. The test rebuilds that path to check the saved element.
			string strMonthFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				"Valmebex", "DalleRex.CommonData", DateTime.Now.ToString("MMyyyy") + ".modem.log.xml");
			XmlDocument file = new XmlDocument();
			file.Load(strMonthFile);
			XmlElement saved = (XmlElement)Assert.Single(file.GetElementsByTagName("Log").Cast<XmlNode>());
			Assert.Equal("Pump1", saved.GetAttribute("Site"));
			Assert.Equal("Dialled", saved.InnerText);

			// DeleteLog clears both the in-memory list and the Log elements in the month file.
			log.DeleteLog();
			Assert.Empty(log.ModemLogs);
			file.Load(strMonthFile);
			Assert.Empty(file.GetElementsByTagName("Log").Cast<XmlNode>());
		}

		[Fact]
		public void NetworkList_WritesTheDefaultsWhenTheSettingsHaveNone()
		{
			// A Total of 0 makes the next NetworkConfig write the four default networks, after
			// which the stored Total reads back as 4.
			new ConfigFile().SetString("Network", "Total", "0");
			NetworkConfig networks = new NetworkConfig();

			Assert.Equal(new[] { "02", "Orange", "Vodafone", "T-Mobile" }, networks.GetNetworks().Select(n => n.Name));
			// One number can match more than one network: two of the four defaults match this one.
			Assert.Equal(new[] { "02", "T-Mobile" }, networks.FindByNumber("00447717989012").Select(n => n.Name));
			// Text is the network name followed by its number in parentheses.
			Assert.Equal("Vodafone(23533420141500)", networks.FindByName("Vodafone").Text);
			Assert.Equal(4, new ConfigFile().GetInteger("Network", "Total", 0));
		}

		[Fact]
		public void NetworkList_ReadsStoredNetworksWithoutWritingDefaults()
		{
			ConfigFile settings = new ConfigFile();
			settings.SetString("Network", "Total", "2");
			settings.SetString("Network/Network1", "Name", "Alpha");
			settings.SetString("Network/Network1", "Number", "111");
			settings.SetString("Network/Network2", "Name", "Beta");
			// Both stored networks share one number, and FindByNumber returns both.
			settings.SetString("Network/Network2", "Number", "111");
			try
			{
				NetworkConfig networks = new NetworkConfig();
				Assert.Equal(new[] { "Alpha", "Beta" }, networks.Cast<NetworkConfig.Network>().Select(n => n.Name));
				Assert.Equal(2, networks.FindByNumber("111").Length);
				Assert.Null(networks.FindByName("Orange"));
			}
			finally
			{
				// The next NetworkConfig writes the defaults again.
				new ConfigFile().SetString("Network", "Total", "0");
			}
		}

		/// <summary>
		/// Builds a report for a fixed site and phone number with the given report time, battery
		/// reading and results.
		/// </summary>
		private static DataReportResponseData Report(DateTime dtReport, string strBattery, params Result[] results)
		{
			return new DataReportResponseData("Pump1", "07700900123", results, dtReport, strBattery, false, 20);
		}

		[Fact]
		public void DataReport_UpdateMergesByDayAndKeepsExistingReadingsAndComments()
		{
			DataReportResponseData report = Report(new DateTime(2024, 3, 7, 9, 0, 0), "3.6",
				new Result(new DateTime(2024, 3, 7, 8, 0, 0), 30, 3, false),
				new Result(new DateTime(2024, 3, 5, 8, 0, 0), 10, 1, false));
			report.SetCNVComment(new DateTime(2024, 3, 5), "checked");

			// The update's reading for the 5th (99) is dropped because that day already has one
			// (10). Of the two readings for the 6th only the first (20) is added. The result is
			// one reading per day, sorted by date: 10, 20, 30.
			report.Update(Report(new DateTime(2024, 3, 8, 9, 0, 0), "3.5",
				new Result(new DateTime(2024, 3, 5, 12, 0, 0), 99, 9, true),
				new Result(new DateTime(2024, 3, 6, 8, 0, 0), 20, 2, false),
				new Result(new DateTime(2024, 3, 6, 20, 0, 0), 21, 2, false)));

			Assert.Equal(new[] { 10, 20, 30 }, report.Site.DataReportResults.Select(r => (int)r.CNV));
			// Comments are looked up by day, so a late time on the 5th still finds the comment set
			// for that day. A day with no comment gives an empty string.
			Assert.Equal("checked", report.GetCNVComment(new DateTime(2024, 3, 5, 23, 0, 0)));
			Assert.Equal("", report.GetCNVComment(new DateTime(2024, 3, 9)));
			Assert.Equal(new DateTime(2024, 3, 5, 8, 0, 0), report.StartDate);
			// The battery voltage comes from the incoming report.
			Assert.Equal("3.5", report.Site.BatteryVoltage);
			Assert.Equal("Data Report", report.FullDescription);
			report.FileVersion = 1;
			// With FileVersion 1 the description gains the report date, taken from the update's
			// report time on the 8th.
			Assert.Equal("Data Report 08-03-24", report.FullDescription);
			// A report with no results has a StartDate of zero ticks.
			Assert.Equal(new DateTime(0), Report(DateTime.Now, "3.6").StartDate);
		}

		private const string SLI_CONFIG =
			"<PWCML xmlns=\"http://www.loggerware.example/dallerex/1.05\"><Site ID=\"Pump1\">" +
			"<LoggerConfig SerialNumber=\"S100\" LoggerFamily=\"SLI\" LoggerDescription=\"Level logger\" SiteID=\"42\">" +
			"<SLI SiteID=\"42\" /><Channels><Channel id=\"A1\" Description=\"Level\" SensorName=\"L1\" MeasurementType=\"Depth\">" +
			"<LoggingFunctions><LoggingFunction Type=\"Average\" MeasUnits=\"m\" Interval=\"900\" /></LoggingFunctions>" +
			"</Channel></Channels></LoggerConfig></Site></PWCML>";

		[Fact]
		public void SLIConfig_LoadsAndSavesOneSiteIdAndMakesItsOwnChannels()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(SLI_CONFIG);
			SLILoggerConfig config = new SLILoggerConfig();
			Assert.True(config.LoadXMLData(doc));

			Assert.Equal("42", config.SiteID);
			// Loading builds SLI-specific channel and logging-function objects, not the base
			// types.
			ChannelConfig channel = Assert.IsType<SLIChannelConfig>(Assert.Single(config.Channels.Cast<ChannelConfig>()));
			Assert.IsType<SLILoggingFunctionConfig>(Assert.Single(channel.LoggingFunctions.Cast<LoggingFunctionConfig>()));
			// The interval of 900 seconds is read as 15 minutes.
			Assert.Equal(TimeSpan.FromMinutes(15), ((LoggingFunctionConfig)channel.LoggingFunctions[0]).DataInterval);

			config.SiteID = "43";
			XmlDocument saved = config.CreateXmlDoc();
			Assert.Equal("43", ((XmlElement)saved.GetElementsByTagName("LoggerConfig")[0]).GetAttribute("SiteID"));
			// The site ID is written both on LoggerConfig and on the SLI element.
			Assert.Equal("43", ((XmlElement)saved.GetElementsByTagName("SLI")[0]).GetAttribute("SiteID"));

			// A file whose SLI section is nested deeper, which loading accepts, gets its own on save.
			string file = Path.GetTempFileName();
			try
			{
				// The SLI element is wrapped one level deeper, and loading still finds it.
				File.WriteAllText(file, SLI_CONFIG.Replace("<SLI SiteID=\"42\" />", "<Old><SLI SiteID=\"42\" /></Old>"));
				Assert.True(config.LoadXMLData(file));
				config.SiteID = "43";
				File.WriteAllText(file, config.GetXMLData());
				// After saving, the file loads back with the new ID, so the save wrote an SLI
				// section of its own.
				Assert.True(config.LoadXMLData(file));
				Assert.Equal("43", config.SiteID);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void DerivedChannel_IsNamedWithTheLibraryWordsWhenTheHostHasNoLanguageResources()
		{
			LoggingFunction function = new LoggingFunction();
			function.PopulateDerivedLoggingFunction(new EventData(), "Pump1", "A1", TimeSpan.FromMinutes(15),
				EventDataBlockTypes.RainGauge, new DateTime(2024, 3, 1), new DateTime(2024, 3, 2));

			// The derived name joins the channel ID to words for the block type, and the function
			// is marked as derived.
			Assert.Equal("A1 Rain Gauge", function.Name);
			Assert.True(function.IsDerived);
		}
	}
}
