/*
 * A WinForms menu item that keeps a separate Title string beside the visible text passed to the
 * MenuItem base.
 */
using System.Windows.Forms;

namespace DalleRex.PlugIn
{
    public class HostMenuItem : MenuItem
    {
        private string mstrTitle;

        public HostMenuItem(string astrTitle, string astrText) : base(astrText)
        {
            mstrTitle = astrTitle;
        }

        public string Title
        {
            get
            {
                return mstrTitle;
            }
            set
            {
                mstrTitle = value;
            }
        }

    }
}
