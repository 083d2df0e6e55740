/*
 * Declares the completion callback signature and the contract a file transfer exposes for
 * progress, cancellation, status and waiting.
 */
namespace Valmebex.Logger.DeltaSeries
{
    public delegate void TaskCompleteDelegate(object sender, TaskCompleteEventArgs e);

    public interface IFileTransferTask
    {
        int BytesTransferred { get; }

        bool Cancelled { get; set; }

        TaskState Status { get; }

        void Wait(int timeout);
    }
}
