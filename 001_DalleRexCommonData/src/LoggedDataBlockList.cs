using System.Collections;
using System.Windows.Forms;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// A collection of Logged Data Blocks : daat blocks containing a data start and an array of data readings and bFilled
	/// </summary>
	internal partial class LoggedDataBlockList
	{
	}
}
