/*
 * Holds one licence as display strings: product, description, valid-until date and user count.
 */
namespace Evrolor.Common.Licence
{
    public class LizenzElement
    {
        public string Produkt { get; set; }
        public string Beschreibung { get; set; }
        public string GueltigBis { get; set; }
        public string AnzahlUser { get; set; } = string.Format("#.##", 0);
    }
}
