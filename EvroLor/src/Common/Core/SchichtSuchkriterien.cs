/*
 * Carries search filters for shifts: a text, an optional validity range from VonGueltig to
 * BisGueltig, a label-only flag, a staff count, and a status defaulting to Undefiniert.
 */
namespace Evrolor.Common.Core
{
    using System;

    public class SchichtSuchkriterien
    {
        public string Text { get; set; }

        /// <summary>
        /// Both ends of the range start as null, meaning unset.
        /// </summary>
        private DateTime? vonGueltig = null;
        public DateTime? VonGueltig
        {
            get
            {
                return vonGueltig;
            }

            set
            {
                vonGueltig = value;
            }
        }

        private DateTime? bisGueltig = null;
        public DateTime? BisGueltig
        {
            get
            {
                return bisGueltig;
            }

            set
            {
                bisGueltig = value;
            }
        }
        
        public bool NurInBezeichnung { get; set; } = false;

        public int AnzahlMitarbeiter { get; set; } = 0;

        public SchichtStatus Status { get; set; } = SchichtStatus.Undefiniert;
    }
}
