/*
 * Bit flags for how a plug-in form starts: normally or hidden.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using DalleRex.CommonData;
using DalleRex.CommonLib;
using DalleRex.Log;

namespace DalleRex.PlugIn
{
    [Flags]
    public enum PlugInFormFlags
    {
        /// <summary>
        /// Zero means no bits are set, so a HasFlag check on it is always true; test for
        /// StartHidden instead.
        /// </summary>
        StartNormal = 0,
        StartHidden = 1,
    }
}
