/*
 * A comment text tied to a context by KontextId and KontextTyp, with its own id.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using Evrolor.Zeiterfassung.Data;

    public class RevKommentar
    {
        public ulong Id { get; set; }
        public string Kommentar { get; set; }
        public ulong KontextId { get; set; }
        public KontextTyp KontextTyp { get; set; }
    }
}
