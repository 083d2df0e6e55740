/*
 * Exercises DeltaManager and DeltaLogger against USBDevice objects whose Responder delegate
 * returns the reply text for each request, and whose PipeResponder receives written blocks. Device
 * builds a reply model from a parsed LI reply, and InSignalTest wraps it to refuse #LI until
 * #ABORT arrives. Attach and Detach on the observer plug and unplug devices while the manager
 * runs, and Next waits for the events the manager raises on its own threads. xUnit builds a new
 * instance, and so a new manager, for each test, and Dispose stops it even when an assertion
 * fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Commands;
using Xunit;

namespace DeltaSeries.Tests
{
    /// <summary>
    /// Part 003's link to loggers (DeltaManager, DeltaLogger, the files on the card), each logger played by a
    /// stand-in device (stubs/MWinUSB) that answers from a model configuration.
    /// </summary>
    public class DeltaManagerTests : IDisposable
    {
        private readonly DeltaManager m_Manager = new DeltaManager(new DeltaProperties(), false, false);
        /// <summary>
        /// The observer is fetched with the manager's product and vendor ids, so devices attached
        /// to it are the ones the manager detects.
        /// </summary>
        private readonly USBDeviceObserver m_Observer = USBDeviceObserver.GetObserver(USBDeviceObserver.DEFAULT_DEVICE_GUID, DeltaManager.ProductID, DeltaManager.VendorID);

        public void Dispose()
        {
            m_Manager.Stop();
        }

        #region Jobs

        [Fact]
        public void Start_VerifiesPresentAndLaterLoggers_DownloadsWhenAsked_ReportsDisconnection()
        {
            var detected = new BlockingCollection<LoggerConnectedEventArgs>();
            var disconnected = new BlockingCollection<DeltaLogger>();
            // Only a new connection asks for the configuration to be read, so the logger present
            // at Start stays unpopulated and only the later one produces a readback completion.
            m_Manager.LocalLoggerDetected += (s, e) => { e.PopulateConfig = e.IsNewConnection; detected.Add(e); };
            m_Manager.LocalLoggerDisconnected += (s, e) => disconnected.Add(e.ChangedLogger);
            var readback = new BlockingCollection<TaskCompleteEventArgs>();
            m_Manager.LoggerReadbackCompleted += (s, e) => readback.Add(e);
            var present = Device("usb-present", "11111");
            m_Observer.Attach(present);

            Assert.Equal(DeltaManagerStartResult.Success, m_Manager.Start());
            var first = Next(detected);
            m_Observer.Attach(Device("usb-later", "22222"));
            var later = Next(detected);

            // The logger already attached before Start is reported with IsNewConnection false,
            // while the one attached afterwards is reported with true.
            Assert.Equal(new[] { false, true }, new[] { first.IsNewConnection, later.IsNewConnection });
            var completed = Next(readback);
            Assert.Equal(new object[] { later.ChangedLogger, true }, new object[] { completed.Logger, completed.Success });
            Assert.True(later.ChangedLogger.ConfigPopulated);
            Assert.False(first.ChangedLogger.ConfigPopulated);
            // FindCachedLogger looks loggers up by serial number.
            Assert.Same(first.ChangedLogger, m_Manager.FindCachedLogger("11111"));
            Assert.Equal(2, m_Manager.AttachedLoggers.Length);

            m_Observer.Detach(present);
            Assert.Same(first.ChangedLogger, Next(disconnected));
            // After the detach, CachedLoggers holds only the detached logger, not the one still
            // attached.
            Assert.Equal(new[] { first.ChangedLogger }, m_Manager.CachedLoggers);
            // Stop raises a disconnection for each logger still attached, yet Loggers keeps both,
            // and no second readback has arrived.
            m_Manager.Stop();
            Assert.Same(later.ChangedLogger, Next(disconnected));
            Assert.Empty(m_Manager.AttachedLoggers);
            Assert.Equal(2, m_Manager.Loggers.Length);
            Assert.Empty(readback);
        }

        [Fact]
        public void CreateNewLogger_BuildsAndCachesLoggers_AndEventsAreReRaisedByTheManager()
        {
            // A type with a modem, two digital channels and one analogue capability yields a
            // populated config with 2 digital and 1 analogue channels.
            var created = m_Manager.CreateNewLogger(new NewLoggerArguments
            {
                SiteName = "Reservoir", SerialNumber = "33333", PhoneNumber = "0123",
                LoggerType = new DeltaLoggerType { Name = "Delta", HasModem = true, DigitalChannelCount = 2, AnalogueChannels = new[] { AnalogueChannelCapability.Current } }
            });
            var config = new DeltaConfig();
            var fromConfig = m_Manager.CreateNewLogger(config);

            Assert.Equal(new object[] { "Reservoir", "33333", "0123", true, 2, 1, true },
                new object[] { created.Config.SiteName, created.Config.SerialNumber, created.Config.PhoneNumber, created.Config.LoggerInformation.HasModem.Value,
                    created.Config.DigitalChannels.Length, created.Config.AnalogueChannels.Length, created.ConfigPopulated });
            // A config passed in is used as the same object, not copied.
            Assert.Same(config, fromConfig.Config);
            Assert.Same(created, m_Manager.FindCachedLogger("33333"));
            Assert.Equal(new[] { created, fromConfig }, m_Manager.Loggers);
            // The cache is searched while another thread adds loggers.
            var adding = new Thread(() => { for (var i = 0; i < 300; i++) m_Manager.CreateNewLogger(new DeltaConfig()); });
            adding.Start();
            while (adding.IsAlive)
                Assert.Null(m_Manager.FindCachedLogger("99999"));

            // With no CheckLoggerConflicts handler the result is null, and with one the handler's
            // Response comes back.
            Assert.Null(m_Manager.CheckForLoggerConflicts(new NewLoggerArguments()));
            m_Manager.CheckLoggerConflicts += (s, e) => e.Response = new DeltaSaveResponseArgs(DeltaSaveResponse.SerialNumberExists);
            Assert.Equal(DeltaSaveResponse.SerialNumberExists, m_Manager.CheckForLoggerConflicts(new NewLoggerArguments()).Response);

            var senders = new List<object>();
            m_Manager.LoggerErrorsOccurred += (s, e) => senders.Add(s);
            // Each handler records its sender, and the four entries at the end must all be the
            // manager, so events raised by a logger are passed on with the manager as sender.
            m_Manager.SignalStrengthResultsReceived += (s, e) => { senders.Add(s); Assert.Equal("dSSR=25,0", e.Results.ToString()); };
            m_Manager.SendRemoteRequest += (s, e) => { senders.Add(s); e.Success = true; };
            m_Manager.QueryRemoteMessaging += (s, e) => { senders.Add(s); e.Cancel = true; };
            created.ReportErrors(new List<EventReport> { new TimeOutErrorReport(created.Config.Name) });
            Assert.True(created.ProcessIncomingCommand("dSSR=25,0"));
            // A TCP_IP send goes through SendRemoteRequest, whose Success the handler sets, while
            // the GSM send raises QueryRemoteMessaging, whose cancel makes it return false without
            // raising SendRemoteRequest again.
            Assert.True(created.SendCommand(created.Config.Name, new List<EventReport>(), "name", null, CommunicationMethod.TCP_IP));
            Assert.False(created.SendCommand(created.Config.Name, new List<EventReport>(), "name", null, CommunicationMethod.GSM));
            Assert.Equal(new object[] { m_Manager, m_Manager, m_Manager, m_Manager }, senders);
        }

        [Fact]
        public void SendCommand_ParsesReply_ReportsLoggerErrorOrTimeOut_AndDownloadFillsConfig()
        {
            var device = Device("usb-send", "44444", "Reservoir");
            var logger = new DeltaLogger(device);
            var errors = new List<EventReport>();

            // The model answers the LI request with its own LI reply, and parsing it fills
            // SerialNumber.
            Assert.True(logger.SendCommand(logger.Config.LoggerInformation, errors));
            Assert.Equal("44444", logger.Config.SerialNumber);
            // A Stop while no command waits leaves the next command to wait for its own reply, here a slow one.
            var answer = device.Responder;
            // Each reply is now delayed by 100 ms, so the send after Stop must wait for the slow
            // reply and still succeed.
            device.Responder = text => { Thread.Sleep(100); return answer(text); };
            logger.Stop();
            Assert.True(logger.SendCommand(logger.Config.Name, errors, null, CommandFormat.GetFormat));
            Assert.Equal("Reservoir", logger.Config.SiteName);
            // A packet that comes right after the reply, here an alarm, leaves the reply matched.
            device.Responder = text => { if (text == "#NAME") device.SendAsync("#ALARM"); return text == "#ALARM" ? "dALARM=1,0201" : answer(text); };
            for (var i = 0; i < 50; i++)
                Assert.True(logger.SendCommand(logger.Config.Name, errors, null, CommandFormat.GetFormat));
            // NAME now gets an error reply, and every other request gets no reply, so HostBlock
            // times out.
            device.Responder = text => text == "#NAME" ? "dERR=NAME,4" : null;
            // This overload reports through its result and takes no error list, so errors[0] comes
            // from the next send and errors[1] from the HostBlock send.
            Assert.False(logger.SendCommand(logger.Config.Name, CommandFormat.GetFormat).Success);
            Assert.False(logger.SendCommand(logger.Config.Name, errors, null, CommandFormat.GetFormat, CommunicationMethod.Auto));
            Assert.False(logger.SendCommand(logger.Config.HostBlock, errors));
            // The error reply dERR=NAME,4 is parsed into ErrorCode.NameInvalid.
            Assert.Equal(ErrorCode.NameInvalid, Assert.IsType<LoggerErrorReport>(errors[0]).ErrorCommand.ErrorType.Value);
            Assert.Same(logger.Config.HostBlock, Assert.IsType<TimeOutErrorReport>(errors[1]).Command);

            // The trailing CRLF is dropped from the value, and a value applied from an incoming
            // packet leaves the command clean.
            Assert.True(logger.ProcessIncomingCommand("dNAME=Remote site\r\n"));
            Assert.Equal("Remote site", logger.Config.SiteName);
            Assert.False(logger.Config.Name.IsDirty);
            // With the second argument true, a packet matching the current value returns true and
            // a differing one false, and an unknown command returns false.
            Assert.Equal(new[] { true, false, false }, new[] { logger.ProcessIncomingCommand("dNAME=Remote site", true),
                logger.ProcessIncomingCommand("dNAME=Other", true), logger.ProcessIncomingCommand("dXYZ=1") });

            // A fresh device and logger let the download start from an unpopulated config.
            device = Device("usb-send", "44444", "Reservoir");
            logger = new DeltaLogger(device);
            var reported = new List<EventReport>();
            logger.ErrorsOccured += (s, e) => reported.AddRange(e.Errors);
            logger.DownloadConfigFromLogger();
            Assert.Empty(reported);
            // The LI reply in Device describes 2 digital and 2 analogue channels, and after the
            // download no command is left dirty.
            Assert.Equal(new object[] { "44444", "Reservoir", 2, 2, true, false },
                new object[] { logger.Config.SerialNumber, logger.Config.SiteName, logger.Config.DigitalChannels.Length,
                    logger.Config.AnalogueChannels.Length, logger.ConfigPopulated, logger.Config.GetAllCommands().Any(c => c.IsDirty) });
        }

        [Fact]
        public void Files_ExistReadWriteAndList_ThroughTheDevice()
        {
            var content = USBDevice.Encoding.GetBytes("Line one\r\nLine two with more than thirty-two bytes\r\n");
            var written = new MemoryStream();
            var device = new USBDevice("usb-files");
            device.Responder = text =>
            {
                switch (text)
                {
                    // A DIR reply is a header line naming the folder, then one line per entry
                    // beginning with its name.
                    case @"#DIR,\DATA": return "dDIR=\\DATA\r\nLOG1.CSV 31/12/2024,07:05 1024 0\r\nLOG2.CSV 31/12/2024,08:05 2048 1";
                    case @"#DIR,\": return "dDIR=\\\r\n. 01/01/2024,00:00 0 16\r\n.. 01/01/2024,00:00 0 16\r\nDATA 01/01/2024,00:00 0 16\r\nREADME.TXT 01/01/2024,00:00 12 0";
                    case @"#FREAD,\DATA\NOTE.TXT": return "dFREAD=\\DATA\\NOTE.TXT\r\n" + USBDevice.Encoding.GetString(content);
                    default: return null;
                }
            };
            // Each block written through the pipe is appended to written, so the file content can
            // be compared byte for byte.
            device.PipeResponder = block => { written.Write(block, 0, block.Length); return null; };
            var logger = new DeltaLogger(device);

            // Only the \DATA listing is answered, so the folder is taken from the first argument's
            // path, and the name is matched against that listing.
            Assert.True(logger.CheckFileExists(@"\DATA\LOG1.CSV", "LOG2.CSV"));
            Assert.False(logger.CheckFileExists(@"\DATA\LOG1.CSV", "LOG3.CSV"));
            byte[] read;
            // The FREAD header line is removed, and only the file bytes are returned.
            Assert.True(logger.ReadFile(@"\DATA\NOTE.TXT", out read));
            Assert.Equal(content, read);

            var task = logger.WriteFileAsync(new MemoryStream(content), @"\DATA\COPY.TXT");
            task.Wait(5000);
            device.WaitForPrompt();
            Assert.Equal(TaskState.Successful, task.Status);
            Assert.Equal(content.Length, task.BytesTransferred);
            Assert.Equal(content, written.ToArray());

            var root = new DeltaContents(logger, string.Empty);
            Assert.True(root.GetChildren());
            // The "." and ".." entries of the root listing are left out of Children.
            Assert.Equal(new[] { "DATA", "README.TXT" }, root.Children.Select(c => c.Name));
            Assert.Same(logger, root.Children[0].ParentLogger);
        }

        #endregion

        #region Rules

        [Fact]
        public void SignalTest_IsAbortedWhenTheHandlerCancels_ElseTheDeviceIsClosedUnverified()
        {
            var paths = new List<string>();
            var detected = new BlockingCollection<DeltaLogger>();
            // The handler sees each device in signal test, and cancelling only for usb-abort sends
            // #ABORT to that one, after which its #LI succeeds.
            m_Manager.AbortCurrentTest += (s, e) => { paths.Add(e.DevicePath); e.Cancel = e.DevicePath == "usb-abort"; };
            m_Manager.LocalLoggerDetected += (s, e) => detected.Add(e.ChangedLogger);
            m_Manager.Start();

            var aborted = InSignalTest("usb-abort", "55555");
            var kept = InSignalTest("usb-keep", "66666");
            m_Observer.Attach(aborted);
            Assert.Equal("55555", Next(detected).Config.SerialNumber);
            m_Observer.Attach(kept);
            // The device whose test was not aborted is closed by the manager, so the test waits up
            // to 5 s for IsConnected to turn false.
            Assert.True(SpinWait.SpinUntil(() => !kept.IsConnected, 5000));

            Assert.Equal(new[] { "usb-abort", "usb-keep" }, paths);
            // The closed device never reached the cache.
            Assert.Null(m_Manager.FindCachedLogger("66666"));
        }

        [Fact]
        public void Reconnection_ReusesTheCachedLogger_AndARestartedManagerVerifiesEachDeviceOnce()
        {
            var detected = new BlockingCollection<DeltaLogger>();
            m_Manager.LocalLoggerDetected += (s, e) => detected.Add(e.ChangedLogger);
            m_Manager.Start();
            // Start, Stop and Start again must not lead to a device being reported twice, which
            // the empty collection after the wait checks.
            m_Manager.Stop();
            m_Manager.Start();

            var device = Device("usb-again", "77777");
            m_Observer.Attach(device);
            var first = Next(detected);
            m_Observer.Detach(device);
            // The same serial on another path is matched to the cached logger, which is reused and
            // reconnected instead of a second one being built.
            m_Observer.Attach(Device("usb-again-2", "77777"));

            Assert.Same(first, Next(detected));
            Assert.True(first.IsConnected);
            // The pause gives a duplicate detection time to arrive before the collection is
            // checked.
            Thread.Sleep(300);
            Assert.Empty(detected);
            Assert.Single(m_Manager.Loggers);
        }

        [Fact]
        public void CacheTimer_DropsOldDisconnectedLoggers_UnlessKeptAlive()
        {
            var old = m_Manager.CreateNewLogger(new DeltaConfig());
            var kept = m_Manager.CreateNewLogger(new DeltaConfig());
            var young = m_Manager.CreateNewLogger(new DeltaConfig());
            // CreationTime is set through reflection to age two loggers by 16 minutes, while young
            // keeps its real creation time.
            var creationTime = typeof(DeltaLogger).GetProperty("CreationTime");
            creationTime.SetValue(old, DateTime.Now.AddMinutes(-16));
            creationTime.SetValue(kept, DateTime.Now.AddMinutes(-16));
            kept.KeepAlive = true;

            // The manager's cache timer must drop the aged logger within 3 s, while KeepAlive
            // protects kept, and young is not old enough.
            Assert.True(SpinWait.SpinUntil(() => m_Manager.Loggers.Length < 3, 3000));
            Assert.Equal(new[] { kept, young }, m_Manager.Loggers);
        }

        [Fact]
        public void FileCommands_FailOnErrorReply_OrWithoutAWorkingDevice()
        {
            var device = new USBDevice("usb-errors");
            device.Responder = text =>
            {
                // Every request except #FWRITE gets an error reply naming the command text before
                // its first comma, for example #DIR,\DATA gives dERR=DIR,1.
                if (!text.StartsWith("#FWRITE"))
                    return "dERR=" + text.Substring(1, text.IndexOf(',') - 1) + ",1";
                // The write request disconnects the device and gets no reply, so the first
                // WriteFile fails.
                device.DisconnectDevice();
                return null;
            };
            var logger = new DeltaLogger(device);
            byte[] read;

            Assert.False(logger.CheckFileExists(@"\DATA\LOG1.CSV", "LOG1.CSV"));
            Assert.False(logger.ReadFile(@"\DATA\MISSING.TXT", out read));
            Assert.False(logger.WriteFile(new MemoryStream(new byte[40]), @"\DATA\COPY.TXT"));
            // The device is closed now: nothing is sent, so the write fails.
            Assert.False(logger.WriteFile(new MemoryStream(new byte[40]), @"\DATA\COPY.TXT"));
        }

        #endregion

        #region Stand-in loggers

        /// <summary>
        /// A stand-in logger whose memory is a model configuration: a read request (or file read) is answered with
        /// the model's command, a write with the values sent.
        /// </summary>
        private static USBDevice Device(string path, string serialNumber, string siteName = "")
        {
            var information = new DeltaConfig();
            // The serial number goes into the parsed LI reply, whose fields give the channel
            // counts the tests expect.
            information.LoggerInformation.Parse("dLI=" + serialNumber + ",Delta,5.30,1.0,1,2,1,20,0A0A");
            information.RefreshChannelLayout();
            // The clone also holds the control outputs that the information counts.
            var model = (DeltaConfig)information.Clone();
            model.SiteName = siteName;
            var device = new USBDevice(path);
            device.Responder = text =>
            {
                // A request is matched to the model command whose request text equals it, using
                // the FileContent form for file commands, and the reply is that command's default
                // ToString.
                var command = model.GetAllCommands().FirstOrDefault(c => c.ToString(c is FileBase ? CommandFormat.FileContent : CommandFormat.GetFormat) == text);
                if (command != null)
                    return command.ToString();
                var comma = text.IndexOf(',');
                // Any other request is acknowledged by echoing its value, for example #NAME,Site
                // gives dNAME=Site and #ABORT gives dABORT=.
                return comma < 0 ? "d" + text.Substring(1) + "=" : "d" + text.Substring(1, comma - 1) + "=" + text.Substring(comma + 1);
            };
            return device;
        }

        /// <summary>
        /// A stand-in logger running a signal test, which answers #LI with an error until it is aborted.
        /// </summary>
        private static USBDevice InSignalTest(string path, string serialNumber)
        {
            var device = Device(path, serialNumber);
            var answer = device.Responder;
            // The flag is shared by the closure and cleared by #ABORT.
            var testing = true;
            device.Responder = text =>
            {
                if (text == "#ABORT")
                    testing = false;
                // Until aborted, #LI gets the error reply dERR=LI,6, and every other request goes
                // to the model's answer.
                return testing && text == "#LI" ? "dERR=LI,6" : answer(text);
            };
            return device;
        }

        private static T Next<T>(BlockingCollection<T> events)
        {
            T item;
            // Five seconds bounds each wait, so a missing event fails the test with a message
            // instead of hanging it.
            Assert.True(events.TryTake(out item, 5000), "No event within 5 s");
            return item;
        }

        #endregion
    }
}
