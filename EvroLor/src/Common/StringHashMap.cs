using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrolor.Common
{
	/// <summary>
	/// Insertion-ordered label/value pairs with unique labels. Every lookup is a linear scan.
	/// </summary>
	public class StringHashMap
	{
		#region properties

		private List<LabelValueObject> _items = new List<LabelValueObject>();

		#endregion




		#region implementation

		public StringHashMap()
		{
			_items = new List<LabelValueObject>();
		}

		/// <summary>
		/// Eintrag mit dem Label (Key) angehängt.
		/// </summary>
		public int Add(Enum enm, object value)
		{
			// An enum key is its member name, so Add(Wert.Stunden, x) and Add("Stunden", x) use
			// the same key.
			var key = enm.ToString();
			return Add(key, value);
		}

		/// <summary>
		/// Eintrag key mit dem Wert value angehängt.
		/// </summary>
		/// <param name="key">Zu suchendes Element, unique</param>
		/// <param name="value">Wert für key</param>
		/// <returns>Die Anzahl Elemente</returns>
		public int Add(string key, object value)
		{
			// For a duplicate label the first value is kept, the new value is dropped and the
			// unchanged count is returned.
			if (_items.Exists(item => item.Label == key))
      {
				return _items.Count();
			}

			// A null key is skipped silently and not stored.
			if (key != null)
			{
				_items.Add(new LabelValueObject(key, value));
			}

			return _items.Count();
		}

		/// <summary>
		/// Eintrag mit dem Key <paramref name="key" /> wird aus der Liste gelöscht.
		/// </summary>
		public bool Remove(Enum enm)
		{
			var key = enm.ToString();
			return Remove(key);
		}

		/// <summary>
		/// Eintrag mit dem Key <paramref name="key" /> wird aus der Liste gelöscht.
		/// </summary>
		public bool Remove(string key)
		{
			var erg = false;
			if (_items.Exists(item => item.Label == key))
			{
				// Rebuilds the list instead of removing inside the foreach, which would throw.
				// Because labels are unique, at most one entry is dropped.
				var newList = new List<LabelValueObject>();
				foreach (var item in _items)
				{
					if (item.Label == key)
					{
						erg = true;
						continue;
					}

					newList.Add(item);
				}

				_items = newList;
			}

			return erg;
		}

		/// <summary>
		/// Liefert den Wert für das Enum.
		/// </summary>
		public object Value(Enum enm)
		{
			var key = enm.ToString();
			return Value(key);
		}

		/// <summary>
		/// Liefert den Wert für den Key.
		/// </summary>
		public object Value(string key)
		{
			// Returns null both for a missing key and for a stored null value. Use ContainsKey to
			// tell these apart.
			object erg = null;
			if (_items.Exists(item => item.Label == key))
			{
				foreach (var item in _items)
				{
					if (item.Label == key)
					{
						erg = item.Value;
						break;
					}
				}
			}
			return erg;
		}

		/// <summary>
		/// Prüft, ob der Key existiert.
		/// </summary>
		public bool ContainsKey(Enum enm)
		{
			var key = enm.ToString();
			return ContainsKey(key);
		}

		/// <summary>
		/// Prüft, ob der Key existiert.
		/// </summary>
		public bool ContainsKey(string key)
		{
			return _items.Exists(item => item.Label == key);
		}

		/// <summary>
		/// Gibt eine Liste mit den Label-Strings (Keys).
		///</summary>
		public List<string> GetKeys()
		{
			// Returns a copy in insertion order, so changing it leaves the map untouched.
			var lst = new List<string>();
			foreach (var item in _items)
			{
				lst.Add(item.Label);
			}

			return lst;
		}
		#endregion
	}
}
