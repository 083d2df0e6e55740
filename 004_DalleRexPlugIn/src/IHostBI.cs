/*
 * Contract the host offers plug-ins: registration, command dispatch through PlugCmd, plug-in forms
 * and context menus, message output, and a synchronization context. A plug-in reaches these
 * through its Host property once the host has been set.
 */
using System.Windows.Forms;
using System.Collections;
using DalleRex.CommonData;
using System.Threading;

namespace DalleRex.PlugIn
{
	/// <summary>
	/// Summary description for IHostBI.
	/// </summary>
    public interface IHostBI
    {
        // Plug registration methods //
        bool Register(IPlugBI Plug);
        bool Execute(PlugCmd Cmd);
        /// <summary>
        /// RetList carries the answered commands; NativeList.IssueBuild reads each entry as a
        /// PlugCmd whose ArgOut and DestPlug a handler filled in.
        /// </summary>
        bool ExecuteReturn(PlugCmd Cmd, out ArrayList RetList);

        HostAppInfo GetAppInfo();
        Form MainForm { get;}

        PWContextMenuItem[] GetPlugInContextMenuItems(string a_strLoggerFamily, PWObject objPWObject);

        IPlugInForm CreatePlugInForm(IPlugBI objSourcePlugIn, int iFormID, object objData, PlugInFormFlags ePlugInFormFlags);
        IPlugInForm GetPlugInForm(IPlugBI objSourcePlugIn, int iFormID);
        
        void Message(string strMessage);
        void InternetMessage(string strMessage);
        void ErrorMessage(string Message);
        void ErrorMessage(bool showErrorWindow, string Message);
        void WarningMessage(string strMessage);
        void DebugMessage(string Message);
		void ShowMessages(bool bShow);

        /// <summary>
        /// Plug-ins can Post or Send delegates to run on the context the host returns.
        /// </summary>
        SynchronizationContext GetSynchronizationContext();
    }
}
