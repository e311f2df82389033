/*
 * One shift-grid row whose cells sit in an ObservableCollection, so bound views see cells added or
 * removed.
 */
namespace Evrolor.Common.Core
{
    using System.Collections.ObjectModel;
    public class SchichtZeile : PropertyChangedBase
    {
        #region Properties

        public ObservableCollection<SchichtZelle> Zellen { get; set; } = new ObservableCollection<SchichtZelle>();

        #endregion
    }
}
