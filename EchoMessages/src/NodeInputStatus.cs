/*
 * Reports a node input's source reference as its status.
 */
namespace Echo.Messages
{
	public class NodeInputStatus
	{
		public NodeInputStatus(SourceReference source)
		{
			SourceReference = source;
		}

		public SourceReference SourceReference { get; set; }
	}
}
