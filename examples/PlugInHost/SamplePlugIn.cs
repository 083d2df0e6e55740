/*
 * SamplePlugIn implements IPlugBI and answers host commands in Exec. Its "start" command runs a
 * 200 ms timer whose ticks call Step, moving a progress bar in the plug-in's own status panel
 * until the bar reaches its Maximum or the abort button is clicked. The menu and tool bar hand a
 * "Start" command to Host.Execute, and the window item asks the host for form 1, which CreateForm
 * answers with a SampleForm. Each plug-in and form builds a property page with a text box, which
 * its ApplyProperties later reads back. Init must run before the bar is used, and PropertyPages
 * must be read before ApplyProperties.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DalleRex.CommonData;
using DalleRex.PlugIn;

namespace PlugInHost
{
    /// <summary>
    /// One plug-in: offers file formats, runs a task shown by a progress bar in its status panel,
    /// and contributes a menu, a tool bar, a context-menu item, a property page and a window.
    /// It also plays the database plug-in that HostAppInfo names.
    /// </summary>
    public class SamplePlugIn : IPlugBI
    {
        /// <summary>
        /// Made with the object, so StatusBarPanels hands out the same panel the progress bar is
        /// built on in Init.
        /// </summary>
        private readonly PWStatusBarPanel m_Panel = new PWStatusBarPanel();
        private readonly Timer m_Timer = new Timer { Interval = 200 };
        private PWStatusBarProgressBar m_Progress;
        private TextBox m_txtGreeting;
        /// <summary>
        /// Read when the greet item is clicked and by "applyproperties", and replaced by
        /// ApplyProperties from the page's text box.
        /// </summary>
        public string Greeting = "Hello";

        public string PlugID { get { return "sample"; } }
        public string Name { get { return "Sample"; } }
        public string Version { get { return "1.0"; } }
        public IHostBI Host { get; set; }
        public PWStatusBarProgressBar Progress { get { return m_Progress; } }

        public void Init()
        {
            PWStatusBarProgressBar.PWStatusBarProgressBarProperties objProperties = null;
            m_Progress = new PWStatusBarProgressBar(m_Panel, ref objProperties);
            m_Progress.HasAbortButton = true;
            // The timer is stopped before the bar is cleared, so no later tick calls Step on the
            // cleared bar.
            m_Progress.AbortButtonClicked += (s, e) => { m_Timer.Stop(); m_Progress.Clear(); Host.Message("Task aborted"); };
            m_Timer.Tick += (s, e) => Step();
        }

        public void Term()
        {
            m_Timer.Stop();
        }

        public bool Support(string Action)
        {
            // Only these two actions are reported, though Exec also handles export, start and
            // applyproperties.
            return Action == "database" || Action == "fileformats";
        }

        public bool Exec(PlugCmd Cmd)
        {
            switch (Cmd.Cmd)
            {
                case "fileformats":
                    Cmd.ArgOut = new ArrayList { new FileSelectInfo("CSV", "Comma separated values", "csv"), new FileSelectInfo("XML", "XML document", "xml") };
                    return true;
                case "brokenformats":
                    // A faulty reply: names instead of FileSelectInfo entries.
                    Cmd.ArgOut = new ArrayList { "CSV", "XML" };
                    return true;
                case "export":
                    Host.Message("Sample exports as " + Cmd.ArgIn);
                    return true;
                case "start":
                    m_Timer.Start();
                    return true;
                case "applyproperties":
                    Host.Message("Sample: properties applied, greeting '" + Greeting + "'");
                    return true;
            }
            // Command names are compared exactly, case included; any other name returns false,
            // meaning not handled.
            return false;
        }

        /// <summary>
        /// Advances the task by 5 %, clearing the bar when it is done.
        /// </summary>
        public void Step()
        {
            // The check comes before the increment, so Value never passes Maximum: with a Maximum
            // of 100, Value stops at 95 and the tick after that finishes, so the task takes 20
            // ticks, about 4 s.
            if (m_Progress.Value + 5 >= m_Progress.Maximum)
            {
                m_Timer.Stop();
                m_Progress.Clear();
                Host.Message("Task done");
                return;
            }
            // The text is built from Value + 5 because Value is raised only on the next line.
            m_Progress.Text = "Working " + (m_Progress.Value + 5) + " %";
            m_Progress.Value += 5;
        }

        public void ApplyProperties(object sender, PlugInPropertiesEventArgs e)
        {
            // The plug-in's own page is built without a form, so a null SourceForm marks it as the
            // page whose text box is copied into Greeting.
            if (e.PWTabPageControl.SourceForm == null)
            {
                Greeting = m_txtGreeting.Text;
            }
            Host.Message("Sample applies page '" + e.PWTabPageControl.Title + "'");
        }

        public IPlugInForm CreateForm(int iPlugInFormID, object objData)
        {
            // Neither the form id nor the data is looked at; each call returns a new window.
            return new SampleForm(this);
        }

        public PWTabPage[] PropertyPages
        {
            get
            {
                // Each read builds new controls and replaces m_txtGreeting, so ApplyProperties
                // reads the box of the latest read.
                m_txtGreeting = new TextBox { Text = Greeting, Left = 90, Top = 10, Width = 200 };
                Panel pnlPage = new Panel();
                pnlPage.Controls.Add(new Label { Text = "Greeting:", Left = 10, Top = 13, Width = 80 });
                pnlPage.Controls.Add(m_txtGreeting);
                return new PWTabPage[] { new PWTabPage("Sample", this, pnlPage) };
            }
        }

        public PWStatusBarPanel[] StatusBarPanels
        {
            get { return new PWStatusBarPanel[] { m_Panel }; }
        }

        public PWToolBar[] ToolBars
        {
            get
            {
                PWToolBar objToolBar = new PWToolBar();
                objToolBar.Items.Add("Start task", null, (s, e) => Host.Execute(new PlugCmd(this, PlugID, "Start", null)));
                return new PWToolBar[] { objToolBar };
            }
        }

        public PWMenuItem[] MenuItems
        {
            get
            {
                return new PWMenuItem[]
                {
                    new PWMenuItem("&Start task", "start", this, (s, e) => Host.Execute(new PlugCmd(this, PlugID, "Start", null))),
                    new PWMenuItem("Sample &window", "window", this, (s, e) => Host.CreatePlugInForm(this, 1, null, PlugInFormFlags.StartNormal)),
                };
            }
        }

        public PWContextMenuItem[] ContextMenuItems(string a_strLoggerFamily, PWObject objPWObject)
        {
            return new PWContextMenuItem[]
            {
                new PWContextMenuItem("&Greet", ObjectType.Site, this, (s, e) => Host.Message(Greeting + ", " + e.PWObject.Name)),
            };
        }
    }

    /// <summary>
    /// The sample plug-in's window; its property page sets the window's caption.
    /// </summary>
    public class SampleForm : Form, IPlugInForm
    {
        private TextBox m_txtCaption;

        public SampleForm(IPlugBI objSourcePlugIn)
        {
            SourcePlugIn = objSourcePlugIn;
            Text = "Sample window";
            Size = new System.Drawing.Size(300, 150);
        }

        public IPlugBI SourcePlugIn { get; private set; }
        public bool CloseAfterCreate { get { return false; } }
        public PWStatusBarPanel[] StatusBarPanels { get { return new PWStatusBarPanel[0]; } }
        public PWToolBar[] ToolBars { get { return new PWToolBar[0]; } }

        public PWTabPage[] PropertyPages
        {
            get
            {
                // The box starts with the current caption and is rebuilt on each read.
                m_txtCaption = new TextBox { Text = Text, Left = 90, Top = 10, Width = 200 };
                Panel pnlPage = new Panel();
                pnlPage.Controls.Add(new Label { Text = "Caption:", Left = 10, Top = 13, Width = 80 });
                pnlPage.Controls.Add(m_txtCaption);
                // Unlike the plug-in's page, this page is built with the form as its SourceForm.
                return new PWTabPage[] { new PWTabPage("Sample window", SourcePlugIn, this, pnlPage) };
            }
        }

        public void ApplyProperties(object sender, PlugInPropertiesEventArgs e)
        {
            // m_txtCaption exists only after PropertyPages has been read.
            Text = m_txtCaption.Text;
            SourcePlugIn.Host.Message("Sample window applies page '" + e.PWTabPageControl.Title + "'");
        }
    }
}
