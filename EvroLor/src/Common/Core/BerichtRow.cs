/*
 * Holds a report row with an id and a name, and sorts rows by name through IComparable.
 */
using System;
using System.Dynamic;

namespace Evrolor.Common.Core
{
    public class BerichtRow : ObservableObject, IComparable
    {
        #region ID

        public int Id { get; set; }

        #endregion

        #region Name

        public string Name { get; set; }

        #endregion

        #region IComparable Interface

        public int CompareTo(object obj)
        {
            // Another BerichtRow is compared by its Name. Any other object goes to
            // string.CompareTo unchanged, and that method accepts only a string or null.
            return this.Name.CompareTo(obj is BerichtRow ? ((BerichtRow)obj).Name : obj);
        }

        #endregion
    }
}
