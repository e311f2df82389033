/*
 * Base report options: a report type, a StringHashMap named Lang that starts empty, and a
 * Mitarbeiter collection that stays null until set.
 */
namespace Evrolor.Common.Core.Zeiterfassung.Berichte
{
    using System.Collections.ObjectModel;
    using Evrolor.Zeiterfassung.Data;

    public class BasisBerichtOptionen
    {
        public BerichtTyp Typ { get; set; }
        public StringHashMap Lang { get; set; } = new StringHashMap();
        public ObservableCollection<Mitarbeiter> Mitarbeiter { get; set; }
    }
}
