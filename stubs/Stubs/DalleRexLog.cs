// Stand-in for the maker's DalleRex.Log library, which can't be had. Part 004 imports the namespace
// (PlugInApplicationSettingsPanel.cs, PlugInFormFlags.cs, PlugInInterface.cs) and calls nothing in it.
namespace DalleRex.Log
{
	/// <summary>
	/// A namespace of a referenced assembly exists only through a type.
	/// </summary>
	public static class NamespaceMarker
	{
	}
}
