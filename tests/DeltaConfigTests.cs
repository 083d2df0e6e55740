/*
 * Tests for the logger configuration library. They cover file commands (alarm and control output
 * descriptions, sync script, depth tables, text files) and the directory listing and RMDIR
 * commands, each written as text and parsed back from replies with typed error reports. They also
 * cover DeltaConfig objects built through DeltaManager.CreateNewLogger. Most command tests go
 * through Reread, which renders a command with ToString and parses that text into a fresh
 * instance. The configuration tests check channel layout and shadow links, command lists by phase
 * and version, change tracking and clones, and SMS compression. They also check auto-zero against
 * a scripted USBDevice, the site XML round trip, and report rows looked up through the reporting
 * resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Xml;
using DalleRex.CommonData;
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Enumerations;
using Valmebex.Logger.DeltaSeries.Fields;
using Xunit;

namespace DeltaSeries.Tests
{
    /// <summary>
    /// Part 003's configuration jobs: SD-card file commands, directory listing, 002's RMDIR, the
    /// logger configuration built in code, its command lists and its site XML.
    /// </summary>
    public class DeltaConfigTests
    {
        /// <summary>
        /// Every configuration comes from CreateNewLogger with two digital channels, a modem and
        /// one analogue slot per capability given; the layout test shows that a NotSupported slot
        /// leaves its number unused.
        /// </summary>
        private static DeltaConfig NewConfig(string type, params AnalogueChannelCapability[] analogue)
        {
            var args = new NewLoggerArguments
            {
                SiteName = "Pump Station", SerialNumber = "D123", PhoneNumber = "0700",
                LoggerType = new DeltaLoggerType { Name = type, HasModem = true, DigitalChannelCount = 2, AnalogueChannels = analogue }
            };
            // Only the Config of the created logger is kept.
            return new DeltaManager(new DeltaProperties(), false).CreateNewLogger(args).Config;
        }

        /// <summary>
        /// Renders the source with its default ToString, parses that text into target and fails the
        /// test if Parse returns false. Target is returned so its fields can be read in one
        /// expression.
        /// </summary>
        private static T Reread<T>(T source, T target) where T : DeltaCommand
        {
            Assert.True(target.Parse(source.ToString()));
            return target;
        }

        /// <summary>
        /// Report rows are compared against strings from the library's own reporting resources, so
        /// the expected text follows whatever culture the ResourceManager picks.
        /// </summary>
        private static readonly ResourceManager Reporting = new ResourceManager("Valmebex.Logger.DeltaSeries.ReportingResources", typeof(DeltaConfig).Assembly);

        private static string Rep(string key)
        {
            return Reporting.GetString(key);
        }

        [Fact]
        public void FileCommands_DescriptionsReadBackWhatTheyWrite()
        {
            var index = new ChannelIndex(1, ChannelType.Digital, SubChannel.A);
            var alarm = new AlarmDescriptions(index) { ChannelDescription = "Flow", HighStateDescription = "High", LowStateDescription = "Low" };
            // Descriptions for digital channel 1, sub-channel A come back unchanged from the
            // command's text.
            var read = Reread(alarm, new AlarmDescriptions(index));
            Assert.Equal(new[] { "Flow", "High", "Low" }, new[] { read.ChannelDescription, read.HighStateDescription, read.LowStateDescription });
            // The standard output form is a file read request naming the channel's description
            // file under the config folder.
            Assert.Equal("#FREAD,\\Config\\ALM0201.TXT", alarm.ToString(CommandFormat.StandardOutput));

            var control = new ControlOutputDescriptions();
            // ParseContent takes the eight descriptions one per CRLF line, and GetFileContents
            // writes them back identically in the USB encoding.
            Assert.True(control.ParseContent("Now\r\nTimed\r\nQty\r\nEH\r\nEL\r\nCH\r\nCL\r\nReg"));
            Assert.Equal("Now\r\nTimed\r\nQty\r\nEH\r\nEL\r\nCH\r\nCL\r\nReg", USBDevice.Encoding.GetString(control.GetFileContents()));
            var log = new ControlOutputDataFile("\\DATA\\CO.TXT");
            log.ParseContent("01/02/2024 10:00,1,Q\r\n01/02/2024 11:00,1,EH\r\n01/02/2024 12:00,1,X");
            // SetDescriptions swaps each log entry's code for the matching description, so "Q"
            // becomes "Qty"; the code "X" has no match and keeps its text.
            control.SetDescriptions(log);
            Assert.Equal(new[] { "Qty", "EH", "X" }, log.Data.Select(e => e.Description));
        }

        [Fact]
        public void FileCommands_ScriptTablesAndText_RoundTrip()
        {
            var script = new GPRSSyncScript("#", "d");
            script.URL.Value = "sync.example.com/in/data.php";
            script.Port.Value = 8080;
            // Both the URL and the port come back from the script's text.
            var readScript = Reread(script, new GPRSSyncScript("#", "d"));
            Assert.Equal("sync.example.com/in/data.php", readScript.URL.Value);
            Assert.Equal(8080, readScript.Port.Value);

            // The channel number passed to the constructor goes into FilePath. The depth range,
            // the entry count and the CRLF-separated entries come back from the text.
            var add = new ADDFileCommand(3) { MinimumDepth = 0.5f, MaximumDepth = 2.25f, NumberEntries = 2, Entries = "0.5,1\r\n2.25,9\r\n" };
            var readAdd = Reread(add, new ADDFileCommand(3));
            Assert.Equal("\\CONFIG\\3ftable.cal", readAdd.FilePath);
            Assert.Equal(new object[] { 0.5f, 2.25f, 2, "0.5,1\r\n2.25,9\r\n" }, new object[] { readAdd.MinimumDepth, readAdd.MaximumDepth, readAdd.NumberEntries, readAdd.Entries });

            // TableFileCommand takes its path pattern from the caller and puts the channel number
            // in place of {0}.
            var table = new TableFileCommand(2, "\\CONFIG\\{0}depth.tbl") { MinimumDepth = 1, MaximumDepth = 4, NumberEntries = 1, Entries = "4,10\r\n" };
            var readTable = Reread(table, new TableFileCommand(2, "\\CONFIG\\{0}depth.tbl"));
            Assert.Equal("\\CONFIG\\2depth.tbl", readTable.FilePath);
            Assert.Equal("4,10\r\n", readTable.Entries);

            var text = new TextFile("\\LOG.TXT", "#", "d");
            // AppendLine ends its text with CRLF while AppendString adds none, and a comma inside
            // a line is kept through the round trip.
            text.AppendLine("line, one");
            text.AppendString("two");
            Assert.Equal("line, one\r\ntwo", Reread(text, new TextFile("\\LOG.TXT", "#", "d")).Text.Value);
        }

        [Fact]
        public void ListDirectory_ParsesEntriesAndReportsBadReplies()
        {
            var dir = new ListDirectory("#", "d");
            dir.Path.Value = "\\DATA";
            // The get form renders as the command prefix, DIR, "=" and the path.
            Assert.Equal("#DIR=\\DATA", dir.ToString(CommandFormat.GetFormat));

            CommandFormatErrorReport error;
            // A reply starts with the response prefix and the echoed command, then gives one line
            // per entry: name, date and time, size and attribute number, where 32 reads as
            // Archive.
            Assert.True(dir.Parse("dDIR=\\DATA\r\nLOG1.CSV 31/12/2024,07:05 1234 32\r\nSUB 01/01/2024,00:00 0 16\r\n", out error));
            var entry = dir.Contents[0];
            // CompletePath joins the listed directory and the entry name with a backslash.
            Assert.Equal(new object[] { "LOG1.CSV", 1234u, new DateTime(2024, 12, 31), new TimeSpan(7, 5, 0), DeltaFileAttribute.Archive, "\\DATA\\LOG1.CSV" },
                new object[] { entry.Name, entry.Size.Value, entry.Date.Value.Date, entry.Time.Value.TimeOfDay, entry.Attribute, entry.CompletePath });
            Assert.Equal(2, dir.Contents.Count);

            // A malformed entry line fails the parse with an InvalidParameterErrorReport whose
            // ParameterIndex is 1.
            Assert.False(dir.Parse("dDIR=\\DATA\r\nBAD LINE\r\n", out error));
            Assert.Equal(1, Assert.IsType<InvalidParameterErrorReport>(error).ParameterIndex);
            // A reply for another command fails with a WrongPrefixErrorReport.
            Assert.False(dir.Parse("dLI=x", out error));
            Assert.IsType<WrongPrefixErrorReport>(error);
        }

        [Fact]
        public void RemoveDirectory_WritesRequestReadsReplyAndNamesFormatErrors()
        {
            var rmdir = new RemoveDirectory("#", "d", "PC03", true);
            // A true remove-children flag is written as 1 after the directory name.
            Assert.Equal("#RMDIR,PC03,1", rmdir.ToString(CommandFormat.StandardOutput));

            var read = new RemoveDirectory("#", "d");
            // A reply giving the directory and 0 parses with RemoveChildren false.
            Assert.True(read.Parse("dRMDIR=OLD,0"));
            Assert.Equal("OLD", read.Directory.Value);
            Assert.False(read.RemoveChildren.Value);

            CommandFormatErrorReport error;
            // A reply missing the flag fails with an InvalidFormatErrorReport whose description is
            // the command-format text filled in with "RMDIR". A reply whose first character is not
            // the response prefix gives the wrong-prefix text instead.
            Assert.False(read.Parse("dRMDIR=OLD", out error));
            Assert.Equal(string.Format(Resources.String_ErrorDesc_CommandFormat, "RMDIR"), Assert.IsType<InvalidFormatErrorReport>(error).Description);
            Assert.False(read.Parse("xRMDIR=OLD,1", out error));
            Assert.Equal(Resources.String_ErrorDesc_WrongPrefix, Assert.IsType<WrongPrefixErrorReport>(error).Description);
        }

        [Fact]
        public void NewConfig_BuildsTheLayoutOfTheLoggerType()
        {
            // The second capability is NotSupported, so the analogue channels are numbered 1 and
            // 3.
            var config = NewConfig("XiLog+ 2W", AnalogueChannelCapability.Internal, AnalogueChannelCapability.NotSupported, AnalogueChannelCapability.Current);

            Assert.Equal("080002", config.LoggerInformation.AnalogueChannels.ToString(false));
            Assert.Equal(new[] { 1, 2 }, config.DigitalChannels.Select(c => c.Index.ChannelNumber));
            Assert.Equal(new[] { 1, 3 }, config.AnalogueChannels.Select(c => c.Index.ChannelNumber));
            // This logger type name gives a serial channel when the configuration is first built.
            Assert.NotNull(config.GetSerialChannel());
            // FindChannel returns the very same instance for a channel's SubChannelIndex, and null
            // for a channel number the logger lacks.
            Assert.Same(config.DigitalChannels[1], config.FindChannel(config.DigitalChannels[1].SubChannelIndex));
            Assert.Null(config.FindChannel(new ChannelIndex(9, ChannelType.Analogue, SubChannel.Primary)));
            // The data channels here carry only the Standard and Raw reading types.
            Assert.Equal(new[] { "Standard", "Raw" }, config.GetDataChannels().Select(d => d.ReadingType.ToString()).Distinct());

            // After RefreshChannelLayout the serial channel is gone, and Channels holds the two
            // digital and two analogue channels, four in all.
            config.RefreshChannelLayout();
            Assert.Null(config.GetSerialChannel());
            Assert.Equal(4, config.Channels.Length);
        }

        [Fact]
        public void ShadowChannel_LinksToItsParentAndTakesItsSettings()
        {
            // With three supported analogue slots, setting the shadow flag on the third ties it to
            // the first at once, without accepting changes.
            var config = NewConfig("XiLog", AnalogueChannelCapability.Internal, AnalogueChannelCapability.Current, AnalogueChannelCapability.Current);
            var analogue = config.AnalogueChannels;
            analogue[2].AnalogueCommand.IsShadowChannel.Value = true;
            Assert.Same(analogue[0], analogue[2].ParentChannel);
            Assert.Same(analogue[2], analogue[0].ShadowChannel);

            var parent = config.DigitalChannels[0];
            var shadow = config.DigitalChannels[1];
            // PropertyChanged names raised by the parent are collected to see that gaining a
            // shadow is announced.
            var raised = new List<string>();
            ((INotifyPropertyChanged)parent).PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            shadow.DigitalCommand.IsShadowChannel.Value = true;
            // The digital link is checked after AcceptAllChanges, and by then the parent has
            // raised ShadowChannel.
            config.AcceptAllChanges();

            Assert.Same(shadow, parent.ShadowChannel);
            Assert.Same(parent, shadow.ParentChannel);
            Assert.Same(parent, ((Channel)shadow).ParentChannel);
            Assert.Contains("ShadowChannel", raised);
            // DigitalChannels leaves shadow channels out, so one of the two remains.
            Assert.Single(config.DigitalChannels);

            parent.DigitalCommand.FCALA.Value = 2.5f;
            parent.DigitalCommand.LogInterval.Value = TimeInterval.FIVE_MIN;
            // MirrorToAllShadowChannels copies FCALA to the shadow but not LogInterval, and the
            // shadow keeps its own shadow flag.
            config.MirrorToAllShadowChannels();
            Assert.Equal(2.5f, shadow.DigitalCommand.FCALA.Value);
            Assert.NotEqual(TimeInterval.FIVE_MIN, shadow.DigitalCommand.LogInterval.Value);
            Assert.True(shadow.DigitalCommand.IsShadowChannel.Value);
        }

        [Fact]
        public void CommandLists_FollowPhaseSerialChannelAndVersion()
        {
            // The plain type lists a PFR command; the serial type lists neither PFR nor PRT.
            var plain = NewConfig("XiLog", AnalogueChannelCapability.Internal);
            var serial = NewConfig("XiLog+ 2W", AnalogueChannelCapability.Internal);
            Assert.Contains(plain.GetAllCommands(), c => c.CommandPrefix == "PFR");
            Assert.DoesNotContain(serial.GetAllCommands(), c => c.CommandPrefix == "PFR" || c.CommandPrefix == "PRT");
            var all = plain.GetAllCommands().ToList();
            // GetAllCommands holds no command twice.
            Assert.Equal(all.Count, all.Distinct().Count());

            // The Alarm phase yields the sub alarm's function but not the channel's configuration
            // command.
            var alarms = plain.GetCommands(new CommandProviderArgs(plain, CommandPhase.Alarm)).ToList();
            Assert.Contains(plain.DigitalChannels[0].SubAlarm.AlarmFunction, alarms);
            Assert.DoesNotContain(plain.DigitalChannels[0].Configuration, alarms);

            // With the text "abc" as software version, no IVersionLimited command is listed.
            plain.SoftwareVersion = "abc";
            Assert.DoesNotContain(plain.GetAllCommands(), c => c is IVersionLimited);
        }

        [Fact]
        public void ChangeTracking_CopyCloneAndFreshClone()
        {
            var config = NewConfig("XiLog", AnalogueChannelCapability.Internal);
            config.SoftwareVersion = "5.30";
            config.SiteName = "Old";
            // Accepting first makes "Old" and the original offset the values that RejectAllChanges
            // returns to, for both the site fields and the channel commands.
            config.AcceptAllChanges();
            config.SiteName = "New";
            config.AnalogueChannels[0].AnalogueCommand.UserOffset.Value = 1.5f;
            config.RejectAllChanges();
            Assert.Equal("Old", config.SiteName);
            Assert.NotEqual(1.5f, config.AnalogueChannels[0].AnalogueCommand.UserOffset.Value);

            config.AnalogueChannels[0].Alarm.AlarmFunction.HighThreshold.Value = 7;
            config.AnalogueChannels[0].Alarm.AlarmDescriptions.ChannelDescription = "Level";
            config.AnalogueChannels[0].Alarm.ThresholdOnly = true;
            config.AnalogueChannels[0].ADDFileCommand.Entries = "1,2\r\n";
            config.AnalogueChannels[0].ADDFileCommand.NumberEntries = 1;
            // Clone carries the alarm threshold, descriptions, ThresholdOnly and ADD entries. It
            // keeps control outputs 1 and 2 and gives each channel its own AnalogueType object.
            var clone = (DeltaConfig)config.Clone();
            Assert.Equal(new[] { 1, 2 }, clone.ControlOutputs.Select(o => o.Index));
            Assert.Equal(7f, clone.AnalogueChannels[0].Alarm.AlarmFunction.HighThreshold.Value);
            Assert.Equal("Level", clone.AnalogueChannels[0].Alarm.AlarmDescriptions.ChannelDescription);
            Assert.True(clone.AnalogueChannels[0].Alarm.ThresholdOnly);
            Assert.Equal("1,2\r\n", clone.AnalogueChannels[0].ADDFileCommand.Entries);
            Assert.NotSame(config.AnalogueChannels[0].AnalogueType, clone.AnalogueChannels[0].AnalogueType);

            // CloneToFresh clears the serial and phone numbers and keeps the site name, still
            // "Old" after the reject. It also sets ConfigState to None.
            var fresh = config.CloneToFresh();
            Assert.Equal(new[] { "", "", "Old" }, new[] { fresh.SerialNumber, fresh.PhoneNumber, fresh.SiteName });
            Assert.Equal(ConfigState.None, fresh.ConfigState);

            fresh.AnalogueChannels[0].AnalogueCommand.UserOffset.Value = 3f;
            // CopyFrom returns true on the clone, which then takes the fresh copy's offset, and
            // returns false when called on the source configuration.
            Assert.True(clone.CopyFrom(fresh));
            Assert.Equal(3f, clone.AnalogueChannels[0].AnalogueCommand.UserOffset.Value);
            Assert.False(config.CopyFrom(fresh));
        }

        [Fact]
        public void DigitalAlarmDescriptions_FollowTheEventType()
        {
            var channel = NewConfig("XiLog").DigitalChannels[0];
            // Both sub-channels record events: A as pump and B as rain gauge.
            channel.DigitalCommand.SensorType.DigitalEvents = DigitalEventType.EventsA | DigitalEventType.EventsB;
            channel.EventConfigSubChannelA.EventType.Value = EventDataBlockTypes.Pump;
            channel.EventConfigSubChannelB.EventType.Value = EventDataBlockTypes.RainGauge;

            // The call is made for its effect of filling the alarm descriptions from the event
            // types. The main alarm gets the pump type text and the sub alarm the rain gauge
            // high-state text.
            channel.GetAlarmDescriptionCommands();

            Assert.Equal(AlarmString.pump.AlarmTypeText, channel.Alarm.AlarmDescriptions.ChannelDescription);
            Assert.Equal(AlarmString.raingauge.HighStateText, channel.SubAlarm.AlarmDescriptions.HighStateDescription);
        }

        [Fact]
        public void AutoZero_TakesTheOffsetAndReportsFailure()
        {
            var channel = NewConfig("XiLog", AnalogueChannelCapability.Internal).AnalogueChannels[0];
            var raised = new List<string>();
            ((INotifyPropertyChanged)channel).PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            var copied = new ManualResetEventSlim();
            channel.AnalogueCommand.AutoCalOffset.ValueChanged += (s, e) => copied.Set();
            // The responder answers any text starting with "#ACAL1" with an offset of 0.5, and
            // answers everything else with null.
            channel.AutoZero(new DeltaLogger(new USBDevice("usb1") { Responder = t => t.StartsWith("#ACAL1") ? "dACAL1=0.5" : null }));
            // The offset arrives through AutoCalOffset's ValueChanged, which is waited on for up
            // to five seconds before the value is read.
            Assert.True(copied.Wait(5000));
            Assert.Equal(0.5f, channel.AnalogueCommand.AutoCalOffset.Value);
            // The channel itself also raises PropertyChanged for AutoCalOffset.
            Assert.Contains("AutoCalOffset", raised);

            // A logger built with no device reports the failure through ErrorsOccured instead of
            // throwing, again waited on for up to five seconds.
            var offline = new DeltaLogger();
            var reported = new ManualResetEventSlim();
            offline.ErrorsOccured += (s, e) => reported.Set();
            channel.AutoZero(offline);
            Assert.True(reported.Wait(5000));
        }

        [Fact]
        public void SMSCompression_WritesCodesToTheFirstChannels()
        {
            var config = NewConfig("XiLog", AnalogueChannelCapability.Internal);
            var digital = config.DigitalChannels[0].DigitalCommand;
            var analogue = config.AnalogueChannels[0].AnalogueCommand;
            // The digital channel is set to totalised before the message types are written.
            digital.SensorType.DigitalSensorType = DigitalSensorType.Totalized;
            foreach (var command in new ChannelConfigCommand[] { digital, analogue })
            {
                command.Enabled.Value = true;
                command.MessagingEnabled.Value = true;
                // Code 252 on both enabled, messaging channels makes both CanSMSMessagesCompress
                // and SMSCompressionEnabled report true.
                command.SMSMessageType.Value = (MessageTypeCode)252;
            }
            Assert.True(config.CanSMSMessagesCompress);
            Assert.True(config.SMSCompressionEnabled);

            // Turning compression off writes a different code to each channel: 243 to the digital
            // one and 242 to the analogue one.
            config.SMSCompressionEnabled = false;
            Assert.Equal(243, (int)digital.SMSMessageType.Value);
            Assert.Equal(242, (int)analogue.SMSMessageType.Value);

            // Changing the first analogue channel's type to Current makes compression unavailable.
            config.AnalogueChannels[0].AnalogueType.Value = AnalogueChannelCapability.Current;
            Assert.False(config.CanSMSMessagesCompress);
        }

        [Fact]
        public void SiteXml_SaveAndLoadGiveTheSameConfiguration()
        {
            // The analogue type combines two capability flags, and both must come back from the
            // XML.
            var config = NewConfig("XiLog", AnalogueChannelCapability.Internal | AnalogueChannelCapability.Current);
            config.SoftwareVersion = "5.30";
            // The shadow flag is set on the second digital channel before cloning. The clone is
            // the configuration that is then edited and saved.
            config.DigitalChannels[1].DigitalCommand.IsShadowChannel.Value = true;
            config = (DeltaConfig)config.Clone();
            // The second field of the second control output's automatic output command is set by
            // parsing text.
            config.ControlOutputs[1].AutomaticOutput.Fields[1].Parse("0201");
            var digital = config.DigitalChannels[0];
            var analogue = config.AnalogueChannels[0];
            digital.DigitalCommand.FCALA.Value = 10f;
            digital.Alarm.AlarmFunction.HighThreshold.Value = 5f;
            digital.Alarm.AlarmDescriptions.HighStateDescription = "Over";
            digital.EventConfigSubChannelB.EventValue.Value = 3;
            digital.ExtendedEventConfigurationA.SMSMessageType.Value = MessageTypeCode.PrimaryEvent;
            analogue.AnalogueCommand.UserOffset.Value = 0.25f;
            // The first value of the second alarm profile is set through Float21.
            analogue.Alarm.AlarmProfiles[1].ProfileValues.First().Value = Float21.FromFloat(4.5f);
            analogue.ADDFileCommand.MinimumDepth = 0.5f;
            analogue.ADDFileCommand.NumberEntries = 1;
            analogue.ADDFileCommand.Entries = "1,2\r\n";
            config.FTPConfiguration.FTPServerUrl.Value = "ftp.example.com";
            config.FTPConfiguration.Password.Value = "secret";

            var doc = new XmlDocument();
            // GetXMLData gives text that is parsed into an XmlDocument, because this LoadXMLData
            // overload takes a document.
            doc.LoadXml(config.GetXMLData());
            var loaded = new DeltaConfig();
            Assert.True(loaded.LoadXMLData(doc));

            Assert.Equal("Pump Station", loaded.SiteName);
            // Every command renders to the same text, in the same order, after loading.
            Assert.Equal(config.GetAllCommands().Select(c => c.ToString()), loaded.GetAllCommands().Select(c => c.ToString()));
            Assert.Equal(AnalogueChannelCapability.Internal | AnalogueChannelCapability.Current, loaded.AnalogueChannels[0].AnalogueType.Value);
            Assert.Equal(new[] { 1, 2 }, loaded.ControlOutputs.Select(o => o.Index));
            Assert.Equal("secret", loaded.FTPConfiguration.Password.Value);
            // The shadow link is rebuilt from the XML: the first digital channel's shadow is
            // channel 2.
            Assert.Equal(2, loaded.DigitalChannels[0].ShadowChannel.Index.ChannelNumber);
            // The AnalogueType attribute sits on the parent element of the first AnalogueChannel
            // element.
            Assert.Equal("10", doc.GetElementsByTagName("AnalogueChannel")[0].ParentNode.Attributes["AnalogueType"].Value);
            // Commands loaded from XML start clean.
            Assert.False(loaded.GetAllCommands().Any(c => c.IsDirty));

            // Outputs added to those a configuration holds are numbered on from the last.
            loaded.ControlOutputs.RemoveAt(1);
            Assert.True(loaded.LoadXMLData(doc));
            Assert.Equal(new[] { 1, 2 }, loaded.ControlOutputs.Select(o => o.Index));

            // A serial channel keeps its messaging flag.
            config = NewConfig("XiLog+ 2W", AnalogueChannelCapability.Internal);
            ((DopplerSensorCommand)config.GetSerialChannel().Configuration).MessagingEnabled.Value = true;
            doc.LoadXml(config.GetXMLData());
            // Loading a different configuration into the same object brings that file's serial
            // channel with it.
            Assert.True(loaded.LoadXMLData(doc));
            Assert.True(((DopplerSensorCommand)loaded.GetSerialChannel().Configuration).MessagingEnabled.Value);
            // A channel config not yet loaded, with no channel, is saved with the rest.
            ((LoggerConfig)config).Channels.Add(new DeltaChannelConfig(config));
            // Adding a bare DeltaChannelConfig does not stop GetXMLData from writing the site.
            Assert.Contains("Pump Station", config.GetXMLData());
        }

        [Fact]
        public void Reports_ListSiteDetailsAndChannelControls()
        {
            var config = NewConfig("XiLog", AnalogueChannelCapability.Internal);
            // The configuration is marked as read from the logger before the report rows are asked
            // for.
            config.ConfigFromLogger = true;
            config.SMSConfiguration.HostNumber2.Value = "";
            config.ModemPowerSchedule.TransmitWindowDayFlags.Parse("1000001");
            config.AnalogueChannels[0].AnalogueCommand.MessagingEnabled.Value = true;

            var data = new ArrayList();
            // Rows come back as one flat list in which each label is followed by its value.
            Assert.True(config.GetCustomLoggerInfo("getreportsitedetails", ref data));
            var values = data.Cast<object>().ToList();
            // An empty host number is reported as a single space after its label.
            Assert.Equal(" ", values[values.IndexOf(Rep("AdditionalHostNumber1")) + 1]);
            // The active-days label is indented by eight spaces, and the day flags "1000001" are
            // listed as Saturday, Sunday.
            var days = values.IndexOf("        " + Rep("ActiveDays"));
            Assert.Equal(Rep("Saturday") + ", " + Rep("Sunday"), values[days + 1]);

            var controls = new ArrayList();
            var channel = ((LoggerConfig)config).Channels.Cast<DeltaChannelConfig>().First(c => c.IsAnalogue);
            // For the first analogue channel, whose messaging is enabled, the last two control
            // rows say that data reports are sent.
            Assert.True(channel.GetCustomChannelInfo("GetReportControls", ref controls));
            Assert.Equal(new object[] { Rep("srSendDataReports"), Rep("srYes") }, controls.Cast<object>().Skip(controls.Count - 2));
        }
    }
}
