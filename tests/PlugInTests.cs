/*
 * These xUnit facts exercise the plug-in kit's command routing, format-list building, properties
 * dialog, status-bar progress panel, menu items and host info. TestHost keeps the registered
 * TestPlug instances and routes each PlugCmd to the plug-ins whose ID matches, giving each one its
 * own clone of the command. TestHost, TestPlug and TestForm all append every call they receive to
 * one shared string list, so each fact checks the order of calls by comparing that list.
 * AddStatusBar builds a status bar whose DrawItem event is forwarded to the plug-in panel, the way
 * a host would do it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalleRex.CommonData;
using DalleRex.PlugIn;
using Xunit;

namespace DeltaSeries.Tests
{
    /// <summary>
    /// The plug-in kit's jobs (part 004), with a small host and plug-in that log what reaches them.
    /// </summary>
    public class PlugInTests
    {
        /// <summary>
        /// One log shared by the host, plug-ins and forms of a fact; xUnit creates a new instance
        /// of the class for each fact, so the log starts empty every time.
        /// </summary>
        private readonly List<string> m_Log = new List<string>();

        [Fact]
        public void CommandBus_RoutesLowerCasedCommandToPlugInAndCollectsReplies()
        {
            TestHost objHost = new TestHost(m_Log);
            TestPlug objSource = new TestPlug("src", m_Log), objTarget = new TestPlug("p1", m_Log);
            objHost.Register(objTarget);

            ArrayList alReplies;
            // Only objTarget is registered, so ExecuteReturn calls its Exec once and returns true
            // because exactly one reply was collected.
            Assert.True(objHost.ExecuteReturn(new PlugCmd(objSource, "p1", "OPEN", null), out alReplies));

            // The plug-in logs Cmd.Cmd as it receives it, so "open" here shows that PlugCmd stores
            // the command lower-cased.
            Assert.Equal(new[] { "p1:open" }, m_Log);
            // The reply is the clone the host sent, with DestPlug already set, so its ToString can
            // name both the source and the destination plug-in.
            Assert.Equal("Command 'open' from [src] to [p1]", alReplies[0].ToString());
        }

        [Fact]
        public void NativeList_CollectsOfferedFormatsAndFindsTheirPlugIn()
        {
            TestHost objHost = new TestHost(m_Log);
            // Exec copies Reply into ArgOut, so each plug-in's offered format comes back inside
            // its cloned command.
            TestPlug objCsv = new TestPlug("csv", m_Log) { Reply = new ArrayList { new FileSelectInfo("CSV", "Text", "csv") } };
            TestPlug objXml = new TestPlug("xml", m_Log) { Reply = new ArrayList { new FileSelectInfo("XML", "Xml", "xml") } };
            objHost.Register(objCsv);
            objHost.Register(objXml);
            NativeList objList = new NativeList();

            // An empty target ID makes TestHost send the command to every registered plug-in.
            objList.IssueBuild(null, objHost, "", "formats");

            Assert.Equal(2, objList.Count);
            Assert.Same(objXml, objList.Find("XML").Plug);
            // Find("xml") returns null, so the lookup matches the first FileSelectInfo value
            // exactly; it does not fall back to a case-insensitive match or to the third value.
            Assert.Null(objList.Find("xml"));
        }

        [Fact]
        public void NativeList_FaultyReply_ThrowsNativeListExceptionWithText()
        {
            TestHost objHost = new TestHost(m_Log);
            // The reply holds a plain string instead of a FileSelectInfo, which is the faulty
            // case.
            objHost.Register(new TestPlug("p1", m_Log) { Reply = new ArrayList { "CSV" } });

            // The cast failure inside IssueBuild must come out wrapped in NativeListException,
            // with the original exception kept as InnerException.
            NativeListException ex = Assert.Throws<NativeListException>(() => new NativeList().IssueBuild(null, objHost, "", "formats"));

            Assert.Equal("Error building the list of file formats.", ex.Message);
            Assert.IsType<InvalidCastException>(ex.InnerException);
        }

        [Fact]
        public void PropertiesForm_OkAndApply_CallFormThenPlugInThenHost()
        {
            TestHost objHost = new TestHost(m_Log);
            TestPlug objPlug = new TestPlug("p1", m_Log);
            objHost.Register(objPlug);
            using (PropertiesForm dlgProperties = new PropertiesForm(objHost))
            {
                // The page links the title "Page", objPlug and a TestForm, so one apply reaches
                // both of them.
                dlgProperties.AddTabPage(new PWTabPage("Page", objPlug, new TestForm(m_Log), new Panel()));
                dlgProperties.Show();
                Button btnApply = (Button)dlgProperties.Controls["btnApply"];
                Button btnOK = (Button)dlgProperties.Controls["btnOK"];
                // The layout must keep the Apply button fully inside the client area, with OK to
                // its left.
                Assert.True(dlgProperties.ClientRectangle.Contains(btnApply.Bounds) && btnOK.Right < btnApply.Left);

                btnApply.PerformClick();
                btnOK.PerformClick();
            }

            // Each click runs this sequence in order: the form, then the plug-in, then
            // host.Execute, which logs the command and then routes it to p1, the only registered
            // plug-in.
            string[] astrOnce = { "form:Page", "plug:Page", "host:applyproperties", "p1:applyproperties" };
            // The same sequence appears twice, once for Apply and once for OK.
            Assert.Equal(astrOnce.Concat(astrOnce), m_Log);
        }

        [Fact]
        public void StatusBarProgress_DrawsInsideItsPanel_AbortsAndClears()
        {
            using (Form frmHost = new Form())
            {
                PWStatusBar objStatusBar = AddStatusBar(frmHost);
                // A minimum above zero: Clear goes back to it.
                PWStatusBarProgressBar.PWStatusBarProgressBarProperties objProperties = new PWStatusBarProgressBar.PWStatusBarProgressBarProperties(10, 100, 10, "");
                PWStatusBarProgressBar objProgress = new PWStatusBarProgressBar(objStatusBar.Progress, ref objProperties);
                objProgress.HasAbortButton = true;
                objProgress.AbortButtonClicked += (s, e) => m_Log.Add("abort");
                frmHost.Show();
                objStatusBar.Refresh();
                objProgress.Text = "Working";
                objProgress.Value = 40;
                for (int i = 0; i < 3; i++)
                {
                    objStatusBar.Refresh();
                    Application.DoEvents();
                }
                // Single() also asserts that exactly one ProgressBar and one Button were added to
                // the status bar.
                ProgressBar objBar = objStatusBar.Controls.OfType<ProgressBar>().Single();
                Button btnAbort = objStatusBar.Controls.OfType<Button>().Single();

                // The bar must be visible and lie horizontally within the panel's Bounds.
                Assert.True(objBar.Visible && objBar.Left >= objProgress.Bounds.Left && objBar.Right <= objProgress.Bounds.Right);
                btnAbort.PerformClick();
                Assert.Equal(new[] { "abort" }, m_Log);

                // Clear must hide both controls, reset Value to the minimum (10, not 0) and empty
                // the text.
                objProgress.Clear();
                Assert.False(objBar.Visible || btnAbort.Visible);
                Assert.Equal(10, objProgress.Value);
                Assert.Equal("", objProgress.Text);
            }
        }

        [Fact]
        public void StatusBarProgress_CaptionEndsBeforeTheBar()
        {
            using (Form frmHost = new Form())
            {
                PWStatusBar objStatusBar = AddStatusBar(frmHost);
                PWStatusBarProgressBar.PWStatusBarProgressBarProperties objProperties = new PWStatusBarProgressBar.PWStatusBarProgressBarProperties(0, 100, 50, "Working");
                // The instance is not kept; the later lookup of the ProgressBar relies on
                // construction alone having attached the bar.
                new PWStatusBarProgressBar(objStatusBar.Progress, ref objProperties);
                frmHost.Show();
                Application.DoEvents();
                ProgressBar objBar = objStatusBar.Controls.OfType<ProgressBar>().Single();

                // The caption is drawn on the event's Graphics: here a white bitmap.
                using (Bitmap bmp = new Bitmap(objStatusBar.Width, objStatusBar.Height))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    // The rectangle's right edge lies two pixels past the bar's right edge, with a
                    // 2-pixel top inset. For example, a bar ending at 300 with a panel width of
                    // 200 gives a left edge of 102.
                    Rectangle rcPanel = new Rectangle(objBar.Right + 2 - objStatusBar.Progress.Width, 2, objStatusBar.Progress.Width, objStatusBar.Height - 4);
                    // The handler is called directly with panel index 1, the plug-in panel, so the
                    // drawing lands on the bitmap and not on the screen.
                    objStatusBar.Progress.OnStatusBarDrawItemEventHandler(objStatusBar, new StatusBarDrawItemEventArgs(g, objStatusBar.Font, rcPanel, 1, DrawItemState.None, objStatusBar.Progress));
                    // This finds the rightmost column that holds any non-white pixel, or -1 when
                    // nothing was drawn.
                    int iTextRight = Enumerable.Range(0, bmp.Width).Where(x => Enumerable.Range(0, bmp.Height).Any(y => bmp.GetPixel(x, y).ToArgb() != Color.White.ToArgb())).DefaultIfEmpty(-1).Max();

                    // A lower bound of 1 makes a blank bitmap (-1) fail; the upper bound requires
                    // the caption to end before the bar starts.
                    Assert.InRange(iTextRight, 1, objBar.Left - 1);
                }
            }
        }

        [Fact]
        public void MenuAndContextMenuItems_ClickReachTheirPlugIn()
        {
            TestHost objHost = new TestHost(m_Log);
            TestPlug objPlug = new TestPlug("p1", m_Log);
            objHost.Register(objPlug);
            PWObject objSite = PWObject.Create(ObjectType.Site, "Site1", null);

            // Each access to MenuItems builds new items, so this click goes to a fresh PWMenuItem
            // whose handler logs "menu:p1".
            new MainMenu(objPlug.MenuItems).MenuItems[0].PerformClick();
            // The plug-in offers a Site item and a Group item; the host keeps only items whose
            // ObjectType flags overlap the object's type, so one is left.
            PWContextMenuItem[] aobjItems = objHost.GetPlugInContextMenuItems("DeltaSeries", objSite);
            new ContextMenu(aobjItems).MenuItems[0].PerformClick();

            Assert.Single(aobjItems);
            Assert.Equal(new[] { "menu:p1", "context:Site1" }, m_Log);
        }

        [Fact]
        public void HostAppInfo_GivesHostFormDatabaseAndDevicesHeader()
        {
            using (Form frmTop = new Form())
            {
                TestPlug objDatabase = new TestPlug("db", m_Log);
                HostAppInfo objInfo = new HostAppInfo(frmTop, objDatabase);

                Assert.Same(frmTop, objInfo.FormTop);
                Assert.Same(objDatabase, objInfo.Database);
                // Given only a form and a database, DevicesHeader is expected to be "Devices".
                Assert.Equal("Devices", objInfo.DevicesHeader);
            }
        }

        /// <summary>
        /// A status bar with a spring panel and a plug-in panel, forwarding DrawItem as a host does.
        /// </summary>
        private static PWStatusBar AddStatusBar(Form frmHost)
        {
            PWStatusBar objStatusBar = new PWStatusBar { ShowPanels = true, Height = 26 };
            objStatusBar.Panels.Add(new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Spring });
            objStatusBar.Panels.Add(objStatusBar.Progress);
            // DrawItem is raised only for owner-drawn panels; the spring panel keeps the default
            // text style, so the cast meets only the plug-in panel.
            objStatusBar.DrawItem += (s, e) => ((PWStatusBarPanel)e.Panel).OnStatusBarDrawItemEventHandler(s, e);
            frmHost.Controls.Add(objStatusBar);
            return objStatusBar;
        }

        /// <summary>
        /// The subclass exposes the plug-in panel as a field, so the facts can reach it without
        /// searching Panels.
        /// </summary>
        private class PWStatusBar : StatusBar
        {
            public readonly PWStatusBarPanel Progress = new PWStatusBarPanel();
        }

        private class TestHost : IHostBI
        {
            private readonly List<IPlugBI> m_Plugs = new List<IPlugBI>();
            private readonly List<string> m_Log;

            public TestHost(List<string> log) { m_Log = log; }

            /// <summary>
            /// Register stores a back-reference to the host on the plug-in, which it needs before
            /// any Execute call.
            /// </summary>
            public bool Register(IPlugBI Plug) { m_Plugs.Add(Plug); Plug.Host = this; return true; }

            /// <summary>
            /// The command is logged before routing, and the collected replies are discarded; only
            /// the success flag is returned.
            /// </summary>
            public bool Execute(PlugCmd Cmd)
            {
                m_Log.Add("host:" + Cmd.Cmd);
                ArrayList alReplies;
                return ExecuteReturn(Cmd, out alReplies);
            }

            public bool ExecuteReturn(PlugCmd Cmd, out ArrayList RetList)
            {
                RetList = new ArrayList();
                // An empty TargetID matches every plug-in; otherwise only the plug-in with an
                // equal PlugID receives the command.
                foreach (IPlugBI objPlug in m_Plugs.Where(p => Cmd.TargetID == "" || Cmd.TargetID == p.PlugID))
                {
                    // Cloning gives each plug-in its own DestPlug and ArgOut, so the replies stay
                    // distinct and the caller's command is left unchanged.
                    PlugCmd objCopy = Cmd.Clone();
                    objCopy.DestPlug = objPlug;
                    if (objPlug.Exec(objCopy))
                    {
                        RetList.Add(objCopy);
                    }
                }
                // The result is false when no plug-in matched or none accepted the command.
                return RetList.Count > 0;
            }

            public PWContextMenuItem[] GetPlugInContextMenuItems(string a_strLoggerFamily, PWObject objPWObject)
            {
                // The flags are tested bitwise, so an item marked for several types is kept if any
                // one of them matches.
                PWContextMenuItem[] aobjItems = m_Plugs.SelectMany(p => p.ContextMenuItems(a_strLoggerFamily, objPWObject)).Where(i => (i.ObjectType & objPWObject.DataObjectType) != 0).ToArray();
                // Each item's WinForms Click is bridged to the item's own Click, with event args
                // that carry the object, so the handler can read e.PWObject.
                foreach (PWContextMenuItem objItem in aobjItems)
                {
                    ((MenuItem)objItem).Click += (s, e) => objItem.Click(s, new PWContextMenuClickedEventArgs(objPWObject));
                }
                return aobjItems;
            }

            /// <summary>
            /// The remaining members are stubs that return null or do nothing; the facts never rely
            /// on them.
            /// </summary>
            public HostAppInfo GetAppInfo() => null;
            public Form MainForm => null;
            public IPlugInForm CreatePlugInForm(IPlugBI objSourcePlugIn, int iFormID, object objData, PlugInFormFlags ePlugInFormFlags) => null;
            public IPlugInForm GetPlugInForm(IPlugBI objSourcePlugIn, int iFormID) => null;
            public void Message(string strMessage) { }
            public void InternetMessage(string strMessage) { }
            public void ErrorMessage(string Message) { }
            public void ErrorMessage(bool showErrorWindow, string Message) { }
            public void WarningMessage(string strMessage) { }
            public void DebugMessage(string Message) { }
            public void ShowMessages(bool bShow) { }
            public System.Threading.SynchronizationContext GetSynchronizationContext() => null;
        }

        private class TestPlug : IPlugBI
        {
            private readonly List<string> m_Log;
            /// <summary>
            /// Stored as ArgOut on every command this plug-in executes.
            /// </summary>
            public object Reply;

            public TestPlug(string strID, List<string> log) { PlugID = strID; m_Log = log; }

            public string PlugID { get; }
            public string Name => PlugID;
            public string Version => "1";
            public IHostBI Host { get; set; }
            public void Init() { }
            public void Term() { }
            public bool Support(string Action) => false;
            /// <summary>
            /// Exec always returns true, so every plug-in the host targets adds a reply.
            /// </summary>
            public bool Exec(PlugCmd Cmd) { m_Log.Add(PlugID + ":" + Cmd.Cmd); Cmd.ArgOut = Reply; return true; }
            public void ApplyProperties(object sender, PlugInPropertiesEventArgs e) => m_Log.Add("plug:" + e.PWTabPageControl.Title);
            public IPlugInForm CreateForm(int iPlugInFormID, object objData) => null;
            public PWTabPage[] PropertyPages => new PWTabPage[0];
            public PWStatusBarPanel[] StatusBarPanels => new PWStatusBarPanel[0];
            public PWToolBar[] ToolBars => new PWToolBar[0];
            public PWMenuItem[] MenuItems => new[] { new PWMenuItem("Run", "run", this, (s, e) => m_Log.Add("menu:" + PlugID)) };

            /// <summary>
            /// The Group item has no handler; on a Site it is filtered out by the host.
            /// </summary>
            public PWContextMenuItem[] ContextMenuItems(string a_strLoggerFamily, PWObject objPWObject) => new[]
            {
                new PWContextMenuItem("Greet", ObjectType.Site, this, (s, e) => m_Log.Add("context:" + e.PWObject.Name)),
                new PWContextMenuItem("Groups only", ObjectType.Group, this),
            };
        }

        /// <summary>
        /// A plug-in form that only logs ApplyProperties, prefixed "form:", so its place in the
        /// apply order can be checked.
        /// </summary>
        private class TestForm : IPlugInForm
        {
            private readonly List<string> m_Log;

            public TestForm(List<string> log) { m_Log = log; }

            public IPlugBI SourcePlugIn => null;
            public bool CloseAfterCreate => false;
            public PWStatusBarPanel[] StatusBarPanels => new PWStatusBarPanel[0];
            public PWToolBar[] ToolBars => new PWToolBar[0];
            public PWTabPage[] PropertyPages => new PWTabPage[0];
            public void ApplyProperties(object sender, PlugInPropertiesEventArgs e) => m_Log.Add("form:" + e.PWTabPageControl.Title);
        }
    }
}
