using CommonLib;

namespace DalleRex.CommonData
{
    /// <summary>
    /// Standard Data Block
    /// </summary>
    public class StandardDataBlock
    {
        #region Constructor/C'tor

        /// <summary>
        /// Empty placeholder block type.
        /// </summary>
        public StandardDataBlock()
        {
        }

        #endregion
    }
}
