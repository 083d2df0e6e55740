/*
 * Reports design time only when the current process name is exactly devenv; any other host returns
 * false.
 */
using System.Diagnostics;

namespace Valmebex.Logger.DeltaSeries
{
    public static class Extensions
    {
        public static bool IsDesignTime()
        {
            string processName = Process.GetCurrentProcess().ProcessName;

            if (processName == @"devenv")
            {
                return true;
            }

            return false;
        }
    }
}
