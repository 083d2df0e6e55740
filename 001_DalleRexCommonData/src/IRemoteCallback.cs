using System.Collections;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Supplies the data of a RemotePWObject, which holds none itself.
	/// </summary>
	public interface IRemoteCallback
	{
		object GetData(RemotePWObject objRemote, DataTypes eDataType);
		ArrayList GetDataCollection(RemotePWObject objRemote, DataTypes eDataType);
		bool ContainsData(RemotePWObject objRemote, DataTypes eDataType);
	}
}
