/*
 * Places one source stream in a multiview layout by position, size, source, stream type and TX
 * index. It also holds the destination, an optional tile row and column, an RX index, percentage
 * placement, z-order and surface. ID joins the destination-side fields into a colon-separated key,
 * and Tile turns row and column into a point.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class MultiviewLayoutWindow
	{
		/// <summary>
		/// The percentage arguments default to 0. DestTop and DestLeft are set to 0 here, and
		/// DestWidth and DestHeight keep their default of 0.
		/// </summary>
		public MultiviewLayoutWindow(int top, int left, int width, int height, int zIndex, int surface, string source, StreamTypes sourceType, int indexTX, string dest, int? layoutRelativeDestIndependentRow, int? layoutRelativeDestIndependentColumn, StreamTypes destType, int indexRX, double destTopPctg = 0, double destLeftPctg = 0, double destWidthPctg = 0, double destHeightPctg = 0)
		{
			Top = top;
			Left = left;
			Width = width;
			Height = height;
			Source = source;
			SourceType = sourceType;
			IndexTX = indexTX;
			Dest = dest;
			Row = layoutRelativeDestIndependentRow;
			Column = layoutRelativeDestIndependentColumn;
			DestType = destType;
			IndexRX = indexRX;
			DestTopPctg = destTopPctg;
			DestLeftPctg = destLeftPctg;
			DestWidthPctg = destWidthPctg;
			DestHeightPctg = destHeightPctg;
			DestTop = 0;
			DestLeft = 0;
			ZIndex = zIndex;
			Surface = surface;
		}

		public string ID
		{
			// Only destination-side fields are used, so windows with different sources but the
			// same placement share an ID. Convert.ToInt32 rounds half to even: 12.5 gives 12 and
			// 37.6 gives 38. A null Row or Column leaves an empty segment between colons.
			get { return $"{Dest}:{Row}:{Column}:{IndexRX}:{Surface}:{ZIndex}:{Convert.ToInt32(DestTopPctg)}:{Convert.ToInt32(DestLeftPctg)}:{Convert.ToInt32(DestWidthPctg)}:{Convert.ToInt32(DestHeightPctg)}"; }
		}

		public int Top { get; set; }

		public int Left { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public string Source { get; set; }

		[JsonConverter(typeof(TolerantEnumConverter))]
		public StreamTypes SourceType { get; set; }

		public int IndexTX { get; set; }
		#region Destination independent fields.

		public string Dest { get; set; }

		public int? Row { get; set; }

		public int? Column { get; set; }

		[JsonConverter(typeof(TolerantEnumConverter))]
		public StreamTypes DestType { get; set; }

		public int IndexRX { get; set; }

		public int DestTop { get; set; }

		public int DestLeft { get; set; }

		public int DestWidth { get; set; }

		public int DestHeight { get; set; }

		public double DestTopPctg { get; set; }

		public double DestLeftPctg { get; set; }

		public double DestWidthPctg { get; set; }

		public double DestHeightPctg { get; set; }

		public int ZIndex { get; set; }

		public int Surface { get; set; }

		[JsonIgnore]
		public int ViewIndex { get; set; }

		#endregion Destination independent fields.

		#region Destination based fields.

		[JsonIgnore]
		public Point Tile
		{
			get
			{
				// A tile is built only when both Row and Column are set. Otherwise the point is
				// (0,0), the same value as a real tile at column 0, row 0.
				if (Column != null && Row != null)
				{
					// X is the column and Y is the row.
					return new Point((int)Column, (int)Row);
				}
				else
				{
					return new Point();
				}
			}
		}

		#endregion
	}
}
