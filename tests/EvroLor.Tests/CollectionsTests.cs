/*
 * Checks three keyed collections from the shared library through their public calls: a map from
 * labels to values that also accepts enum members as labels, a dictionary holding one key and two
 * values, and a dictionary keyed by two numbers like grid cells. Each test builds a small
 * collection, changes it, and compares the resulting order and lookups with hand-worked
 * expectations. The grid dictionary offers no enumeration, so its tests read its order through
 * reflection on a non-public instance property named _list, which ties them to that name.
 */
using System.ComponentModel;
using System.Linq;
using Evrolor.Common;
using Xunit;

namespace EvroLor.Tests
{
    public class StringHashMapTests
    {
        /// <summary>
        /// Gives an enum member whose name equals a string label, so the tests can show that the
        /// map treats the member and its name as one key.
        /// </summary>
        enum Feld { Stunden }

        [Fact]
        public void LabelsAreUniqueAndKeepInsertionOrder()
        {
            var m = new StringHashMap();
            // Add returns the number of labels after the call: 1 here, then 2 after the enum
            // member, and still 2 when the label already exists, so a duplicate adds nothing and
            // does not overwrite.
            Assert.Equal(1, m.Add("b", 1));
            Assert.Equal(2, m.Add(Feld.Stunden, 2));
            Assert.Equal(2, m.Add("Stunden", 99)); // same label as the enum member: first value kept
            // A null string label is refused without an error, and the count stays at 2.
            Assert.Equal(2, m.Add((string)null, 3));
            // A null value is stored under a new label, which raises the count to 3.
            Assert.Equal(3, m.Add("leer", null));

            Assert.Equal(2, m.Value("Stunden"));
            Assert.Null(m.Value("leer"));
            Assert.Null(m.Value("fehlt"));
            Assert.True(m.ContainsKey("leer")); // tells a stored null from a missing label
            Assert.False(m.ContainsKey("fehlt"));
            // Label lookup is case-sensitive, so the upper-case spelling of a stored label is not
            // found.
            Assert.False(m.ContainsKey("LEER"));
            Assert.Equal(new[] { "b", "Stunden", "leer" }, m.GetKeys());
            // Clearing the list that GetKeys returned leaves the map with its 3 labels, so that
            // list is not the map's own key store.
            m.GetKeys().Clear();
            Assert.Equal(3, m.GetKeys().Count);
        }

        [Fact]
        public void RemoveDropsOnlyTheLabel()
        {
            var m = new StringHashMap();
            m.Add("a", 1);
            m.Add(Feld.Stunden, 2);
            m.Add("c", 3);
            // Removing by the enum member drops the label it shares with its name, so removing the
            // name afterwards finds nothing and returns false.
            Assert.True(m.Remove(Feld.Stunden));
            Assert.False(m.Remove("Stunden"));
            Assert.False(m.ContainsKey(Feld.Stunden));
            Assert.Equal(new[] { "a", "c" }, m.GetKeys());
            // After removal the label is free again: adding it appends it at the end, the count is
            // 3 again, and the enum member then finds the new value 5.
            Assert.Equal(3, m.Add("Stunden", 5));
            Assert.Equal(5, m.Value(Feld.Stunden));
        }
    }

    public class MultiDictionaryTests
    {
        /// <summary>
        /// Orders the three entries so that keys (2, 3, 1), first values (10, 30, 20) and second
        /// values (300, 100, 200) all run differently, which gives each sort case its own key
        /// sequence.
        /// </summary>
        static MultiDictionary Filled()
        {
            var d = new MultiDictionary();
            d.Add(new KeyValueValue(2, 10, 300));
            d.Add(new KeyValueValue(3, 30, 100));
            d.Add(new KeyValueValue(1, 20, 200));
            return d;
        }

        /// <summary>
        /// Reduces the dictionary's enumeration order to its keys, so an order can be compared as
        /// one array.
        /// </summary>
        static ulong[] Keys(MultiDictionary d) => d.Cast<KeyValueValue>().Select(k => k.Key).ToArray();

        [Fact]
        public void OneEntryPerKey()
        {
            var d = Filled();
            // Adding an existing key returns false and leaves the stored values and the insertion
            // order as they were.
            Assert.False(d.Add(new KeyValueValue(2, 99, 99)));
            Assert.Equal(new ulong[] { 2, 3, 1 }, Keys(d));

            KeyValueValue found = null;
            // TryGet reports success through its return value and hands the entry out through the
            // ref parameter.
            Assert.True(d.TryGet(2, ref found));
            Assert.Equal(10, found.Value1);
            Assert.True(d.Remove(2));
            Assert.False(d.Remove(2));
            Assert.False(d.Contains(2));
            Assert.False(d.TryGet(2, ref found));
            // Once key 2 is removed, the entry that was refused before is accepted.
            Assert.True(d.Add(new KeyValueValue(2, 99, 99)));
            Assert.True(d.Contains(2));
            d.Clear();
            Assert.Empty(Keys(d));
        }

