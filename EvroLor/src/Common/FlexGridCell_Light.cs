/*
 * Holds the data for one grid cell: a link id, an optional string, a tooltip with a type code, and
 * brushes for the cell's colours.
 */
using System.Windows.Media;

namespace Evrolor.Common
{
    public class FlexGridCell_Light
    {

        public string InternalString { get; set; } = null;
        public ulong LinkId { get; set; }
        public string CellToolTip { get; set; } = null;

        // 0 ... Standard
        // 1 ... Error 
        public int CellToolTipType { get; set; } = 0;

        // brush
        public Brush Background { get; set; }

        public Brush ForeColor { get; set; }

        // Falls einmal daten im string array zu hinterlegen sind.
        public FlexGridCell_Light(ulong linkId, string comment = null)
        {
            // The comment argument becomes InternalString, the key that KeyKeyDictionary.Sort uses
            // when it sorts by Value.
            LinkId = linkId;
            InternalString = comment;
        }

        public FlexGridCell_Light()
        {
        }
    }
}
