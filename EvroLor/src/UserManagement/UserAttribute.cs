/*
 * Describes a freely defined user attribute with its current value and, where the choice is fixed,
 * the values it may take.
 */
using System.Collections.Generic;

namespace EvroLor.UserManagement
{
    /// <summary>
    /// Ein frei definierbares Attribut eines Benutzers, ggf. mit vorgegebenen Werten.
    /// </summary>
    public class UserAttribute
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public bool Visible { get; set; }
        public bool Locked { get; set; }
        public string DataType { get; set; }
        public List<UserAttributePredefinedValue> PossibleValues { get; set; } = new List<UserAttributePredefinedValue>();

        /// <summary>
        /// Visible, Locked and DataType are not set here, so they start as false, false and null.
        /// </summary>
        public UserAttribute(int id, string name, string label, string value)
        {
            ID = id;
            Name = name;
            Label = label;
            Value = value;
        }
    }

    /// <summary>
    /// One allowed value of an attribute, with its translated text.
    /// </summary>
    public class UserAttributePredefinedValue
    {
        public int ID { get; set; }
        public string Value { get; set; }
        public string TranslatedValue { get; set; }
    }
}
