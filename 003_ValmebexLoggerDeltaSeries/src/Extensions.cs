using System.Diagnostics;

namespace Valmebex.Logger.DeltaSeries
{
    public static class Extensions
    {
        /// <summary>
        /// Detects hosting inside the Visual Studio designer by process name, so any other host
        /// returns false.
        /// </summary>
        public static bool IsDesignTime()
        {
            string basePath = Process.GetCurrentProcess().ProcessName;

            if (basePath == @"devenv")
            {
                return true;
            }

            return false;
        }
    }
}
