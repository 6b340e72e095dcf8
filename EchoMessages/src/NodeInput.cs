/*
 * Describes a node input by name and index, pairing its configured source selection with its
 * status source reference.
 */
namespace Echo.Messages
{
	public class NodeInput
	{
		public NodeInput(string name, int index, NodeInputConfig configuration, NodeInputStatus status)
		{
			Name = name;
			Index = index;
			Configuration = configuration;
			Status = status;
		}

		public string Name { get; set; }

		public int Index { get; set; }

		public NodeInputConfig Configuration { get; set; }

		public NodeInputStatus Status { get; set; }
	}
}
