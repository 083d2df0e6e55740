/*
 * A status bar panel that stores its own owner-draw handler in a field; passing a handler switches
 * the panel to OwnerDraw, while null keeps the default style.
 */
using System.Windows.Forms;

namespace DalleRex.PlugIn
{
    public class PWStatusBarPanel : StatusBarPanel
    {
        public StatusBarDrawItemEventHandler OnStatusBarDrawItemEventHandler;

        public PWStatusBarPanel() :
            this(null)
        {
        }
        public PWStatusBarPanel(StatusBarDrawItemEventHandler eStatusBarDrawItemEventHandler)
        {
            OnStatusBarDrawItemEventHandler = eStatusBarDrawItemEventHandler;
            if (eStatusBarDrawItemEventHandler != null)
            {
                this.Style = StatusBarPanelStyle.OwnerDraw;
            }
        }
    }
}
