/*
 * Reports the divide factor of a frame rate converter node.
 */
namespace Echo.Messages
{
	public class FrameRateConverterNodeStatus
	{
		public FrameRateConverterNodeStatus(int divide_factor)
		{
			DivideFactor = divide_factor;
		}

		public int DivideFactor { get; set; }
	}
}
