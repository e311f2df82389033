/*
 * A project with a numeric id, a label and an active flag.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    public class Projekt
    {
        public int Id { get; set; }

        public string Bezeichnung { get; set; }

        public bool Aktiv { get; set; }
    }
}
