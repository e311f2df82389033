/*
 * Pairs a custom field definition with an entered value. The constructor copies the definition and
 * stores the value as a decimal for NUMERIC fields or as text for every other class. Value turns
 * the stored value back into a string according to UDFClass.
 */
using EvroLor.AbsenceManagement;

namespace Evrolor.Common
{
    public class FeldBenutzerdefiniert : CustomField
    {
        public string TxtValue { get; set; }
        public decimal NumValue { get; set; }
        public string Value
        {
            get
            {
                string result = string.Empty;

                // Any UDFClass other than NUMERIC, LISTVALUE or TEXT yields an empty string, even
                // though the constructor stored its text in TxtValue.
                switch (UDFClass)
                {
                    case "NUMERIC":
                        // decimal.ToString formats with the current culture.
                        result = NumValue.ToString();
                        break;
                    case "LISTVALUE":
                        result = TxtValue;
                        break;
                    case "TEXT":
                        result = TxtValue;
                        break;
                }
                return result;
            }
        }
        public FeldBenutzerdefiniert(CustomField field, string value)
        {
            CalendarEntryTypeID = field.CalendarEntryTypeID;
            Description = field.Description;
            ID = field.ID;
            IsMandatory = field.IsMandatory;
            ListOfValues = field.ListOfValues;
            Name = field.Name;
            UDFClass = field.UDFClass;

            if (UDFClass == "NUMERIC")
            {
                TxtValue = string.Empty;
                decimal res;
                // Null, empty or unparsable text becomes 0, so an unset numeric field reads the
                // same as an entered zero.
                if (!decimal.TryParse(value, out res))
                    res = 0;
                NumValue = res;
            }
            else
            {
                TxtValue = value;
                NumValue = 0;
            }
        }
    }
}
