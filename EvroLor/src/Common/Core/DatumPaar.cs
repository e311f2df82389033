namespace Evrolor.Common.Core
{
    using System;

    /// <summary>
    /// Holds an optional before and after date; either side may be null, and the parameterless
    /// constructor leaves both null.
    /// </summary>
    public class DatumPaar
    {
        #region Properties

        /// <summary>
        /// Gets or sets the vorher.
        /// </summary>
        public DateTime? Vorher { get; set; }

        /// <summary>
        /// Gets or sets the nacher.
        /// </summary>
        public DateTime? Nacher { get; set; }

        #endregion

        #region Constructor

        public DatumPaar()
        {
        }

        public DatumPaar(DateTime? vorher, DateTime? nacher)
        {
            this.Vorher = vorher;
            this.Nacher = nacher;
        }

        #endregion
    }
}
