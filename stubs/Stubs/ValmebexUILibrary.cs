// Stand-in for the maker's Valmebex.UILibrary, which can't be had. Written from the callers in part 003:
// only the members they call.
using System;
using System.Resources;

namespace Valmebex.UILibrary
{
	public static class EnumExtensions
	{
		/// <summary>
		/// The text of resource prefix + value name, or the value name when the resources lack it.
		/// </summary>
		public static string ToLocalisedString(this Enum value, ResourceManager rm, string prefix)
		{
			string strText = rm.GetString(prefix + value);
			return strText ?? value.ToString();
		}
	}
}
