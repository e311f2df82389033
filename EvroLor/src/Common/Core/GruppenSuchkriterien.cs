/*
 * Carries search filters for groups: a text, a label-only flag, a member count, and a type
 * defaulting to GruppenTyp.LIVE.
 */
namespace Evrolor.Common.Core
{
    public class GruppenSuchkriterien
    {
        #region Properties
        public string Text { get; set; } = "";

        public bool NurInBezeichnung { get; set; } = false;

        public int AnzahlMitarbeiter { get; set; } = 0;

        public GruppenTyp Typ { get; set; } = GruppenTyp.LIVE;
        #endregion
    }
}
