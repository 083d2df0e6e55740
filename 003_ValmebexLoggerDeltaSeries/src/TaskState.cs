namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Status of a running or finished task; only Ongoing is not final.
    /// </summary>
    public enum TaskState
    {
        /// <summary>
        /// Task is still running.
        /// </summary>
        Ongoing,
        /// <summary>
        /// Task completed successfully.
        /// </summary>
        Successful,
        /// <summary>
        /// Task was cancelled.
        /// </summary>
        Cancelled,
        /// <summary>
        /// Error in task.
        /// </summary>
        Failure
    }
}
