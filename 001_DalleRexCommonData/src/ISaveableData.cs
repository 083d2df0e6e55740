using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Data that can be saved for a site: the site it belongs to and its own type.
	/// </summary>
	public interface ISaveableData
	{
		string SiteName { get; set; }
		Type Type { get; }
	}
}
