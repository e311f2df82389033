/*
 * Checks an XML file against an XSD schema and offers helpers that turn strings into byte streams
 * and escape XML special characters.
 */
using System.Xml;
using System.IO;
using System.Text;
using System.Xml.Schema;

namespace Evrolor.Common
{
    public class XmlUtil
    {
        #region Standard für XmlReader-Encoding (i.d.R. UTF-8)
        /// <summary>
        /// This field holds UTF-16 (Encoding.Unicode). It is public and not readonly, so any caller
        /// can replace it.
        /// </summary>
        public static Encoding STANDARD_XML_ENCODING = Encoding.Unicode;
        #endregion

        /// <summary>
        /// XML-Datei auf Schema-Konformität mit XSL überprüfen.
        /// </summary>
        /// <param name="fehlermeldung">Schema-Fehlermeldung, falls Schema ungültig.</param>
        /// <param name="ignoriereDateTimeFehler">'true', wenn fehlerhafte Datumsangaben z.B. 0000-00-00T00:00:00 ignoriert werden soll.</param>
        public static bool Check(string XmlUri, string XsdUri, ref string fehlermeldung, bool ignoriereDateTimeFehler=false)
        {
            // The result starts as valid, and only the catch blocks set it to false.
            bool ok = true;

            XmlReader xr = null;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                using (XmlReader xsd = XmlReader.Create(XsdUri))
                    settings.Schemas.Add(null, xsd);
                settings.ValidationType = ValidationType.Schema;

                XmlDocument doc = new XmlDocument();
                // These settings set no event handler, so the first schema error throws
                // XmlSchemaValidationException inside Load and stops loading at that point.
                xr = XmlReader.Create(XmlUri, settings);
                doc.Load(xr);

                ValidationEventHandler eventHandler = new ValidationEventHandler(ValidationEventHandler);
                // Errors found here go to ValidationEventHandler, which ignores them. They neither
                // throw nor change the result.
                doc.Validate(eventHandler);

            }
            catch (XmlSchemaValidationException ex)
            {
                //datetTime-Fehler ignorieren?
                if (ignoriereDateTimeFehler == true)
                {
                    // The match uses German message text, so it succeeds only when the exception
                    // messages are German. When the error is ignored, the rest of the document
                    // goes unchecked, because Load has already stopped.
                    if (ex.InnerException != null && 
                        ex.InnerException.Message.EndsWith("kein gültiger DateTime-Wert.") == true)
                    {
                        //nix tun, verarbeiten
                    }
                    else
                    {
                        ok = false;
                        fehlermeldung = ex.Message;
                    }
                }
                else
                {
                    ok = false;
                    fehlermeldung = ex.Message;
                }
            }
            catch (XmlException ex)
            {
                // XmlException covers malformed XML in either file. Other exceptions, such as a
                // missing file, reach the caller.
                ok = false;
                fehlermeldung = ex.Message;
            }

            if (xr != null)
            {
                // The reader is closed here, not by a using block, so it is also closed after an
                // exception has been caught.
                xr.Close();
            }

            return ok;
        }


        static void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Both severities are ignored, so this handler never affects the result.
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    break;
                case XmlSeverityType.Warning:
                    break;
            }

        }

        /// <summary>
        /// Generiert einen UTF8-Stream aus einem string.
        /// </summary>
        public static Stream GenerateUTF8StreamFromString(string value)
        {
            // Null becomes an empty stream. GetBytes writes no byte order mark, and the stream
            // starts at position 0.
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? ""));
        }

        public static Stream GenerateUnicodeStreamFromString(string value)
        {
            // Writes UTF-16 little-endian bytes without a byte order mark. Null gives an empty
            // stream.
            return new MemoryStream(Encoding.Unicode.GetBytes(value ?? ""));
        }

        /// <summary>
        /// Generiert für ungültige Zeichen in XML XML-kompatible Entsprechungen.
        /// </summary>
        public static string XMLEncode(string value)
        {
            // "&" is replaced first so the entities added afterwards are not escaped again: "<"
            // becomes "&lt;", not "&amp;lt;". A null value throws.
            return value
                .Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'", "&apos;");
        }

    }
}
