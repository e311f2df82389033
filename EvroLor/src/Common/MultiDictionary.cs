/*
 * Keeps KeyValueValue entries in a list where, as long as entries are added only through Add, each
 * Key appears at most once. Add, Remove, Contains and TryGet each scan the list from the start.
 * Sort replaces the list with a newly ordered copy, and enumeration then yields entries in that
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;

namespace Evrolor.Common
{
  public class KeyValueValue : IEquatable<KeyValueValue>
  {
    public UInt64 Key { get; }
    public Int32 Value1 { get; }
    public Int32 Value2 { get; }
    public KeyValueValue(UInt64 key, Int32 value1, Int32 value2)
    {
      Key = key;
      Value1 = value1;
      Value2 = value2;
    }

    /// <summary>
    /// Only Key is compared, so two entries with the same Key but different values count as equal.
    /// </summary>
    public bool Equals(KeyValueValue other)
    {
      return Key == other.Key;
    }


  }

  public class MultiDictionary : IEnumerable
  {
    private List<KeyValueValue> _list { get; set; } = new List<KeyValueValue>();

    public bool Add(KeyValueValue o)
    {
      bool res = false;
      // List.Contains uses this type's IEquatable Equals, so an entry whose Key is already stored
      // is rejected and Add returns false.
      if (!_list.Contains(o))
      {
        _list.Add(o);
        res = true;
      }
      return res;
    }

    public void Clear()
    {
      _list.Clear();
    }

    public bool Remove(UInt64 key)
    {
      bool res = false; ;
      foreach (KeyValueValue item in _list)
      {
        if (item.Key == key)
        {
          res = _list.Remove(item);
          // Leaving the loop right after the removal matters, because continuing to enumerate a
          // list that was just changed would throw.
          break;
        }
      }
      return res;
    }

    public bool Contains(UInt64 key)
    {
      bool res = false;
      foreach (KeyValueValue item in _list)
      {
        if (item.Key == key)
        {
          res = true;
          break;
        }
      }
      return res;
    }

    /// <summary>
    /// On a match the entry is written to item and true is returned; with no match item keeps what
    /// the caller passed in.
    /// </summary>
    public bool TryGet(UInt64 key, ref KeyValueValue item)
    {
      bool res = false;

      foreach (KeyValueValue o in _list)
      {
        if (o.Key == key)
        {
          item = o;
          res = true;
          break;
        }
      }
      return res;
    }

    public void Sort(MultiDictionaryPropertys sortProperty, System.ComponentModel.ListSortDirection sortDirection =
      System.ComponentModel.ListSortDirection.Ascending)
    {
      switch (sortProperty)
      {
        case MultiDictionaryPropertys.Key:
          if (sortDirection == System.ComponentModel.ListSortDirection.Ascending)
          {
            // OrderBy is a stable sort, so entries with equal sort values keep their previous
            // relative order.
            _list = _list.OrderBy(o => o.Key).ToList();
          }
          else
          {
            _list = _list.OrderByDescending(o => o.Key).ToList();
          }
          break;

        case MultiDictionaryPropertys.Value1:
          if (sortDirection == System.ComponentModel.ListSortDirection.Ascending)
          {
            _list = _list.OrderBy(o => o.Value1).ToList();
          }
          else
          {
            _list = _list.OrderByDescending(o => o.Value1).ToList();
          }
          break;

        case MultiDictionaryPropertys.Value2:
          if (sortDirection == System.ComponentModel.ListSortDirection.Ascending)
          {
            _list = _list.OrderBy(o => o.Value2).ToList();
          }
          else
          {
            _list = _list.OrderByDescending(o => o.Value2).ToList();
          }
          break;
      }
    }

    public IEnumerator GetEnumerator()
    {
      foreach (KeyValueValue item in _list)
      {
        yield return item;
      }
    }

  }
}
