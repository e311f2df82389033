/*
 * Stores grid cells under a pair of integer keys in a plain list that every lookup scans from the
 * start, so Contains, TryGet and Remove take time proportional to the number of entries. Add does
 * not check for an existing pair, so duplicates can occur, and the lookups then act on the first
 * match in list order. Key2 serves as the row index: RowRemove drops a row's entries and renumbers
 * the later ones. Sort rewrites the list order, which also changes which duplicate the lookups
 * find first.
 */
using Evrolor.Common.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Evrolor.Common
{
    public class KeyKeyDictionary
    {
        KeyKeyValue[] rows;

        List<KeyKeyValue> _list { get; set; } = new List<KeyKeyValue>();

        #region public Methods

        public void Add(KeyKeyValue o)
        {
            this._list.Add(o);
        }

        public void Clear()
        {
            this._list.Clear();
        }

        /// <summary>
        /// Matches are gathered into a separate list first, because removing from _list inside its
        /// own foreach would throw InvalidOperationException.
        /// </summary>
        public void RowRemove(int row)
        {
            List<KeyKeyValue> itemsToRemove = new List<KeyKeyValue>();
            foreach (KeyKeyValue value in _list)
            {
                if (value.Key2 == row)
                {
                    itemsToRemove.Add(value);
                }
            }
            foreach (KeyKeyValue item in itemsToRemove)
            {
                this._list.Remove(item);
            }
            // Example: with entries in rows 1, 2 and 3, RowRemove(2) deletes the row 2 entries and
            // passes 2 to RowDecreases for each row 3 entry. Rows below the removed one are left
            // alone.
            foreach (KeyKeyValue item in _list)
            {
                if (item.Key2 > row)
                {
                    item.RowDecreases(item.Key2 - 1);
                }
            }
        }

        public bool Remove(int key1, int key2)
        {
            bool result = false;

            // Breaking right after Remove stops the foreach from continuing over the changed list,
            // which would throw, so only the first matching entry is removed.
            foreach (KeyKeyValue value in _list)
            {
                if (value.Key1 == key1 && value.Key2 == key2)
                {
                    result = this._list.Remove(value);
                    break;
                }
            }
            return result;
        }

        public bool Contains(int key1, int key2)
        {
            bool result = false;

            foreach (KeyKeyValue value in _list)
            {
                if (value.Key1 == key1 && value.Key2 == key2)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// When no entry matches, item is left as the caller passed it, so its previous value
        /// survives a false result.
        /// </summary>
        public bool TryGet(int key1, int key2, ref FlexGridCell_Light item)
        {
            bool result = false;

            foreach (KeyKeyValue value in _list)
            {
                if (value.Key1 == key1 && value.Key2 == key2)
                {
                    result = true;
                    item = value.Value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces _list with a new sorted list. Ties keep insertion order because OrderBy is
        /// stable, and an unlisted property leaves the order unchanged. Value orders by the cells'
        /// InternalString.
        /// </summary>
        public void Sort(KeyKeyDictionaryPropertys sortProperty, ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Ascending)
        {
            switch (sortProperty)
            {
                case KeyKeyDictionaryPropertys.Key1Key2:

                    if (sortDirection == System.ComponentModel.ListSortDirection.Ascending)
                        _list = _list.OrderBy(o => o.Key1).ThenBy(o => o.Key2).ToList();
                    else
                        _list = _list.OrderByDescending(o => o.Key1).ThenByDescending(o => o.Key2).ToList();
                    break;
                case KeyKeyDictionaryPropertys.Key2Key1:
                    if (sortDirection == System.ComponentModel.ListSortDirection.Ascending)
                        _list = _list.OrderBy(o => o.Key2).ThenBy(o => o.Key1).ToList();
                    else
                        _list = _list.OrderByDescending(o => o.Key2).ThenByDescending(o => o.Key1).ToList();
                    break;
                case KeyKeyDictionaryPropertys.Value:
                    if (sortDirection == System.ComponentModel.ListSortDirection.Ascending)
                        _list = _list.OrderBy(o => o.Value?.InternalString).ToList();
                    else
                        _list = _list.OrderByDescending(o => o.Value?.InternalString).ToList();
                    break;
                default:
                    break;
            }
        }

        #endregion public Methods
    }
}
