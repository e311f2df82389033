namespace Evrolor.Common.Core
{
    /// <summary>
    /// One grid cell of a KeyKeyDictionary: Key1 is the column, Key2 the row.
    /// </summary>
    public class KeyKeyValue
    {
        public int Key1 { get; private set; }
        public int Key2 { get; private set; }
        public FlexGridCell_Light Value { get; private set; }

        public KeyKeyValue(int key1, int key2, FlexGridCell_Light value)
        {
            Key1 = key1;
            Key2 = key2;
            Value = value;
        }

        /// <summary>
        /// Moves the cell up to newRow after a row above it was removed.
        /// </summary>
        public void RowDecreases(int newRow)
        {
            Key2 = newRow;
        }
    }

    public enum KeyKeyDictionaryPropertys
    {
        Key1Key2,
        Key2Key1,
        Value
    }
}
