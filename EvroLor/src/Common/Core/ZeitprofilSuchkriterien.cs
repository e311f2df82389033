namespace Evrolor.Common.Core
{
    /// <summary>
    /// Time-profile search filter; Text starts as null, unlike the empty-string default in
    /// GruppenSuchkriterien.
    /// </summary>
    public class ZeitprofilSuchkriterien
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Text, welcher in Bezeichnung gesucht wird.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the anzahl, welche größer-gleich sein muss.
        /// </summary>
        public int VonDauer { get; set; }

        /// <summary>
        /// Gets or sets the anzahl, welche kleiner-gleich sein muss.
        /// </summary>
        public int BisDauer { get; set; }

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        public ZeitprofilStatus Status { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Soll im Bezeichnungsfeld gesucht wird.
        /// </summary>
        public bool NurInBezeichnung { get; set; } = false;

        #endregion
    }
}
