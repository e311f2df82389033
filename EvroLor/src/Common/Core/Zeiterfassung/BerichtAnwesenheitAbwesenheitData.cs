/*
 * Holds one report row as parallel arrays of column names, types and values, plus month and
 * employee data and flags. ToXmlNode renders the row as an XML fragment.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{

    using System;
    using System.Text;

    using Evrolor.Common;

    public class BerichtAnwesenheitAbwesenheitData
    {
        public string[] Names { get; set; } = new string[0];
        public string[] Types { get; set; } = new string[0];
        public object[] Values { get; set; } = new object[0];

        public bool IsMonat { get; set; }
        public bool IsMonatSumme { get; set; }
        public bool IsMitarbeiter { get; set; }
        public DateTime Monat { get; set; }
        public string Mitarbeiter { get; set; }

        public string ToXmlNode()
        {
            StringBuilder sb = new StringBuilder();
            // With empty arrays the result is "<row><columns></columns></row>".
            sb.Append("<row>");

            sb.Append("<columns>");
            // The loop runs over Names.Length, so Types and Values must be at least as long. A
            // shorter array throws IndexOutOfRangeException, and a null value throws at ToString.
            for(int i=0; i<Names.Length; i++)
            {
                sb.Append("<column>");

                sb.Append("<name>");
                // Each text is XML-encoded through XmlUtil before being placed between its tags.
                sb.Append(XmlUtil.XMLEncode(Names[i]));
                sb.Append("</name>");

                sb.Append("<type>");
                sb.Append(XmlUtil.XMLEncode(Types[i]));
                sb.Append("</type>");

                sb.Append("<value>");
                sb.Append(XmlUtil.XMLEncode(Values[i].ToString()));
                sb.Append("</value>");

                sb.Append("</column>");
            }
            sb.Append("</columns>");

            sb.Append("</row>");

            return sb.ToString();
        }
    }
}
