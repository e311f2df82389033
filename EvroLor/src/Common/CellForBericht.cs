/*
 * Holds the text and System.Drawing colours of a report cell, split into a left and a right half,
 * plus a half-day flag and a width; backgrounds default to transparent and foregrounds to black.
 */
using System.Drawing;

namespace Evrolor.Common
{
    public class CellForBericht
    {
        public bool IsHalfDay { get; set; } = false;

        public string TextL { get; set; }

        public string TextR { get; set; }

        public double CellWidth { get; set; } = 0.0d;

        public Color BackgroundL { get; set; } = Color.Transparent;

        public Color BackgroundR { get; set; } = Color.Transparent;

        public Color ForegroundL { get; set; } = Color.Black;

        public Color ForegroundR { get; set; } = Color.Black;
    }
}
