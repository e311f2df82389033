/*
 * One row of a property list. A heading row carries a name and an icon loaded from the given URI,
 * and any other row carries a name and a text value.
 */
using System;
using System.Windows.Media.Imaging;

namespace Evrolor.Common
{
    public class EntryProperty
    {
        public EntryPropertyRowTyp EntryPropertyRow { get; set; }
        public bool EntryPropertyRowTypIsHeadingRow
        {
            get => EntryPropertyRow == EntryPropertyRowTyp.HeadingRow;
        }
        public BitmapImage Icon { get; set; } = null;
        public string Property { get; set; }
        public string Value { get; set; } = string.Empty;

        public EntryProperty(EntryPropertyRowTyp rowTyp, string property, string value, Uri uri = null)
        {
            EntryPropertyRow = rowTyp;
            Property = property;
            // Heading rows ignore value and keep Value empty, and other rows ignore uri and keep
            // Icon null. A heading row therefore needs a uri, because the BitmapImage constructor
            // throws on null.
            if (rowTyp == EntryPropertyRowTyp.HeadingRow)
            {
                Icon = new BitmapImage(uri);
            }
            else
            {
                Value = value;
            }
        }
    }
}
