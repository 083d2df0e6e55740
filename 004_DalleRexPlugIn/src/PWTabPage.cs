/*
 * Pairs a property-page control with its title, the plug-in that owns it and, optionally, the
 * plug-in form it configures. PropertiesForm shows the control and, on OK or Apply, passes the
 * page to the form and then to the plug-in.
 */
using System.Windows.Forms;

namespace DalleRex.PlugIn
{
	public class PWTabPage
	{
        public readonly IPlugBI SourcePlugIn;
        public readonly IPlugInForm SourceForm;
		public readonly Control PropertyPageControl;
		public readonly string Title = "";

        public PWTabPage(string a_strTitle, IPlugBI a_objSourcePlugIn, Control a_objPropertyPageControl) : 
            this(a_strTitle, a_objSourcePlugIn, null, a_objPropertyPageControl)
        {
        }
        public PWTabPage(string a_strTitle, IPlugBI a_objSourcePlugIn, IPlugInForm a_objSourceForm, Control a_objPropertyPageControl)
		{
			Title = a_strTitle;
            SourcePlugIn = a_objSourcePlugIn;
            SourceForm = a_objSourceForm;
			PropertyPageControl = a_objPropertyPageControl;
		}
	}
}
