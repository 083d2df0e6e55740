// Stand-in for the maker's USB layer (assembly MWinUSB, namespace Valmebex.Communications.USB), which can't be had.
// There is no hardware: the caller that attaches a device (an example or a test) answers each command text sent to
// it through Responder, and each block written to its default pipe through PipeResponder.
// Every answer comes back later, in order, on another thread, through ResponseReceived.
using System;
using System.Text;
using System.Threading.Tasks;

namespace Valmebex.Communications.USB
{
    /// <summary>
    /// Handler of text coming from a device.
    /// </summary>
    public delegate void InputReceivedDelegate(USBDevice sender, InputReceivedEventArgs e);

    /// <summary>
    /// Text that came from a device.
    /// </summary>
    public class InputReceivedEventArgs : EventArgs
    {
        public string Data { get; private set; }

        public InputReceivedEventArgs(string data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// The operating-system side of a device: its path.
    /// </summary>
    public class WinUSBDevice
    {
        public string Path { get; private set; }

        public WinUSBDevice(string path)
        {
            Path = path;
        }

        public override string ToString()
        {
            return Path;
        }
    }

    /// <summary>
    /// One logger on the USB link. Text goes out with SendAsync and raw bytes with WriteToDefaultPipe; what the
    /// device answers is raised, one answer at a time and in the order sent, on a pool thread.
    /// </summary>
    public class USBDevice
    {
        /// <summary>
        /// Encoding of the link's text. Latin-1 maps each byte value to one character, so file bytes survive the
        /// round trip.
        /// </summary>
        public static Encoding Encoding = Encoding.GetEncoding(28591);

        /// <summary>
        /// Longest wait of WaitForPrompt, in milliseconds.
        /// </summary>
        public const int PromptTimeout = 2000;

        private readonly object m_OutputLock = new object();
        private Task m_Output = Task.FromResult(0);
        private volatile bool m_IsConnected = true;

        /// <summary>
        /// A new device is open; attach it to the observer to report it.
        /// </summary>
        public USBDevice(string path)
        {
            WinUSBDevice = new WinUSBDevice(path);
        }

        public WinUSBDevice WinUSBDevice { get; private set; }

        public bool IsConnected
        {
            get { return m_IsConnected; }
        }

        /// <summary>
        /// Set by the caller playing the logger: called with each command text sent; the text it returns, if not
        /// null or empty, is the device's answer.
        /// </summary>
        public Func<string, string> Responder { get; set; }

        /// <summary>
        /// Set by the caller playing the logger: called with each block written to the default pipe; the text it
        /// returns, if not null or empty, is the device's answer.
        /// </summary>
        public Func<byte[], string> PipeResponder { get; set; }

        /// <summary>
        /// Raised with each answer of the device.
        /// </summary>
        public event InputReceivedDelegate ResponseReceived;

        /// <summary>
        /// Raised with all traffic shown on a terminal: texts sent, echoes and answers.
        /// </summary>
        public event InputReceivedDelegate Activity;

        /// <summary>
        /// Raised once when the device is closed or unplugged.
        /// </summary>
        public event EventHandler Disconnected;

        public void SendAsync(string text)
        {
            SendAsync(text, false);
        }

        /// <summary>
        /// Sends a command text and returns at once; the answer comes through ResponseReceived. dataFollows tells
        /// that raw bytes follow on the default pipe.
        /// </summary>
        public void SendAsync(string text, bool dataFollows)
        {
            if (!IsConnected)
                return;
            RaiseActivity(text);
            Enqueue(() => Answer(Responder, text));
        }

        /// <summary>
        /// Writes one block of raw bytes; the number written is the block's length. False when the device is closed.
        /// </summary>
        public bool WriteToDefaultPipe(byte[] data, out long written)
        {
            written = 0;
            if (!IsConnected)
                return false;
            var block = (byte[])data.Clone();
            written = block.Length;
            Enqueue(() => Answer(PipeResponder, block));
            return true;
        }

        /// <summary>
        /// Shows a text on the terminal (Activity) as if the device had echoed it.
        /// </summary>
        public void SimulateEcho(string text)
        {
            RaiseActivity(text);
        }

        /// <summary>
        /// Waits, at most PromptTimeout ms, until the device has given every answer queued so far and is ready.
        /// </summary>
        public void WaitForPrompt()
        {
            Task pending;
            lock (m_OutputLock)
            {
                pending = m_Output;
            }
            try
            {
                pending.Wait(PromptTimeout);
            }
            catch (AggregateException)
            {
                // A responder that threw has no answer to wait for.
            }
        }

        /// <summary>
        /// Closes the device; later sends are dropped and answers still queued are not raised.
        /// </summary>
        public void DisconnectDevice()
        {
            if (!m_IsConnected)
                return;
            m_IsConnected = false;
            var handler = Disconnected;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the device again, as when it is plugged back in.
        /// </summary>
        internal void Connect()
        {
            m_IsConnected = true;
        }

        public override string ToString()
        {
            return WinUSBDevice.ToString();
        }

        private void Enqueue(Action work)
        {
            lock (m_OutputLock)
            {
                m_Output = m_Output.ContinueWith(previous => work(), TaskScheduler.Default);
            }
        }

        private void Answer<T>(Func<T, string> responder, T input)
        {
            if (responder == null)
                return;
            var answer = responder(input);
            if (!string.IsNullOrEmpty(answer))
                Deliver(answer);
        }

        private void Deliver(string text)
        {
            if (!IsConnected)
                return;
            var e = new InputReceivedEventArgs(text);
            var activity = Activity;
            if (activity != null)
                activity(this, e);
            var handler = ResponseReceived;
            if (handler != null)
                handler(this, e);
        }

        private void RaiseActivity(string text)
        {
            var handler = Activity;
            if (handler != null)
                handler(this, new InputReceivedEventArgs(text));
        }
    }
}
