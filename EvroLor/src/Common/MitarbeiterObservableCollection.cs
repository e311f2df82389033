/*
 * Extends an observable employee collection with bulk add and bulk remove. Items are added or
 * removed one at a time, so observers get one change notification per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrolor.Zeiterfassung.Data;

namespace Evrolor.Common
{
    public class MitarbeiterObservableCollection : ObservableCollection<Mitarbeiter>
    {
        public MitarbeiterObservableCollection() : base() { }
    
        /// <summary>
        /// AddRange für Liste vom Type Mitarbeiter
        /// </summary>
        public void AddRange(List<Mitarbeiter> itemList)
        {
            // A null or empty list is ignored. Nothing is checked against the existing items, so
            // an employee already in the collection is added again.
            if (itemList != null && itemList.Count() > 0)
            {
                foreach (var item in itemList)
                {
                    this.Add(item);
                }
            }
        }

        /// <summary>
        /// RemoveRange für Liste vom Type Mitarbeiter
        /// </summary>
        public void RemoveRange(List<Mitarbeiter> itemList)
        {
            if (itemList != null && itemList.Count() > 0)
            {
                foreach (var item1 in itemList)
                {
                    // Items are matched by ID, not by reference. Only the first item with that ID
                    // is removed. The break must follow the Remove, because continuing to
                    // enumerate a collection that has just changed throws.
                    foreach (var item2 in this)
                    {
                        if (item2.ID == item1.ID)
                        {
                            this.Remove(item2);
                            break;
                        }
                    }
                }
            }
        }
    }
}
