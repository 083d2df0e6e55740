/*
 * A form opened for a plug-in, supplying its own panels, toolbars and property pages;
 * PropertiesForm calls its ApplyProperties on OK or Apply.
 */
using System.Windows.Forms;

namespace DalleRex.PlugIn
{
	/// <summary>
	/// Summary description for IPlugInForm.
	/// </summary>
    public interface IPlugInForm
	{
        IPlugBI SourcePlugIn { get;}
		bool CloseAfterCreate { get;}
		PWStatusBarPanel[] StatusBarPanels { get;}
		PWToolBar[] ToolBars { get;}
        PWTabPage[] PropertyPages { get;}

        void ApplyProperties(object sender, PlugInPropertiesEventArgs e);
    }
}
