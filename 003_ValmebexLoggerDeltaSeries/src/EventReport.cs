namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// An error or outcome met while talking to a logger, for the user.
    /// </summary>
    public abstract class EventReport
    {
        protected EventReport()
        {
        }

        /// <summary>
        /// What happened.
        /// </summary>
        public string Description
        {
            get { return GenerateReportString(); }
        }

        /// <summary>
        /// The short name of the kind of report.
        /// </summary>
        public string Category
        {
            get { return GetCategoryName(); }
        }

        protected abstract string GenerateReportString();

        protected abstract string GetCategoryName();

        public override string ToString()
        {
            return Category + ": " + Description;
        }
    }
}
