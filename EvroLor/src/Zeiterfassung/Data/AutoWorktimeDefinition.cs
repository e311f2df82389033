/*
 * Holds an id, a von time of day and a gueltigVon moment. gueltigVon is set to the current moment,
 * time of day included, both by its field initializer and again by the constructor.
 */
using System;

namespace Evrolor.Zeiterfassung.Data
{
    public class AutoWorktimeDefinition
    {

        private DateTime _gueltigVon = DateTime.Now;

        public AutoWorktimeDefinition()
        {
            gueltigVon = DateTime.Now;
        }

        public Int64 id { get; set; }
        public TimeSpan von { get; set; }
        public DateTime gueltigVon
        {
            get
            {
                return _gueltigVon;
            }
            set
            {
                _gueltigVon = value;
            }
        }
    }
}
