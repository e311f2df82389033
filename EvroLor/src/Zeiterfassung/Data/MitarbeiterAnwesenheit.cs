/*
 * Extends Mitarbeiter with an Anwesend flag and an AbteilungName string.
 */
namespace Evrolor.Zeiterfassung.Data
{
    public class MitarbeiterAnwesenheit : Mitarbeiter
    {
        public MitarbeiterAnwesenheit()
        {

        }

        public bool Anwesend { get; set; }
        public string AbteilungName { get; set; }

    }
}
