/*
 * Shared base for overtime entries that are either paid out or taken as time off. The constructor
 * fixes the UberstundenEintragArt, and the computed flags derive from Type and Kontotyp. Each
 * entry also carries approval details, the employee, day, hours and account type.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using System;

    using Evrolor.Common.Core.Zeiterfassung.Interfaces;
    using Evrolor.Zeiterfassung.Data;
    using Evrolor.Zeiterfassung.Data.Overtime;

    public abstract class AbstractZahlungAbfeiern : IZahlungAbfeiern
    {
        public AbstractZahlungAbfeiern(UberstundenEintragArt Type)
        {
            this.Type = Type;
        }

        public UberstundenEintragArt Type { get; set; }

        public ulong Id { get; set; }

        public ulong CalEntryId { get; set; }

        public string Genehmiger { get; set; }

        public DateTime GenehmigtAm { get; set; }

        public string GenehmigungKommentar { get; set; }

        public bool Genehmigt { get; set; }

        /// <summary>
        /// Both flags read Type on every call, so setting Type later flips them. A Type other than
        /// Abfeiern or Auszahlen makes both false.
        /// </summary>
        public bool IsFreizeitausgleich => this.Type == UberstundenEintragArt.Abfeiern;

        public bool IsZahlung => this.Type == UberstundenEintragArt.Auszahlen;

        public UeberstundenkontoTyp Kontotyp { get; set; }

        /// <summary>
        /// MitarbeiterFullName returns the literal "init" until a name is assigned.
        /// </summary>
        private string mitarbeiter = "init";

        public string MitarbeiterFullName
        {
            get { return this.mitarbeiter; }

            set { this.mitarbeiter = value; }
        }

        public TimeSpan Stunden { get; set; }

        public DateTime Tag { get; set; }

        /// <summary>
        /// Like the type flags, these follow Kontotyp live, and neither is true for other account
        /// types.
        /// </summary>
        public bool IsKontoStandard => this.Kontotyp == UeberstundenkontoTyp.Standard;

        public bool IsKontoSonderkonto => this.Kontotyp == UeberstundenkontoTyp.Sonderkonto;

        public bool MonatAbgeschlossen { get; set; }

        public Mitarbeiter Mitarbeiter { get; set; }

        public EventTimeTypes ZeitTyp { get; set; }

        /// <summary>
        /// Gibt pro Bearbeitung eines Uberstundeneintrags an, wie der Stand vor der Bearbeitung war.
        /// </summary>
        public TimeSpan TempKontostand { get; set; }
    }
}
