/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace DalleRex.CommonData
{
	public class PWCurrentCulture
	{
		public PWCurrentCulture()
		{
		}
	}
}
