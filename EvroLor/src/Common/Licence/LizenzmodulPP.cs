namespace Evrolor.Common.Licence
{
    /// <summary>
    /// Ein Lizenzmodul hält die Infos, was lizenziert ist
    /// </summary>
    public class LizenzmodulPP : Evrolor.Common.Licence.ILizenzmodul
    {
        private string _product = "=UrlaubsManager4=";
        private string _licenseType = "Demolizenz";
        private bool _standalone = false;
        private int _activeUsers = 1000;
        private bool _UM4ValidityAlways = false;


        /// <summary>
        /// The parameters share the field names, so "this." is needed for each assignment. Without
        /// it, each parameter would be assigned to itself.
        /// </summary>
        public LizenzmodulPP(string _product, string _licenseType, bool _standalone, int _activeUsers, bool _UM4ValidityAlways)
        {
            this._product = _product;
            this._licenseType = _licenseType;
            this._standalone = _standalone;
            // Any int is accepted, including zero or negative values.
            this._activeUsers = _activeUsers;
            this._UM4ValidityAlways = _UM4ValidityAlways;
        }


        /// <summary>
        /// Produkt
        /// </summary>
        public string Product { get { return _product; } }

        /// <summary>
        /// Lizenztyp
        /// </summary>
        public string LicenseType { get { return _licenseType; } }

        /// <summary>
        /// Standalone?
        /// </summary>
        public bool Standalone { get { return _standalone; } }

        /// <summary>
        /// Anzahl Benutzer
        /// I.d.R. bezieht sich dieser Parameter auf aktiven Mitarbeiter im Urlaubsmanger
        /// </summary>
        public int ActiveUsers { get { return _activeUsers; } }


        /// <summary>
        /// Kann gesetzt werden, um GUI-Features zu ermöglichen, die sonst ausgegraut / abgeblockt wären.
        /// </summary>
        public bool UM4ValidityAlways { get { return _UM4ValidityAlways; } }
    }
}
