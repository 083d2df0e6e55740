using DalleRex.CommonData;
using Xunit;

namespace DeltaSeries.Tests
{
	/// <summary>
	/// Part 001 (DalleRex.CommonData).
	/// </summary>
	public class CommonDataTests
	{
		[Fact]
		public void ConvertUnits_GoesThroughTheGroupBaseUnit()
		{
			// 3.6 m³/h is 1 l/s (the flow base unit), which is 0.0864 ML/day.
			Assert.Equal(0.0864, DataUnitsType.ConvertUnits(3.6, DataUnitsEnum.CubicMetresPerHour, DataUnitsEnum.UnitsMegaLitresPerDay), 10);
		}
	}
}
