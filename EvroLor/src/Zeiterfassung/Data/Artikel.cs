/*
 * Adds a WawiID number and an ArtikelNummer string to TimeTableType.
 */
using System;
using EvroLor.Common.Database;

namespace Evrolor.Zeiterfassung.Data
{
    public class Artikel : TimeTableType
    {
        public Int64 WawiID { get; set; }
        public string ArtikelNummer { get; set; }
    }
}
