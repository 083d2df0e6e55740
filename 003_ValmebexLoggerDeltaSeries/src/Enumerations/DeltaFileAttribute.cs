using System;

namespace Valmebex.Logger.DeltaSeries.Enumerations
{
    /// <summary>
    /// The attribute bits of an entry in a directory listing of the logger's card.
    /// </summary>
    [Flags]
    public enum DeltaFileAttribute
    {
        None = 0,
        ReadOnly = 0x01,
        Hidden = 0x02,
        System = 0x04,
        Directory = 0x10,
        Archive = 0x20
    }
}
