namespace Evrolor.Common
{
    /// <summary>
    /// One entry of a StringHashMap: the label is its key.
    /// </summary>
    public class LabelValueObject
    {
        public string Label { get; private set; }
        public object Value { get; private set; }

        public LabelValueObject(string label, object value)
        {
            Label = label;
            Value = value;
        }
    }
}
