using System;
using System.Windows.Forms;
using DalleRex.CommonData;

namespace DalleRex.PlugIn
{
	/// <summary>
	/// Summary description for IPlugBI.
	/// </summary>
    public interface IPlugBI
    {		
        /// <summary>
        /// Shown by PlugCmd.ToString for both source and destination.
        /// </summary>
        string PlugID { get;}
        string Name { get;}
        string Version { get;}
		// The host associated with the plug-in //
		IHostBI Host { get; set;}
		// Called to init a plug-in (called after host is established) //
		void Init();
		// Called to terminate a plug-in (called when the app terminates) //
		void Term();
		// Used to find out what the plug-in supports 
		bool Support(string Action);
		/// <summary>
		/// Cmd arrives lower-cased. In NativeList builds, ArgOut must be null or an ArrayList of
		/// FileSelectInfo.
		/// </summary>
		bool Exec(PlugCmd Cmd);

        /// <summary>
        /// Called by PropertiesForm on OK and on Apply for each page whose SourcePlugIn is this
        /// plug-in, after that page's form.
        /// </summary>
        void ApplyProperties(object sender, PlugInPropertiesEventArgs e);
        IPlugInForm CreateForm(int iPlugInFormID, object objData);

        PWTabPage[] PropertyPages {get;}
        PWStatusBarPanel[] StatusBarPanels { get;}
        PWToolBar[] ToolBars { get;}
        PWMenuItem[] MenuItems { get;}

        PWContextMenuItem[] ContextMenuItems(string a_strLoggerFamily, PWObject objPWObject);
    }
}
