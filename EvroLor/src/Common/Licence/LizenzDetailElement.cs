/*
 * Holds one licence detail line: total count, count in use, remainder and label.
 */
namespace Evrolor.Common.Licence
{
  public class LizenzDetailElement
    {
        public int Anzahl { get; set; } = 0;
        public int InBenutzung { get; set; } = 0;
        public int Rest { get; set; } = 0;
        public string Bezeichnung { get; set; }
    }
}
