/*
 * Stores grid counts (Columns, Rows), a separate Column and Row pair, and snap-to-grid and
 * keep-aspect-ratio flags. None of these is checked against the others, so Column can exceed
 * Columns unless callers prevent it.
 */
namespace Echo.Messages.UI
{
    public class MultiviewSetting
    {
        public int Columns { get; set; }
        public int Rows { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public bool SnapToGrid { get; set; }
        public bool KeepAspectRatio { get; set; }

        public MultiviewSetting(int columns, int rows, int column, int row, bool snapToGrid, bool keepAspectRatio)
        {
            Columns = columns;
            Rows = rows;
            Column = column;
            Row = row;
            SnapToGrid = snapToGrid;
            KeepAspectRatio = keepAspectRatio;
        }
    }
}
