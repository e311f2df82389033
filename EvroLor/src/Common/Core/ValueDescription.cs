namespace Evrolor.Common.Core
{
    /// <summary>
    /// Pairs a value with a description; both are typed object, so callers must cast.
    /// </summary>
    public class ValueDescription
    {
        #region Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public object Description { get; set; }

        #endregion
    }
}
