/*
 * Describes a calculated channel as a name, an untyped list of its components and a
 * cumulative-total flag; the list starts empty, the name empty and the flag false.
 */
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using Valmebex.Utilities;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for CalculatedChannel.
	/// </summary>
	public class CalculatedChannel
	{
		public System.Collections.ArrayList CC_comps = new System.Collections.ArrayList();
		public string Name = "";
		public bool m_bIsCumulativeTotal = false;

		public CalculatedChannel()
		{
		}
	}
}
