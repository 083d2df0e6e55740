/*
 * Starts the host form with one sample plug-in registered and runs the Windows Forms message loop.
 * With --check, the check runs from the Shown event, once the form is on screen, then closes the
 * form, which ends the loop and the program.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DalleRex.PlugIn;

namespace PlugInHost
{
    /// <summary>
    /// Starts the host with the sample plug-in registered. With --check it runs each job once,
    /// prints what happens and exits.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs the single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            HostForm frmHost = new HostForm();
            SamplePlugIn objPlug = new SamplePlugIn();
            frmHost.Register(objPlug);
            if (args.Contains("--check"))
            {
                // Shown fires after the form is first displayed, so the check runs with the
                // message loop already running.
                frmHost.Shown += (s, e) => { Check(frmHost, objPlug); frmHost.Close(); };
            }
            Application.Run(frmHost);
        }

        private static void Check(HostForm frmHost, SamplePlugIn objPlug)
        {
            Console.WriteLine("1. Command bus");
            frmHost.Execute(new PlugCmd(null, "sample", "Export", "XML"));
            Console.WriteLine("2. File formats");
            frmHost.BuildFormats("fileformats");
            frmHost.BuildFormats("brokenformats");
            Console.WriteLine("3. Properties");
            frmHost.CreatePlugInForm(objPlug, 1, null, PlugInFormFlags.StartNormal);
            // The dialog is disposed at the end of the using block, after Apply has been clicked.
            using (PropertiesForm dlgProperties = frmHost.CreatePropertiesForm())
            {
                dlgProperties.Show(frmHost);
                ((Button)dlgProperties.Controls["btnApply"]).PerformClick();
            }
            Console.WriteLine("4. Status bar");
            frmHost.Execute(new PlugCmd(null, "sample", "Start", null));
            // Each of the eight Step calls is followed by DoEvents, so pending window messages are
            // handled before the next step.
            for (int i = 0; i < 8; i++)
            {
                objPlug.Step();
                Application.DoEvents();
            }
            // Panels[1] is the first plug-in panel, because the host's own Ready panel is at index
            // 0.
            Console.WriteLine("Progress " + objPlug.Progress.Value + " '" + objPlug.Progress.Text + "', panel width " + frmHost.StatusBar.Panels[1].Width);
            frmHost.StatusBar.Controls.OfType<Button>().First().PerformClick();
            Console.WriteLine("5. Menus, tool bar, context menu");
            foreach (MenuItem mnuTop in frmHost.Menu.MenuItems)
            {
                Console.WriteLine(mnuTop.Text + ": " + string.Join(", ", mnuTop.MenuItems.Cast<MenuItem>().Select(m => m.Text)));
            }
            Console.WriteLine("Tool bars: " + frmHost.Controls.OfType<PWToolBar>().Count());
            // The first item offered for the Site object is clicked, which runs its handler with
            // that object.
            frmHost.GetPlugInContextMenuItems(HostForm.LoggerFamily, frmHost.Site)[0].PerformClick();
            Console.WriteLine("6. Host information");
            HostAppInfo objInfo = frmHost.GetAppInfo();
            // objInfo.Database is used directly, so this step expects the sample plug-in to
            // support "database".
            Console.WriteLine(objInfo.FormTop.Text + ", database " + objInfo.Database.Name + ", devices header '" + objInfo.DevicesHeader + "'");
        }
    }
}
