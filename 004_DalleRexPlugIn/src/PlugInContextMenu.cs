using System;

namespace DalleRex.PlugIn
{
    /// <summary>
    /// Delegate for handling click events on the item
    /// </summary>
    public delegate void PWContextMenuClickedEventHandler(object sender, PWContextMenuClickedEventArgs e);

}
