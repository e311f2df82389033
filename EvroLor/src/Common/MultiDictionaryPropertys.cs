/*
 * Declares three names, Key, Value1 and Value2, numbered 0 to 2.
 */
namespace Evrolor.Common
{
    public enum MultiDictionaryPropertys
    {
        Key,
        Value1,
        Value2
    }
}
