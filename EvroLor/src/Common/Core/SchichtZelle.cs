/*
 * One cell of a shift grid: a day, a short label, row and column counts, and the Schicht and
 * GruppenMitarbeiter it shows.
 */
namespace Evrolor.Common.Core
{
    using System;
    
    public class SchichtZelle : PropertyChangedBase
    {
        public string Kurzbezeichnung { get; set; }

        public DateTime Tag { get; set; }

        public int RowCount { get; set; }

        public int ColumnCount { get; set; }

        public Schicht Schicht { get; set; }

        public GruppenMitarbeiter GruppenMitarbeiter { get; set; }
    }
}
