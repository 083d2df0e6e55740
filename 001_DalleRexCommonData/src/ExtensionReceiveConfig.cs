/*
 * Extension entry for received configuration files: an ArrayList of names that starts empty and
 * can be replaced, and a private list of two dotted extensions.
 */
using System.Collections;
using System.Windows.Forms;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ExtensionReceiveConfig.
	/// </summary>
	public class ExtensionReceiveConfig : Extension 
	{

		#region Accessors
		public ArrayList ExtensionNames
		{
			get 
			{
				return this.m_extensionn_names;
			}
			set
			{
				this.m_extensionn_names = value;
			}
		}
		#endregion
		#region private variables

		private ArrayList m_extensionn_names = new ArrayList();
		private string[] receive_extentions = {".PWC",".DIF"};
		
		#endregion
		public ExtensionReceiveConfig() : base()
		{

		}
		#region Public methods
		public new void retrieveFileType()
		{
		}
		#endregion
	}
}
