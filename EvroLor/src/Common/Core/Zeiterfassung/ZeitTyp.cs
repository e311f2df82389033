/*
 * A time type with an id, a label, absence and outside flags, and a separate unsigned WawiId.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    public class ZeitTyp
    {
        public bool Abwesenheit { get; set; }

        public bool Ausserhalb { get; set; }

        public int Id { get; set; }

        public string Bezeichnung { get; set; }

        public ulong WawiId { get; set; }
    }
}
