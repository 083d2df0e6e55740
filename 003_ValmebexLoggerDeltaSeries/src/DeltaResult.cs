/*
 * Pairs a success flag, fixed at construction, with a settable result such as an EventReport.
 */
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    public class DeltaResult<T>
    {
        public bool Success { get; private set; }
        public T Result { get; set; }
        
        public DeltaResult(bool success) {
            this.Success = success;
        }
    }
}
