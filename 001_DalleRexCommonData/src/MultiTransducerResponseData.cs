/*
 * Abstract base whose public TransducerType field starts as Unknown.
 */
namespace DalleRex.CommonData
{
	public abstract class MultiTransducerResponseData
	{
		public TransducerType TransducerType = TransducerType.Unknown;

		protected MultiTransducerResponseData()
		{
		}
	}
}
