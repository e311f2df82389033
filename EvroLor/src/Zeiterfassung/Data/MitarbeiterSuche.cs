/*
 * Search filter with a list of department IDs, which starts null, a recursive-search flag, and
 * aktiv and passiv flags.
 */
using System;
using System.Collections.Generic;

namespace Evrolor.Zeiterfassung.Data
{
    public class MitarbeiterSuche
    {
        public List<UInt64> abteilungen { get; set; }
        public bool darfAbteilungRekursivSuchen { get; set; }
        public bool aktiv { get; set; }
        public bool passiv { get; set; }
    }
}
