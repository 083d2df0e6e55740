/*
 * Tracks one file transfer for its caller. Progress, the cancel request and the status are plain
 * properties, and a manual-reset handle lets Wait block until Signal.
 */
using System.Threading;

namespace Valmebex.Logger.DeltaSeries
{
    class FileTransferTask : IFileTransferTask
    {
        ManualResetEvent m_WaitHandle = new ManualResetEvent(false);
        TaskState m_Status;

        ~FileTransferTask() {
            m_WaitHandle.Close();
        }

        #region IFileTransferTask Members

        /// <summary>
        /// Returns after Signal or after the timeout, without saying which. Once signalled, every
        /// later Wait returns at once.
        /// </summary>
        public void Wait(int timeout) {
            m_WaitHandle.WaitOne(timeout);
        }

        public void Signal() {
            m_WaitHandle.Set();
        }

        public int BytesTransferred { get; set; }
        public bool Cancelled { get; set; }
        public bool IsCompleted { get; set; }
        public TaskState Status {
            get { return m_Status; }
            set { m_Status = value; }
        }

        #endregion
    }
}
