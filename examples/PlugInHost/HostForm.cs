/*
 * Implements the host side of the plug-in contract as a Windows form. Plug-ins are kept in a list,
 * and each registration adds that plug-in's menu, tool bars and status panels and rebuilds the
 * device tree. Commands pass through ExecuteReturn, which gives a separate clone to each plug-in
 * it targets and keeps the clones whose Exec accepted them. Forms that plug-ins create are stored
 * under a key of plug-in ID and form number, so GetPlugInForm and CreatePropertiesForm can find
 * them later. Every message kind funnels into Message, which writes both to the log box on the
 * form and to the console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DalleRex.CommonData;
using DalleRex.PlugIn;

namespace PlugInHost
{
    /// <summary>
    /// The host's part of the plug-in contracts: registers plug-ins, routes their commands, shows
    /// their menus, tool bars, status panels and property pages, and writes their messages to a log.
    /// </summary>
    public class HostForm : Form, IHostBI
    {
        /// <summary>
        /// The logger family passed to the plug-ins when the tree asks for their context menu
        /// items.
        /// </summary>
        public const string LoggerFamily = "DeltaSeries";

        private readonly List<IPlugBI> m_Plugs = new List<IPlugBI>();
        /// <summary>
        /// The key is PlugID and form number joined by a slash, such as "sample/1", and a second
        /// form with the same key replaces the first.
        /// </summary>
        private readonly Dictionary<string, IPlugInForm> m_Forms = new Dictionary<string, IPlugInForm>();
        private readonly MainMenu m_Menu = new MainMenu();
        private readonly TreeView m_Tree = new TreeView { Dock = DockStyle.Left, Width = 200 };
        private readonly TextBox m_Log = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        /// <summary>
        /// Taken in the constructor after the form's controls exist, so plug-ins get the context of
        /// the thread that built the form.
        /// </summary>
        private readonly SynchronizationContext m_Context;

        public readonly StatusBar StatusBar = new StatusBar { ShowPanels = true };
        /// <summary>
        /// The single site shown under the devices header. Its tree node carries it as Tag, so
        /// right clicks can find it.
        /// </summary>
        public readonly PWObject Site = PWObject.Create(ObjectType.Site, "Site1", null);

        public HostForm()
        {
            Text = "Plug-in host";
            Size = new System.Drawing.Size(800, 560);
            MenuItem mnuFile = m_Menu.MenuItems.Add("&File");
            mnuFile.MenuItems.Add("&Properties...", (s, e) => CreatePropertiesForm().ShowDialog(this));
            mnuFile.MenuItems.Add("File &formats", (s, e) => BuildFormats("fileformats"));
            mnuFile.MenuItems.Add("File formats (&faulty reply)", (s, e) => BuildFormats("brokenformats"));
            mnuFile.MenuItems.Add("E&xit", (s, e) => Close());
            Menu = m_Menu;

            // The first panel springs to fill whatever width is left, so plug-in panels added
            // later sit to its right.
            StatusBar.Panels.Add(new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Spring, Text = "Ready" });
            // Owner-drawn plug-in panels draw through the handler they carry.
            StatusBar.DrawItem += (s, e) =>
            {
                PWStatusBarPanel objPanel = e.Panel as PWStatusBarPanel;
                if (objPanel != null && objPanel.OnStatusBarDrawItemEventHandler != null)
                {
                    objPanel.OnStatusBarDrawItemEventHandler(s, e);
                }
            };
            m_Tree.NodeMouseClick += (s, e) =>
            {
                PWObject objPWObject = e.Node.Tag as PWObject;
                // Only right clicks on nodes tagged with a PWObject open a menu. The header node
                // has no tag and is ignored.
                if (e.Button == MouseButtons.Right && objPWObject != null)
                {
                    new ContextMenu(GetPlugInContextMenuItems(LoggerFamily, objPWObject)).Show(m_Tree, e.Location);
                }
            };
            StatusBar.Height = 26;
            // The filling log comes first in the collection, so it is docked last and takes the
            // space left by the status bar and the tree.
            Controls.AddRange(new Control[] { m_Log, m_Tree, StatusBar });
            m_Context = SynchronizationContext.Current;
            // Term is called on every registered plug-in when the form closes.
            FormClosed += (s, e) => m_Plugs.ForEach(p => p.Term());
        }

        /// <summary>
        /// Gives the plug-in this host, initialises it and shows what it contributes.
        /// </summary>
        public bool Register(IPlugBI Plug)
        {
            // Registering the same plug-in twice returns false and does not call Init again.
            if (m_Plugs.Contains(Plug))
            {
                return false;
            }
            m_Plugs.Add(Plug);
            // Host is set before Init, so the plug-in can already use the host while it
            // initialises.
            Plug.Host = this;
            Plug.Init();

            MenuItem mnuPlug = m_Menu.MenuItems.Add(Plug.Name);
            mnuPlug.MenuItems.AddRange(Plug.MenuItems);
            foreach (PWToolBar objToolBar in Plug.ToolBars)
            {
                objToolBar.Dock = DockStyle.Top;
                Controls.Add(objToolBar);
            }
            StatusBar.Panels.AddRange(Plug.StatusBarPanels);

            HostAppInfo objInfo = GetAppInfo();
            // The tree is cleared and rebuilt on every registration, so it shows the current
            // devices header with the single Site node.
            m_Tree.Nodes.Clear();
            TreeNode objRoot = m_Tree.Nodes.Add(objInfo.DevicesHeader);
            objRoot.Nodes.Add(new TreeNode(Site.Name) { Tag = Site });
            objRoot.Expand();
            // The database plug-in is the first registered one that supports "database", or
            // "none".
            Message("Registered " + Plug.Name + " " + Plug.Version + "; database plug-in: " + (objInfo.Database == null ? "none" : objInfo.Database.PlugID));
            return true;
        }

        public bool Execute(PlugCmd Cmd)
        {
            ArrayList alReplies;
            return ExecuteReturn(Cmd, out alReplies);
        }

        /// <summary>
        /// An empty target reaches every plug-in; otherwise the plug-in whose PlugID it is, or that
        /// supports it. Each gets its own copy; the copies whose Exec returned true are the replies.
        /// </summary>
        public bool ExecuteReturn(PlugCmd Cmd, out ArrayList RetList)
        {
            RetList = new ArrayList();
            foreach (IPlugBI objPlug in m_Plugs)
            {
                // For example, the target "sample" skips a plug-in whose PlugID differs, unless
                // its Support("sample") returns true.
                if (Cmd.TargetID != "" && Cmd.TargetID != objPlug.PlugID && !objPlug.Support(Cmd.TargetID))
                {
                    continue;
                }
                // Each plug-in gets a clone with DestPlug set to itself, and the reply list holds
                // those clones, not Cmd.
                PlugCmd objCopy = Cmd.Clone();
                objCopy.DestPlug = objPlug;
                if (objPlug.Exec(objCopy))
                {
                    RetList.Add(objCopy);
                }
                // Each copy is logged, whether or not it was accepted.
                DebugMessage(objCopy.ToString());
            }
            // True when at least one plug-in accepted. If no plug-in matched, or none accepted,
            // the result is false.
            return RetList.Count > 0;
        }

        /// <summary>
        /// Collects the formats the plug-ins offer, then sends "export" to the plug-in of the first.
        /// </summary>
        public void BuildFormats(string strCmd)
        {
            NativeList objList = new NativeList();
            try
            {
                objList.IssueBuild(null, this, "", strCmd);
            }
            catch (NativeListException ex)
            {
                // The error is logged and the method stops, so no export is sent.
                ErrorMessage(ex.Message + " (" + ex.InnerException.GetType().Name + ")");
                return;
            }
            for (int i = 0; i < objList.Count; i++)
            {
                Message("Format " + objList.Item(i).Format + " (" + objList.Item(i).Name + ") from " + objList.Item(i).Plug.PlugID);
            }
            if (objList.Count == 0)
            {
                return;
            }
            // The first format is looked up again by its Format to get its item, and Export is
            // sent only to that item's plug-in, with the format as the argument.
            NativeItem objItem = objList.Find(objList.Item(0).Format);
            Execute(new PlugCmd(null, objItem.Plug.PlugID, "Export", objItem.Format));
        }

        /// <summary>
        /// A properties dialog holding the pages of every plug-in and of every plug-in form.
        /// </summary>
        public PropertiesForm CreatePropertiesForm()
        {
            PropertiesForm dlgProperties = new PropertiesForm(this);
            List<PWTabPage> lstPages = new List<PWTabPage>();
            // Plug-in pages come first, followed by those of each stored plug-in form.
            m_Plugs.ForEach(p => lstPages.AddRange(p.PropertyPages));
            foreach (IPlugInForm objForm in m_Forms.Values)
            {
                lstPages.AddRange(objForm.PropertyPages);
            }
            lstPages.ForEach(dlgProperties.AddTabPage);
            return dlgProperties;
        }

        public HostAppInfo GetAppInfo()
        {
            // Find returns null when no plug-in supports "database", and Register logs that case
            // as "none".
            return new HostAppInfo(this, m_Plugs.Find(p => p.Support("database")));
        }

        public Form MainForm
        {
            get { return this; }
        }

        /// <summary>
        /// The items of every plug-in whose object type covers the object; a click on one calls its
        /// handler with the object.
        /// </summary>
        public PWContextMenuItem[] GetPlugInContextMenuItems(string a_strLoggerFamily, PWObject objPWObject)
        {
            List<PWContextMenuItem> lstItems = new List<PWContextMenuItem>();
            foreach (IPlugBI objPlug in m_Plugs)
            {
                foreach (PWContextMenuItem objItem in objPlug.ContextMenuItems(a_strLoggerFamily, objPWObject))
                {
                    // ObjectType is compared as a set of bit flags, so an item is shown when it
                    // shares any bit with the object's type.
                    if ((objItem.ObjectType & objPWObject.DataObjectType) != 0)
                    {
                        ((MenuItem)objItem).Click += (s, e) => objItem.Click?.Invoke(s, new PWContextMenuClickedEventArgs(objPWObject));
                        lstItems.Add(objItem);
                    }
                }
            }
            return lstItems.ToArray();
        }

        public IPlugInForm CreatePlugInForm(IPlugBI objSourcePlugIn, int iFormID, object objData, PlugInFormFlags ePlugInFormFlags)
        {
            IPlugInForm objForm = objSourcePlugIn.CreateForm(iFormID, objData);
            // The form is stored even when it starts hidden.
            m_Forms[objSourcePlugIn.PlugID + "/" + iFormID] = objForm;
            Form frm = objForm as Form;
            // A form is shown only if it is a Form and StartHidden is not set.
            if (frm != null && (ePlugInFormFlags & PlugInFormFlags.StartHidden) == 0)
            {
                frm.Show(this);
            }
            return objForm;
        }

        public IPlugInForm GetPlugInForm(IPlugBI objSourcePlugIn, int iFormID)
        {
            IPlugInForm objForm;
            // TryGetValue leaves objForm null when no form was created under that key.
            m_Forms.TryGetValue(objSourcePlugIn.PlugID + "/" + iFormID, out objForm);
            return objForm;
        }

        public void Message(string strMessage)
        {
            m_Log.AppendText(strMessage + Environment.NewLine);
            Console.WriteLine(strMessage);
        }

        public void InternetMessage(string strMessage)
        {
            Message("Internet: " + strMessage);
        }

        public void ErrorMessage(string Message)
        {
            // This overload logs the error without showing a message box.
            ErrorMessage(false, Message);
        }

        public void ErrorMessage(bool showErrorWindow, string Message)
        {
            // "this." is needed because the parameter named Message hides the method of the same
            // name.
            this.Message("Error: " + Message);
            if (showErrorWindow)
            {
                MessageBox.Show(this, Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void WarningMessage(string strMessage)
        {
            Message("Warning: " + strMessage);
        }

        public void DebugMessage(string Message)
        {
            this.Message("  " + Message);
        }

        public void ShowMessages(bool bShow)
        {
            // Hiding the log affects only the form, and messages still reach the console.
            m_Log.Visible = bShow;
        }

        public SynchronizationContext GetSynchronizationContext()
        {
            return m_Context;
        }
    }
}
