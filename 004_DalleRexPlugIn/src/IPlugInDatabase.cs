/*
 * A plug-in that also supplies database views as WinForms controls.
 */
using System.Windows.Forms;

namespace DalleRex.PlugIn
{
    public interface IPlugInDatabase : IPlugBI
    {
        Control [] GetDatabases();
    }
}
