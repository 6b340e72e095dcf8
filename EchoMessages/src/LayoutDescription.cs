/*
 * Describes a named layout by its size, a read-only flag, and lists of surfaces and windows.
 * LayoutItemObject carries only a layout name.
 */
using System.Collections.Generic;

namespace Echo.Messages
{
	public class LayoutDescription
	{
		public LayoutDescription(string name, int width, int height, bool read_only, List<SurfaceDescription> surfaces, List<WindowDescription> windows)
		{
			Name = name;
			Width = width;
			Height = height;
			ReadOnly = read_only;
			// The lists are stored by reference, not copied, so later changes the caller makes to
			// them show up here.
			Surfaces = surfaces;
			Windows = windows;
		}

		public string Name { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public bool ReadOnly { get; set; }

		public List<SurfaceDescription> Surfaces { get; set; }

		public List<WindowDescription> Windows { get; set; }
	}

	public class LayoutItemObject
	{
		public LayoutItemObject(string name)
		{
			Name = name;
		}

		public string Name { get; set; }
	}
}
