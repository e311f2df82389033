namespace Evrolor.Zeiterfassung.Logic
{
    using System;

    using EvroLor.Common.Database;
    using Evrolor.Common.Core.Zeiterfassung;
    using Evrolor.Zeiterfassung.Data.Overtime;

    /// <summary>
    /// Die Zeiterfassung (ZE) für das Abwesenheitsmanagement: Überstunden-Entnahmen (Zahlung oder
    /// Freizeitausgleich) zu Kalendereinträgen und die gespeicherten Monatsstände, auf derselben
    /// Datenbank wie der AbsenceManager.
    /// </summary>
    public class ZEBusinessFacade
    {
        private readonly PgDatabase db;

        /// <summary>
        /// Wirft, wenn die Datenbank nicht erreichbar ist.
        /// </summary>
        public ZEBusinessFacade(string connectionString)
        {
            this.db = new PgDatabase(connectionString);
        }

        /// <summary>
        /// Ein Monat gilt für einen Kontotyp als abgeschlossen, sobald der Überstundenstand des
        /// Mitarbeiters für diesen Monat gespeichert ist. Der Tag in stand.Monat zählt nicht.
        /// </summary>
        public bool IsMonatAbgeschlossen(UeberstundenStandDesMitarbeiters stand)
        {
            return (bool)this.db.Scalar(
                "SELECT EXISTS (SELECT 1 FROM ze_ueberstunden_stand WHERE mitarbeiter_id = $1 AND kontotyp = $2 AND monat = $3)",
                stand.MitarbeiterId, stand.KontoTyp.ToString(), new DateTime(stand.Monat.Year, stand.Monat.Month, 1));
        }

        /// <summary>
        /// Die ID der Zahlung oder des Freizeitausgleichs zum Kalendereintrag; null, wenn es keine gibt.
        /// </summary>
        public ulong? GetUeberstundeneintragMitCalEntry(ulong calEntryId)
        {
            object id = this.db.Scalar("SELECT id FROM ze_ueberstunden_eintrag WHERE cal_entry_id = $1", calEntryId);
            return id == null ? (ulong?)null : (ulong)(long)id;
        }

        public void LoeschenZahlungOderFreizeitausgleich(ulong id)
        {
            this.db.Execute("DELETE FROM ze_ueberstunden_eintrag WHERE id = $1", id);
        }

        /// <summary>
        /// Speichert den Antrag je nach EntnahmeArt als Zahlung oder als Freizeitausgleich, genehmigt
        /// vom angemeldeten Mitarbeiter, wenn genehmigt gesetzt ist. Ein Kalendereintrag hat höchstens
        /// einen Überstundeneintrag: ein schon vorhandener wird überschrieben.
        /// </summary>
        public void UeberstundenAntragSpeichern(UeberstundenAntrag antrag, bool genehmigt)
        {
            AbstractZahlungAbfeiern eintrag;
            if (antrag.EntnahmeArt == UberstundenEintragArt.Auszahlen)
                eintrag = new Zahlung();
            else
                eintrag = new Abfeiern();
            eintrag.CalEntryId = antrag.CalendarEntryId ?? 0;
            eintrag.Kontotyp = antrag.KontoTyp;
            eintrag.Tag = antrag.Datum.Date;
            eintrag.Stunden = antrag.Stunden;
            eintrag.ZeitTyp = antrag.Tageszeit;
            eintrag.TempKontostand = antrag.TempKontostand;
            eintrag.GenehmigungKommentar = antrag.Kommentar;
            eintrag.Genehmigt = genehmigt;
            if (genehmigt)
            {
                eintrag.Genehmiger = antrag.MitarbeiterAngemeldetId.ToString();
                eintrag.GenehmigtAm = DateTime.Now;
            }

            this.db.Execute(
                "INSERT INTO ze_ueberstunden_eintrag (typ, cal_entry_id, mitarbeiter_id, kontotyp, tag, stunden, zeit_typ, temp_kontostand, genehmigt, genehmiger, genehmigt_am, genehmigung_kommentar) " +
                "VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12) " +
                "ON CONFLICT (cal_entry_id) DO UPDATE SET typ = EXCLUDED.typ, mitarbeiter_id = EXCLUDED.mitarbeiter_id, kontotyp = EXCLUDED.kontotyp, tag = EXCLUDED.tag, " +
                "stunden = EXCLUDED.stunden, zeit_typ = EXCLUDED.zeit_typ, temp_kontostand = EXCLUDED.temp_kontostand, genehmigt = EXCLUDED.genehmigt, " +
                "genehmiger = EXCLUDED.genehmiger, genehmigt_am = EXCLUDED.genehmigt_am, genehmigung_kommentar = EXCLUDED.genehmigung_kommentar",
                eintrag.Type.ToString(), eintrag.CalEntryId == 0 ? null : (object)eintrag.CalEntryId, antrag.MitarbeiterId, eintrag.Kontotyp.ToString(),
                eintrag.Tag, eintrag.Stunden, eintrag.ZeitTyp.ToString(), eintrag.TempKontostand, eintrag.Genehmigt,
                eintrag.Genehmiger, genehmigt ? (object)eintrag.GenehmigtAm : null, eintrag.GenehmigungKommentar);
        }
    }
}
