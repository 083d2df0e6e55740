/*
 * Tracks one command sent to the logger until a matching reply or a timeout ends the wait. The
 * constructor renders the command text in the chosen format. StartTimer arms a one-shot timer.
 * Each incoming response is offered to AttemptResponseParse, which accepts either a valid reply or
 * an error reply for this command. When it accepts one, it records any errors, marks the reply
 * received, releases Wait, stops the timer and raises ResponseReceived. If the timer fires first,
 * it adds a timeout error and releases Wait. ResponseStatus, the error list and the timer are
 * shared with the timer thread through timerPadlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    internal class CommandResponseArgs
    {
        #region Public event
        public event EventHandler ResponseReceived;
        #endregion Public event

        #region Public Properties
        /// <summary>
        /// Copies the list on every read, and HasErrors makes such a copy just to count it.
        /// </summary>
        public EventReport[] Errors { get { return m_Errors.ToArray(); } }
        public bool HasErrors { get { return Errors.Length > 0; } }
        public ResponseState ResponseStatus { get; private set; }
        public DeltaCommand Command { get; private set; }
        public string Key { get; private set; }
        public CommandFormat SendFormat { get; private set; }
        public string CommandAsSent { get; private set; }
        #endregion Public Properties

        #region Constructor
        public CommandResponseArgs(DeltaCommand command, CommandFormat sendFormat)
            : this("Generic", command, sendFormat)
        { }

        public CommandResponseArgs(string key, DeltaCommand command, CommandFormat sendFormat)
        {
            Key = key;
            Command = command;
            SendFormat = sendFormat;
            // Rendered once here and reused as the sent text in any logger error report.
            CommandAsSent = command.ToString(SendFormat);
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Returns false and leaves status, errors and timer untouched when the response is neither
        /// a valid reply nor an error reply for this command.
        /// </summary>
        public bool AttemptResponseParse(string response)
        {
            var responseHandled = false;
            // Recognises an error reply, which is charged to this command only if its lower-cased
            // prefix passes VerifyPrefix.
            var foundError = new Error("#", "d");
            // Starts as a valid report so that, when no branch parses, the check below adds
            // nothing.
            CommandFormatErrorReport formaterror = new ValidCommandReport();

            if (Command.VerifyResponse(response))
            {
                // A reply that parses with a format problem still counts as handled, and the
                // problem is added to the errors.
                Command.Parse(response, out formaterror);
                responseHandled = true;
            }
            else if (foundError.Parse(response) && Command.VerifyPrefix(foundError.ErrorPrefix.ToString().ToLower()))
            {
                // The lock is the one the timer callback holds to add its timeout error.
                lock (timerPadlock)
                    m_Errors.Add(new LoggerErrorReport(foundError.ErrorPrefix.Value, CommandAsSent, foundError));
                responseHandled = true;
            }

            if (!(formaterror is ValidCommandReport) && formaterror != null)
                lock (timerPadlock)
                    m_Errors.Add(formaterror);

            if (responseHandled)
            {
                // The status is set before the timer is stopped and released. A callback already
                // running then sees ResponseReceived and adds no timeout error.
                ResponseStatus = ResponseState.ResponseReceived;
                resetEvent.Set();
                lock (timerPadlock)
                {
                    if (m_Timer != null)
                    {
                        m_Timer.Dispose();
                        m_Timer = null;
                    }
                }
                if (ResponseReceived != null)
                    ResponseReceived(this, null);
            }
            return responseHandled;
        }

        public void StartTimer(TimeSpan timeout)
        {
            // Rounded to whole milliseconds, so a 250.4 ms TimeSpan arms a 250 ms timer.
            StartTimer((int)Math.Round(timeout.TotalMilliseconds));
        }

        public void StartTimer(int milliSeconds)
        {
            // Only arms from Idle, so a second call, or one made after a reply or timeout, does
            // nothing.
            if (ResponseStatus == ResponseState.Idle)
            {
                m_CurrentTotalTimerDuration = milliSeconds;
                ResponseStatus = ResponseState.WaitingForResponse;
                // A period of Infinite makes the timer fire once.
                m_Timer = new Timer(TimerCallback, null, milliSeconds, Timeout.Infinite);
            }
        }

        public void ForceTimeout()
        {
            // A timer callback that runs afterwards sees ForcedTimeout rather than
            // WaitingForResponse, so it adds no second timeout error.
            ResponseStatus = ResponseState.ForcedTimeout;
            TimeOutOccured();
        }

        /// <summary>
        /// Restarts the full original duration, not the remaining time. It does nothing once the
        /// timer has fired or a reply has been handled.
        /// </summary>
        public void ResetTimer()
        {
            lock (timerPadlock)
            {
                if (m_Timer != null)
                {
                    m_Timer.Change(m_CurrentTotalTimerDuration, Timeout.Infinite);
                }
            }
        }

        public void Wait()
        {
            // The event is manual-reset, so once set, every later Wait returns at once. If the
            // timer was never started and no reply arrives, nothing sets the event.
            resetEvent.WaitOne();
        }
        #endregion Public Methods

        #region Instance Variables
        private Timer m_Timer;
        /// <summary>
        /// Stored so that ResetTimer can restart the same duration.
        /// </summary>
        private int m_CurrentTotalTimerDuration;
        #endregion Instance Variables

        #region Private Methods

        private void TimeOutOccured()
        {
            m_Errors.Add(new TimeOutErrorReport(Command));
            resetEvent.Set();
        }

        private void TimerCallback(object state)
        {
            lock (timerPadlock)
            {
                if (ResponseStatus == ResponseState.WaitingForResponse)
                {
                    ResponseStatus = ResponseState.TimedOut;
                    TimeOutOccured();
                }
                // Released and cleared so that a later ResetTimer cannot rearm a timer that has
                // already fired.
                if (m_Timer != null)
                    m_Timer.Dispose();
                m_Timer = null;
            }
        }
        #endregion Private Methods

        /// <summary>
        /// Added to under timerPadlock by both the parse path and the timer callback.
        /// </summary>
        private List<EventReport> m_Errors = new List<EventReport>();

        private object timerPadlock = new object();

        private ManualResetEvent resetEvent = new ManualResetEvent(false);

        ~CommandResponseArgs()
        {
            // Releases the wait handle when the object is finalised.
            resetEvent.Close();
        }

        #region Enumerations
        /// <summary>
        /// StartTimer moves the state from Idle to WaitingForResponse. A handled reply sets
        /// ResponseReceived and a timer firing sets TimedOut. ForceTimeout sets ForcedTimeout from
        /// any state.
        /// </summary>
        public enum ResponseState
        {
            Idle,
            WaitingForResponse,
            ForcedTimeout,
            ResponseReceived,
            TimedOut
        }
        #endregion Enumerations
    }
}
