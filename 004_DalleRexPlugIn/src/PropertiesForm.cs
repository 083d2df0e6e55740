using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DalleRex.CommonLib;
using System.Collections;

namespace DalleRex.PlugIn
{	
	/// <summary>
	/// A dialog that gathers property pages from plug-ins and forms into a SelectionControl.
	/// AddTabPage registers each page. OK and Apply both walk the pages in insertion order, calling
	/// ApplyProperties on the page's form and then its plug-in, and finally send an
	/// "applyproperties" command through the host. OK then closes through its DialogResult; Cancel
	/// closes without applying.
	/// </summary>
	public class PropertiesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button btnApply;
		private SelectionControl m_Selection;
        private IHostBI m_Host;

        /// <summary>
        /// Pages in the order added; UpdateProperties dispatches in this order.
        /// </summary>
        private List<PWTabPage> m_Pages = new List<PWTabPage>();
        private ArrayList arPlugInPropertiesLookup = new ArrayList();

		public PropertiesForm(IHostBI host)
		{
            m_Host = host;
			//
			// Required for Windows Form Designer support
			//
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture;
            // The thread's UI culture was just set to its formatting culture, so ApplyResources
            // loads texts and layout for that culture.
            InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.m_Selection = new DalleRex.CommonLib.SelectionControl();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnApply
            // 
            this.btnApply.AccessibleDescription = null;
            this.btnApply.AccessibleName = null;
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.BackgroundImage = null;
            this.btnApply.Font = null;
            this.btnApply.Name = "btnApply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // m_Selection
            // 
            this.m_Selection.AccessibleDescription = null;
            this.m_Selection.AccessibleName = null;
            resources.ApplyResources(this.m_Selection, "m_Selection");
            this.m_Selection.BackgroundImage = null;
            this.m_Selection.BorderInner = System.Drawing.Color.White;
            this.m_Selection.BorderOuter = System.Drawing.Color.Gray;
            this.m_Selection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_Selection.Font = null;
            this.m_Selection.ItemHeight = 25;
            this.m_Selection.ItemWidth = 160;
            this.m_Selection.Name = "m_Selection";
            this.m_Selection.Selected = null;
            this.m_Selection.SelectedIndex = -1;
            // 
            // PropertiesForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.m_Selection);
            this.DoubleBuffered = true;
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertiesForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}

		#endregion

        public void AddTabPage(PWTabPage objPWTabPage)
        {
            m_Pages.Add(objPWTabPage);

            m_Selection.Add(objPWTabPage.Title, objPWTabPage.PropertyPageControl);
            // The control's Text becomes the page title.
            objPWTabPage.PropertyPageControl.Text = objPWTabPage.Title;
            // Only the first page added triggers selection; later additions keep the current
            // choice.
            if (m_Selection.Count == 1)
            {
                m_Selection.SelectedIndex = 0;
            }
        }

		/// <summary>
		/// btnOK's DialogResult closes the dialog after this handler returns.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{			
			UpdateProperties();
		}
		
		/// <summary>
		/// Apply has no DialogResult, so the dialog stays open.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			UpdateProperties();
		}

        private void UpdateProperties()
        {
            foreach (PWTabPage objPWTabPage in m_Pages)
            {
                // One args object per page, shared by the form and plug-in calls.
                PlugInPropertiesEventArgs e = new PlugInPropertiesEventArgs(objPWTabPage.SourcePlugIn, objPWTabPage);

                //Dispatch to Form
                if (objPWTabPage.SourceForm != null)
                {
                    objPWTabPage.SourceForm.ApplyProperties(this, e);
                }

                //Dispatch to Plugin
                if (objPWTabPage.SourcePlugIn != null)
                {
                    objPWTabPage.SourcePlugIn.ApplyProperties(this, e);
                }
            }

            if (m_Host != null)
            {
                // Sent with no source plug-in and an empty target ID; what receives it depends on
                // the host's Execute.
                m_Host.Execute(new PlugCmd(null, "", "applyproperties", null));
            }
        }
	}
}
