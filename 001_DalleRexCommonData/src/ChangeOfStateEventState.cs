/*
 * Change-of-state level: zero or low is 0, one or high is 1, and Unknown is 2.
 */
using System.Resources;
using Valmebex.Utilities;

namespace DalleRex.CommonData {
    public enum ChangeOfStateEventState {
        ZeroLowLevel = 0,
        OneHighLevel = 1,
        Unknown = 2
    }
}
