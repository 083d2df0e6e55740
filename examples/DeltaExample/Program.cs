// Example for part 003: DeltaManager finds a logger on the USB stand-in (stubs/MWinUSB), reads its configuration and
// lists its card. The example plays the logger and computes each answer from the command text it is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Enumerations;

namespace DeltaExample
{
    internal static class Program
    {
        /// <summary>
        /// Returns 0 after a logger has been read and its card listed. Returns 1 when the USB layer
        /// cannot start or no logger is read within 10 seconds.
        /// </summary>
        private static int Main()
        {
            var manager = new DeltaManager(new DeltaProperties(), false, true);
            var readback = new ManualResetEvent(false);
            DeltaLogger logger = null;
            manager.LocalLoggerDetected += (sender, e) => Console.WriteLine("Logger detected on {0}", e.ChangedLogger.CommsDevice);
            // The handler hands the logger to Main through the captured variable and only then
            // sets the event, so Main reads logger after it has been assigned.
            manager.LoggerReadbackCompleted += (sender, e) =>
            {
                // A failed readback leaves logger null, and Main treats that the same as a
                // timeout.
                logger = e.Success ? e.Logger : null;
                readback.Set();
            };
            manager.LoggerErrorsOccurred += (sender, e) => e.Errors.ForEach(error => Console.WriteLine("Error: {0}", error));

            if (manager.Start() != DeltaManagerStartResult.Success)
            {
                Console.WriteLine("The USB layer (MWinUSB) could not be loaded.");
                return 1;
            }
            var observer = USBDeviceObserver.GetObserver(USBDeviceObserver.DEFAULT_DEVICE_GUID, DeltaManager.ProductID, DeltaManager.VendorID);
            // The device is attached only after Start has succeeded.
            observer.Attach(NewLogger("usb-1"));

            // With ReadEntireConfig the configuration is read right after the logger is reported.
            if (!readback.WaitOne(10000) || logger == null)
            {
                Console.WriteLine("No logger was read.");
                return 1;
            }
            var config = logger.Config;
            Console.WriteLine("Serial number {0}, {1} version {2}, site \"{3}\"", config.SerialNumber,
                config.LoggerInformation.LoggerType.Value, config.SoftwareVersion, config.SiteName);
            // Cast<Channel> types the digital channels as Channel, so Concat can join them with
            // the analogue ones into one sequence.
            foreach (var channel in config.DigitalChannels.Cast<Channel>().Concat(config.AnalogueChannels))
                Console.WriteLine("Channel {0}: {1}", channel.Index, string.Join(", ", channel.GetDataChannels().Select(d => d.Name)));

            var card = new DeltaContents(logger, string.Empty);
            card.GetChildren();
            Console.WriteLine("Card:");
            foreach (var entry in card.Children)
            {
                Print(entry);
                // Only one level below the root is listed. Directory entries have their children
                // printed but not expanded further, and a directory whose GetChildren returns
                // false is skipped.
                if ((entry.Attribute & DeltaFileAttribute.Directory) != 0 && entry.GetChildren())
                    foreach (var child in entry.Children)
                        Print(child);
            }

            manager.Stop();
            return 0;
        }

        private static void Print(DeltaContents entry)
        {
            // Fixed widths pad the path to 20 characters and the size to 8, so the columns line
            // up.
            Console.WriteLine("  {0,-20} {1} {2} {3,8} bytes", entry.CompletePath, entry.Date, entry.Time, entry.Size);
        }

        /// <summary>
        /// A logger on the stand-in: its configuration answers read requests (#LI, #NAME, #FREAD,path ...), a
        /// write is acknowledged with the values sent, and #DIR,folder lists its card.
        /// </summary>
        private static USBDevice NewLogger(string path)
        {
            var information = new DeltaConfig();
            // The information string is parsed and RefreshChannelLayout builds the channels from
            // it, so the channel list printed later follows from that string.
            information.LoggerInformation.Parse("dLI=60123,Delta,5.30,2.1,1,2,1,20,0A0A");
            information.RefreshChannelLayout();
            // The clone also holds the control outputs the information counts.
            var memory = (DeltaConfig)information.Clone();
            // Only the clone gets the site name, and the responder answers from the clone.
            memory.SiteName = "North Reservoir";
            // Each key is a folder as it appears after "#DIR,", and each value holds the lines of
            // that folder's listing.
            var card = new Dictionary<string, string[]>
            {
                { @"\", new[] { "CONFIG 01/03/2024,09:00 0 16", "DATA 01/03/2024,09:00 0 16" } },
                { @"\CONFIG", new[] { "CONTROL.TXT 01/03/2024,09:05 96 0" } },
                { @"\DATA", new[] { "LOG0301.CSV 01/03/2024,23:59 20480 0", "LOG0302.CSV 02/03/2024,23:59 20480 0" } },
            };

            var device = new USBDevice(path);
            device.Responder = text =>
            {
                string[] entries;
                // For example, "#DIR,\DATA" answers "dDIR=\DATA" followed by its two lines, joined
                // by CR LF. A folder not in the table answers "dERR=DIR,3".
                if (text.StartsWith("#DIR,"))
                    return card.TryGetValue(text.Substring(5), out entries) ? "dDIR=" + text.Substring(5) + "\r\n" + string.Join("\r\n", entries) : "dERR=DIR,3";
                // A read is matched by rendering each command of the configuration as it would be
                // requested, file commands as their file content, and comparing that with the
                // text. The matching command's ToString is the answer.
                var command = memory.GetAllCommands().FirstOrDefault(c => c.ToString(c is FileBase ? CommandFormat.FileContent : CommandFormat.GetFormat) == text);
                if (command != null)
                    return command.ToString();
                var comma = text.IndexOf(',');
                // Anything else is echoed as a write. "#NAME,North" becomes "dNAME=North", and
                // text with no comma, such as "#XYZ", gets "dERR=XYZ,1".
                return comma < 0 ? "dERR=" + text.Substring(1) + ",1" : "d" + text.Substring(1, comma - 1) + "=" + text.Substring(comma + 1);
            };
            return device;
        }
    }
}
