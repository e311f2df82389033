/*
 * Wraps a report object and a previewMode flag.
 */
namespace Evrolor.Zeiterfassung.Data
{
    public class Bericht
    {
        private Stimulsoft.Report.StiReport _report;

        public Bericht()
        {
            
        }

        public Stimulsoft.Report.StiReport Report
        {
            get
            {
                // The report is created on the first read. Setting Report to null makes the next
                // read create a fresh, empty one.
                if (_report == null)
                {
                    _report = new Stimulsoft.Report.StiReport();
                }
                return _report;

            }
            set
            {
                _report = value;
            }

        }

        public bool previewMode { get; set; }

    }
}
