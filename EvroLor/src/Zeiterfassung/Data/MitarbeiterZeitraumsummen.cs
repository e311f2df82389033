/*
 * Extends Mitarbeiter with totals for a period: hour sums held as TimeSpan values, day counts held
 * as doubles, and two row flags. The base part is filled by one of three constructors, and
 * AddSummen sets most of the totals in one call.
 */
using System;
using System.Collections.Generic;

namespace Evrolor.Zeiterfassung.Data
{
    public class MitarbeiterZeitraumsummen : Mitarbeiter
    {

        public double UrlaubTage { get; set; } = 0;
        public double KrankTage { get; set; } = 0; 
        public double FeierTage { get; set; } = 0;
        public double RestUrlaubTage { get; set; } = 0;

        public MitarbeiterZeitraumsummen(User user)
            : base(user)
        {
            
        }

        /// <summary>
        /// Copies ID, the two names, OrgUnit, PersonnelNumber, Einstellungen and Abteilungen from
        /// ma, which must not be null. Any other member of ma is not taken over.
        /// </summary>
        public MitarbeiterZeitraumsummen(Mitarbeiter ma)
        {
            this.ID = ma.ID;
            this.FirstName = ma.FirstName;
            this.SurName = ma.SurName;

            this.OrgUnit = ma.OrgUnit;
            this.PersonnelNumber = ma.PersonnelNumber;

            this.Einstellungen = ma.Einstellungen;

            this.Abteilungen = ma.Abteilungen;
        }


        /// <summary>
        /// Only this constructor creates a new Abteilungen list. The Mitarbeiter constructor takes
        /// the list from ma, and the User constructor leaves it to the base class.
        /// </summary>
        public MitarbeiterZeitraumsummen()
        {
            this.Abteilungen = new List<Abteilung>();
        }

        /// <summary>
        /// The parameters share the property names, so the this. prefix is what makes each
        /// assignment reach the property. KrankTage, RestUrlaubTage, AZKontoStunden and the two
        /// flags are not touched here.
        /// </summary>
        public void AddSummen(TimeSpan SollStunden, TimeSpan IstStunden, TimeSpan DiffStunden, TimeSpan AusbezahltStunden, TimeSpan GenommenStunden, TimeSpan UebertragStunden, TimeSpan UeberstundenStand, double UrlaubTage, double FeierTage)
        {

            this.SollStunden = SollStunden;
            this.IstStunden = IstStunden;
            this.DiffStunden = DiffStunden;
            this.AusbezahltStunden = AusbezahltStunden;
            this.GenommenStunden = GenommenStunden;
            this.UebertragStunden = UebertragStunden;
            this.UeberstundenStand = UeberstundenStand;

            this.UrlaubTage = UrlaubTage;
            this.FeierTage = FeierTage;
        }

        public bool NurAbteilung { get; set; }
        public bool AbteilungSummenzeile { get; set; }
        public TimeSpan SollStunden { get; set; }
        public TimeSpan IstStunden { get; set; }
        public TimeSpan DiffStunden { get; set; }
        public TimeSpan AusbezahltStunden { get; set; }
        public TimeSpan GenommenStunden { get; set; }
        public TimeSpan AZKontoStunden { get; set; }
        public TimeSpan UebertragStunden { get; set; }
        public TimeSpan UeberstundenStand { get; set; }
    }
}
