/*
 * An overtime entry preset to Abfeiern, so IsFreizeitausgleich is true.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using Evrolor.Zeiterfassung.Data.Overtime;

    public class Abfeiern : AbstractZahlungAbfeiern
    {
        public Abfeiern() : base(UberstundenEintragArt.Abfeiern)
        {
        }
    }
}
