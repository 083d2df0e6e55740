/*
 * Bundles what the host hands to plug-ins: its top form, a database plug-in reference, a PDA flag
 * and a devices header read from the assembly's DalleRex.PlugIn.Language resources.
 */
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace DalleRex.PlugIn
{
	/// <summary>
	/// Summary description for HostAppInfo.
	/// </summary>
	public class HostAppInfo
	{
		private Form  mfrmTop;
		private bool  mbolIsPDA;
        private IPlugBI mobjDatabase;

		public Form FormTop 
		{
			get
			{
				return(mfrmTop);
			}
		}

		public bool IsPDA
		{
			get
			{
				return(mbolIsPDA);
			}
		}

		public string DevicesHeader
		{
			get
			{
				// Looked up on each read, so the text follows the thread's current UI culture; a
				// missing key yields null.
				return(rm.GetString("srDevices"));
			}
		}

        public IPlugBI Database
        {
            get
            {
                return mobjDatabase;
            }
        }

        private ResourceManager rm = new ResourceManager("DalleRex.PlugIn.Language",
                                                            Assembly.GetExecutingAssembly());
        public HostAppInfo(Form afrmTop, IPlugBI aobjDatabase)
		{
			mfrmTop = afrmTop;
            mobjDatabase = aobjDatabase;
		}
	}
}
