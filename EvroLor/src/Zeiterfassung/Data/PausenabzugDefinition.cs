/*
 * Holds an id, optional azVon and azBis values, the pausenabzug and pausenabzugStufeVorher values,
 * and gueltigVon, which the constructor sets to the current moment, time of day included.
 */
using System;

namespace Evrolor.Zeiterfassung.Data
{
    public class PausenabzugDefinition
    {

        public PausenabzugDefinition()
        {
            this.gueltigVon = DateTime.Now;
        }

        public Int64 id { get; set; }
        public Nullable<double> azVon { get; set; }
        public Nullable<double> azBis { get; set; }
        public double pausenabzug { get; set; }
        public double pausenabzugStufeVorher { get; set; }
        public DateTime gueltigVon { get; set; }
    }
}
