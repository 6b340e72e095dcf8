/*
 * Names a module and its version, both kept as plain strings.
 */
namespace Echo.Messages
{
	public class ModuleDescriptionObject
	{
		public ModuleDescriptionObject(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public string Name { get; set; }

		public string Version { get; set; }
	}
}
