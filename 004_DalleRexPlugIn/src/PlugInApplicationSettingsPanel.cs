/*
 * Handler signature for events raised when plug-in properties are applied.
 */
using System.Windows.Forms;
using DalleRex.Log;

namespace DalleRex.PlugIn
{
    public delegate void OnApplyPlugInPropertiesEventHandler(object sender, PlugInPropertiesEventArgs e);  
}
