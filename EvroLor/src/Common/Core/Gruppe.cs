/*
 * Holds one group with a type, label, comment, member count, active flag and numeric id. It raises
 * PropertyChanged for bound views whenever Typ, Bezeichnung, Kommentar or Anzahl is assigned.
 */
namespace Evrolor.Common.Core
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    public class Gruppe : INotifyPropertyChanged
    {

        #region Properties

        /// <summary>
        /// A new group starts as GruppenTyp.MITARBEITER until Typ is set.
        /// </summary>
        private GruppenTyp typ = GruppenTyp.MITARBEITER;
        public GruppenTyp Typ
        {
            get { return this.typ; }

            set
            {
                // The event fires on every assignment, even when the new value equals the old one.
                this.typ = value;
                this.NotifyPropertyChanged("Typ");
            }
        }

        private string bezeichnung;
        public string Bezeichnung
        {
            get { return this.bezeichnung; }

            set
            {
                this.bezeichnung = value;
                this.NotifyPropertyChanged("Bezeichnung");
            }
        }

        private string kommentar;
        public string Kommentar
        {
            get { return this.kommentar; }

            set
            {
                this.kommentar = value;
                this.NotifyPropertyChanged("Kommentar");
            }
        }

        /// <summary>
        /// Aktiv and Id are plain auto-properties, so changing them raises no PropertyChanged and a
        /// bound view will not refresh for them.
        /// </summary>
        public bool Aktiv { get; set; } = true;

        private int anzahl;
        public int Anzahl
        {
            get { return this.anzahl; }

            set
            {
                this.anzahl = value;
                this.NotifyPropertyChanged("Anzahl");
            }
        }

        public ulong Id { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            // The null check covers the case where no listener has subscribed yet.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

    }
}
