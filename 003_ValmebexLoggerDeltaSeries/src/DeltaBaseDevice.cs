/*
 * Sends text commands to a USB logger one at a time, turning each asynchronous reply into a
 * synchronous result, and streams files to the logger's card. SendCommand publishes the pending
 * command in m_WaitingCommand, sends it and waits on m_ResponseSignal. On another thread, the
 * device's ResponseReceived handler matches incoming packets to that command under
 * waitCommandLock, stores the parsed result and sets the signal. SendCommandLock keeps one command
 * in flight, and the synchronous WriteFile overloads hold it too, so no command is sent in the
 * middle of a stream. A file write sends a write command, pushes the content in 32-byte blocks and
 * echoes progress locally.
 */
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries.Commands;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Valmebex.Logger.DeltaSeries
{
    public abstract class DeltaBaseDevice
    {
        /// <summary>
        /// Public and settable, so callers can hold the same lock around several commands.
        /// </summary>
        public object SendCommandLock { get; set; }

        public DeltaBaseDevice(USBDevice device)
        {
            this.SendCommandLock = new object();
            UpdateDevice(device);
        }

        public USBDevice Device { get; private set; }

        /// <summary>
        /// Detaches both handlers from the previous device before attaching to the new one, so a
        /// replaced device's replies no longer reach this object. Passing null only detaches.
        /// </summary>
        protected void UpdateDevice(USBDevice device)
        {
            if (this.Device != null)
            {
                this.Device.ResponseReceived -= device_ResponseReceived;
                this.Device.Activity -= device_Activity;
            }
            if (device != null)
            {
                device.ResponseReceived += device_ResponseReceived;
                device.Activity += device_Activity;
            }
            this.Device = device;
        }

        public virtual void Start() { }
        public virtual void Stop()
        {
            // Releases a sender blocked in SendCommand at once. With no matching reply stored,
            // that command reports a timeout.
            m_ResponseSignal.Set();
        }

        private object waitCommandLock = new object();

        private class CommandResponse
        {
            public DeltaCommand Command { get; set; }
            public EventReport Result { get; set; }
            public bool GotMatchingResponse { get; set; }
        }
        /// <summary>
        /// Null when no command is waiting, so packets that arrive then are ignored by the response
        /// handler.
        /// </summary>
        CommandResponse m_WaitingCommand;

        /// <summary>
        /// Auto-reset: one Set releases one wait and then clears itself.
        /// </summary>
        private AutoResetEvent m_ResponseSignal = new AutoResetEvent(false);
        public virtual DeltaResult<EventReport> SendCommand(DeltaCommand command, CommandFormat format = CommandFormat.StandardOutput)
        {
            // With no connection nothing is sent, and the result is a failure with a null Result.
            if (Device.IsConnected)
            {
                lock (SendCommandLock) {
                    var text = command.ToString(format);
                    // A signal left by a Stop while idle, or by a reply after a timeout, belongs to
                    // no command now.
                    m_ResponseSignal.Reset();
                    m_WaitingCommand = new CommandResponse {Command = command};
                    Device.SendAsync(text);
                    // Waits at most two seconds. A reply arriving later finds m_WaitingCommand
                    // null, or else finds a newer command and is tested against that one.
                    m_ResponseSignal.WaitOne(2000);
                    DeltaResult<EventReport> returnVal = null;
                    lock (waitCommandLock)
                    {
                        // Both a timeout and an early Stop end up here.
                        if (m_WaitingCommand.GotMatchingResponse == false)
                        {
                            returnVal = new DeltaResult<EventReport>(false);
                            returnVal.Result = new TimeOutErrorReport(m_WaitingCommand.Command);
                        }
                        else
                        {
                            // An error reply or a reply that does not parse is a failed command.
                            returnVal = new DeltaResult<EventReport>(m_WaitingCommand.Result == null || m_WaitingCommand.Result is ValidCommandReport);
                            returnVal.Result = m_WaitingCommand.Result;
                        }
                        // Cleared under the lock so the handler stops matching packets to this
                        // command.
                        m_WaitingCommand = null;
                    }
                    return returnVal;
                }
            }
            return new DeltaResult<EventReport>(false);
        }

        public bool CheckFileExists(string directory, string fileName)
        {
            // Lists the parent of the given directory and compares names exactly; any failed
            // listing reports false. The card's backslashes are split as '/', a separator on every
            // platform.
            var command = new ListDirectory("#", "d");
            // For "config\sub" this lists "config". For "config" alone, GetDirectoryName gives an
            // empty string and an empty path is listed.
            command.Path.Value = (Path.GetDirectoryName(directory.Replace('\\', '/')) ?? string.Empty).Replace('/', '\\');
            var result = SendCommand(command);
            if (result.Success) {
                foreach (var file in command.Contents) {
                    // Names are compared with ordinal, case-sensitive equality.
                    if (file.Name == fileName) {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool ReadFile(string location, out byte[] fileContent)
        {
            fileContent = null;
            var command = new FileRead(location);
            var response = SendCommand(command, CommandFormat.FileContent);
            var buff = new StringBuilder();
            // Lines "a" and "b" give "a\r\nb\r\n", with a CRLF after every line, including the
            // last. fileContent is set even when the read fails.
            foreach (var line in command.Lines) {
                // Rejoined with the device's CRLF, whatever the platform newline.
                buff.Append(line).Append("\r\n");
            }
            fileContent = USBDevice.Encoding.GetBytes(buff.ToString());
            // An error reply, such as for a missing file, is a failed read: SendCommand reports it
            // as a failure.
            return response.Success;
        }

        public IFileTransferTask WriteFileAsync(FileBase fileCommand) {
            // The content is wrapped in a read-only MemoryStream, and these overloads do not take
            // SendCommandLock.
            return WriteFileAsync(new MemoryStream(fileCommand.GetFileContents(), false), fileCommand.FilePath.Value, Device);
        }

        public IFileTransferTask WriteFileAsync(Stream stream, string filePath) {
            return WriteFileAsync(stream, filePath, Device);
        }

        public bool WriteFile(FileBase fileCommand) {
            // Holding SendCommandLock for the whole transfer keeps SendCommand from sending
            // anything between the write command and the streamed blocks.
            lock (SendCommandLock) {
                return WriteFile(fileCommand, new FileTransferTask(), Device);
            }
        }

        public bool WriteFile(Stream stream, string filePath) {
            lock (SendCommandLock) {
                return WriteFile(stream, filePath, new FileTransferTask(), Device);
            }
        }
        
        void device_Activity(USBDevice sender, InputReceivedEventArgs e) { }

        void device_ResponseReceived(USBDevice sender, InputReceivedEventArgs e)
        {
            lock (waitCommandLock)
            {
                // Once matched, the command takes no more packets, so an unrelated packet after the
                // match cannot undo it before the sender reads it.
                if (m_WaitingCommand != null && !m_WaitingCommand.GotMatchingResponse) {
                    // Every packet is first tried as a logger error reply. An error whose prefix
                    // belongs to a different command is ignored, and the wait goes on.
                    var error = new Error("#", "d");
                    CommandFormatErrorReport formatError = null;
                    if (error.Parse(e.Data))
                    {
                        if (m_WaitingCommand.Command.VerifyPrefix(error.ErrorPrefix.Value)) {
                            m_WaitingCommand.GotMatchingResponse = true;
                            m_WaitingCommand.Result = new LoggerErrorReport(m_WaitingCommand.Command.CommandPrefix, error);
                            m_ResponseSignal.Set();
                            return;
                        }
                    }
                    else
                    {
                        //certain messages will be wrapped in a response packet, wraps both read and write responses
                        var strData = e.Data;
                        // With receive prefix "d" and command prefix "X", a packet "dX=dX=..." is
                        // parsed as "dX=...", while VerifyResponse still checks the unstripped
                        // packet.
                        var prefix = m_WaitingCommand.Command.ReceivePrefix + m_WaitingCommand.Command.CommandPrefix + "=";
                        if (e.Data.StartsWith(prefix + prefix)) {
                            strData = strData.Remove(0, prefix.Length);
                        }
                        if (m_WaitingCommand.Command.VerifyResponse(e.Data)) {
                            m_WaitingCommand.Command.Parse(strData, out formatError);
                            // A null or ValidCommandReport stored here becomes success in
                            // SendCommand, and any other report becomes a failure.
                            m_WaitingCommand.Result = formatError;
                            m_WaitingCommand.GotMatchingResponse = true;
                            m_ResponseSignal.Set();
                        }
                    }
                }
            }
        }

        internal static IFileTransferTask WriteFileAsync(FileBase fileCommand, USBDevice device) {
            return WriteFileAsync(new MemoryStream(fileCommand.GetFileContents(), false), fileCommand.FilePath.Value, device);
        }

        internal static IFileTransferTask WriteFileAsync(Stream stream, string filePath, USBDevice device) {
            var task = new FileTransferTask();
            // Runs on a thread-pool thread. Signal follows WriteFile, so Wait on the returned task
            // returns once the transfer ends or the wait's timeout passes.
            ThreadPool.QueueUserWorkItem(state => {
                WriteFile(stream, filePath, task, device);
                task.Signal();
            });
            return task;
        }

        internal static bool WriteFile(FileBase fileCommand, FileTransferTask task, USBDevice device) {
            return WriteFile(new MemoryStream(fileCommand.GetFileContents(), false), fileCommand.FilePath.Value, task, device);
        }

        internal static bool WriteFile(Stream stream, string filePath, FileTransferTask task, USBDevice device) {
            if (device.IsConnected) {
                var command = new FileWrite("#", "d", filePath);
                // The content is streamed only after a 500 ms pause that follows the write
                // command.
                device.SendAsync(command.ToString(), true);

                Thread.Sleep(500);
                var reader = new BinaryReader(stream);

                device.SimulateEcho(string.Format("++ Begun Streaming file contents to {0} ++", filePath));

                // A 70-byte stream goes out as blocks of 32, 32 and 6 bytes. Cancelled is checked
                // before each block, so blocks already sent stay sent.
                while (reader.BaseStream.Position < reader.BaseStream.Length) {
                    //check to see if we need to stop
                    if (task.Cancelled) {
                        task.Status = TaskState.Cancelled;
                        break;
                    }

                    // A short final read writes only the bytes read.
                    var buff = new byte[32];
                    long written = 0;
                    int read = 0;
                    read = reader.Read(buff, 0, buff.Length);
                    if (read < buff.Length)
                        Array.Resize(ref buff, read);

                    var lastBlock = false;
                    // After the final block the code waits for the device prompt before the loop
                    // ends.
                    if (reader.BaseStream.Position == reader.BaseStream.Length) {
                        lastBlock = true;
                    }

                    try {
                        if (!device.WriteToDefaultPipe(buff, out written)) {
                            task.Status = TaskState.Failure;
                            break;
                        }
                    }
                    catch (AccessViolationException) {
                        task.Status = TaskState.Failure;
                        break;
                    }
                    // Progress grows by each block once the pipe accepts it, and the echo shows
                    // that block as text in the device's local log.
                    task.BytesTransferred += read;
                    if (device.IsConnected) {
                        device.SimulateEcho(USBDevice.Encoding.GetString(buff));
                    }

                    if (lastBlock) {
                        device.WaitForPrompt();
                    }
                }
                // A status still Ongoing after the loop becomes Successful here.
                switch (task.Status) {
                    case TaskState.Ongoing:
                        task.Status = TaskState.Successful;
                        device.SimulateEcho("++ Completed streaming file contents ++");
                        break;
                    case TaskState.Successful:
                        device.SimulateEcho("++ Completed streaming file contents ++");
                        break;
                    case TaskState.Cancelled:
                        device.SimulateEcho("-- File stream cancelled --");
                        break;
                    case TaskState.Failure:
                        device.SimulateEcho("-- File stream failed --");
                        break;
                    default:
                        device.SimulateEcho("-- File stream ended... --");
                        break;
                }
                // Closing the reader also closes the stream it wraps.
                reader.Close();
            }
            else
            {
                // With no device connected nothing is sent, so the transfer fails.
                task.Status = TaskState.Failure;
            }
            // Only Successful returns true. Cancelled, failed and any other ending return false.
            return task.Status == TaskState.Successful;
        }
    }
}
