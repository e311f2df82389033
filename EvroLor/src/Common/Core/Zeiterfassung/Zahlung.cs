/*
 * An overtime entry preset to Auszahlen, so IsZahlung is true.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using Evrolor.Zeiterfassung.Data.Overtime;

    public class Zahlung : AbstractZahlungAbfeiern
    {
        public Zahlung() : base(UberstundenEintragArt.Auszahlen)
        {
        }
    }
}
