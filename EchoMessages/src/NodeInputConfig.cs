/*
 * Configures a node input with the source selection it uses.
 */
namespace Echo.Messages
{
	public class NodeInputConfig
	{
		public NodeInputConfig(SourceSelection source)
		{
			SourceSelection = source;
		}

		public SourceSelection SourceSelection { get; set; }
	}
}
