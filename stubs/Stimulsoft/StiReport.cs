// Stand-in for Stimulsoft's report engine (not served by any registry here): only what
// Evrolor.Zeiterfassung.Data.Bericht uses, an empty report object that can be created.
namespace Stimulsoft.Report
{
    public class StiReport
    {
    }
}
