/*
 * Converts objects to and from XML text with DataContractSerializer, and formats IFormattable
 * values as URL-encoded invariant strings.
 */
using System.IO;
using System.Runtime.Serialization;
using System;
using System.Globalization;
using System.Web;
using System.Xml;

namespace Evrolor.Common
{
    public static class SerializationUtil
    {
        public static string SerializeAsXML<T>(T obj) where T : class
        {
            using (var memoryStream = new MemoryStream())
            {
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(memoryStream, obj);
                // The stream must be rewound before reading it back. Otherwise ReadToEnd starts at
                // the end and returns an empty string.
                memoryStream.Position = 0;

                using (var reader = new StreamReader(memoryStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static T DeserializeFromXML<T>(string str) where T : class
        {
            using (var reader = XmlReader.Create(new StringReader(str)))
            {
                var serializer = new DataContractSerializer(typeof(T));
                var o = serializer.ReadObject(reader);

                // The object is cast with "as", so if it is not a T the method returns null
                // instead of throwing.
                return o as T;
            }
        }

        public static string SerializeForUrl<T>(T obj, string fmt) where T : IFormattable
        {
            // The invariant culture keeps the output independent of the machine's settings. For
            // example, 1.5 with "F2" always becomes "1.50" and is then URL-encoded.
            var s = obj.ToString(fmt, CultureInfo.InvariantCulture);
            return HttpUtility.UrlEncode(s);
        }
    }
}