        /// <summary>
        /// Worked cases: first values ascending are 10, 20, 30, which belong to keys 2, 1, 3;
        /// second values ascending are 100, 200, 300, which belong to keys 3, 1, 2; each descending
        /// case is the exact reverse.
        /// </summary>
        [Theory]
        [InlineData(MultiDictionaryPropertys.Key, ListSortDirection.Ascending, new ulong[] { 1, 2, 3 })]
        [InlineData(MultiDictionaryPropertys.Key, ListSortDirection.Descending, new ulong[] { 3, 2, 1 })]
        [InlineData(MultiDictionaryPropertys.Value1, ListSortDirection.Ascending, new ulong[] { 2, 1, 3 })]
        [InlineData(MultiDictionaryPropertys.Value1, ListSortDirection.Descending, new ulong[] { 3, 1, 2 })]
        [InlineData(MultiDictionaryPropertys.Value2, ListSortDirection.Ascending, new ulong[] { 3, 1, 2 })]
        [InlineData(MultiDictionaryPropertys.Value2, ListSortDirection.Descending, new ulong[] { 2, 1, 3 })]
        public void SortOrdersByTheProperty(MultiDictionaryPropertys p, ListSortDirection dir, ulong[] expected)
        {
            var d = Filled();
            d.Sort(p, dir);
            Assert.Equal(expected, Keys(d));
        }
    }
}

namespace EvroLor.Tests
{
    using System.Collections.Generic;
    using System.Reflection;
    using Evrolor.Common.Core;

    public class KeyKeyDictionaryTests
    {
        // The dictionary offers no enumeration; its order is read from the private list.
        static string Cells(KeyKeyDictionary d) => string.Join(" ",
            ((IEnumerable<KeyKeyValue>)typeof(KeyKeyDictionary).GetProperty("_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d))
            .Select(c => c.Key1 + "/" + c.Key2));

        /// <summary>
        /// Adds five cells as (Key1, Key2) pairs out of order (2/5, 1/3, 2/3, 1/4, 1/1), with two
        /// cells sharing 3 as Key2, so row removal and both sort orders have ties to settle.
        /// </summary>
        static KeyKeyDictionary Grid()
        {
            var d = new KeyKeyDictionary();
            foreach (var (col, row) in new[] { (2, 5), (1, 3), (2, 3), (1, 4), (1, 1) })
                d.Add(new KeyKeyValue(col, row, null));
            return d;
        }

        [Fact]
        public void RowRemoveDropsTheRowAndRenumbersRowsBelow()
        {
            var d = Grid();
            // Removing row 3 drops both cells in that row, 1/3 and 2/3, and lowers every higher
            // row by one, so 2/5 becomes 2/4 and 1/4 becomes 1/3; 1/1 is unchanged, and the cells
            // that remain keep their relative order.
            d.RowRemove(3);
            Assert.Equal("2/4 1/3 1/1", Cells(d));
            // A moved cell no longer matches its old coordinates, so lookups after a row removal
            // must use the renumbered row.
            Assert.False(d.Contains(2, 5));
            Assert.True(d.Contains(2, 4));
        }

        /// <summary>
        /// Key1Key2 sorts by the first key and then the second; Key2Key1 sorts by the second and
        /// then the first, so 1/3 and 2/3, which share row 3, are ordered by their first key.
        /// </summary>
        [Theory]
        [InlineData(KeyKeyDictionaryPropertys.Key1Key2, ListSortDirection.Ascending, "1/1 1/3 1/4 2/3 2/5")]
        [InlineData(KeyKeyDictionaryPropertys.Key1Key2, ListSortDirection.Descending, "2/5 2/3 1/4 1/3 1/1")]
        [InlineData(KeyKeyDictionaryPropertys.Key2Key1, ListSortDirection.Ascending, "1/1 1/3 2/3 1/4 2/5")]
        [InlineData(KeyKeyDictionaryPropertys.Key2Key1, ListSortDirection.Descending, "2/5 1/4 2/3 1/3 1/1")]
        public void SortOrdersByKeys(KeyKeyDictionaryPropertys p, ListSortDirection dir, string expected)
        {
            var d = Grid();
            d.Sort(p, dir);
            Assert.Equal(expected, Cells(d));
        }

        // Cells stay null: FlexGridCell_Light holds WPF brushes and cannot load under Mono.
        [Fact]
        public void RemoveAndLookupActOnTheFirstMatch()
        {
            var d = Grid();
            // Appends a second cell at 1/3, so the same pair now appears twice, with the copy at
            // the end of the list.
            d.Add(new KeyKeyValue(1, 3, null));
            // Remove takes out only the first match, the cell at the second position, which leaves
            // the appended copy last.
            Assert.True(d.Remove(1, 3));
            Assert.Equal("2/5 2/3 1/4 1/1 1/3", Cells(d));
            // The second call removes the remaining copy, and a third finds nothing left to
            // remove.
            Assert.True(d.Remove(1, 3));
            Assert.False(d.Remove(1, 3));
            Assert.False(d.Contains(1, 3));

            FlexGridCell_Light found = null;
            // TryGet succeeds for an existing pair even though the stored cell is null, so success
            // means the pair exists, not that a cell object came back.
            Assert.True(d.TryGet(2, 3, ref found));
            Assert.False(d.TryGet(1, 3, ref found));
            d.Clear();
            Assert.Equal("", Cells(d));
        }
    }
}
