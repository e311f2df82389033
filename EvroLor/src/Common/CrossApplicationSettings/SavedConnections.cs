using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using EvroLor.Common.Core;


namespace EvroLor.Common.CrossApplicationSettings
{

    /// <summary>
    /// Klasse zur XML basierten Speicherung der gewählten Verbindungen für den Zugriff auf Datenbanken
    /// Alle Applikationen, die diese Bibliothek benutzen, können die so gespeicherten Daten auslesen 
    /// </summary>
    public static class SavedConnections
    {

        /// <summary>
        /// Both constants form the folder path. Changing either moves it, and connections saved
        /// under the old path are no longer found.
        /// </summary>
        private const string COMPANY_NAME = "EvroLor Solutions";
        private const string FOLDER_NAME = "SQL Connections";

        public static DirectoryInfo ConnectionStringLocation
        {
            get
            {
                return new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), COMPANY_NAME, FOLDER_NAME));
            }
        }

        public static IEnumerable<DBConnection> Connections
        {
            get
            {
                // Create does nothing if the folder exists. It keeps EnumerateFiles from throwing
                // on a first run.
                ConnectionStringLocation.Create();

                // The query is lazy: files are listed and decrypted on every enumeration. A file
                // that cannot be read yields an entry with a null ConnectionString rather than
                // being skipped.
                return
                    from fi in ConnectionStringLocation.EnumerateFiles("*.xml")
                    select new DBConnection { Name = Path.GetFileNameWithoutExtension(fi.Name), ConnectionString = GetConnStringFromFile(fi) };

            }
        }

        /// <summary>
        /// Returns the decrypted text of the first ConnectionString element. It returns null when
        /// the file does not parse, the element is missing or empty, or decryption throws.
        /// </summary>
        public static string GetConnStringFromFile(FileInfo fi)
        {

            XmlElement xmlRoot = null;

            try 
            {

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(fi.FullName);
                xmlRoot = xmldoc.DocumentElement;
            
            }
            catch (Exception ex)
            {
                return null;
            }

            Cryptor cryptor = new Cryptor();
            String connectionString = null;
            try
            {
                XmlNodeList xnl = xmlRoot.GetElementsByTagName("ConnectionString");
                String s = xnl[0].InnerText;

                if (s != null && s.Length > 0)
                {
                    connectionString = cryptor.Decrypt(s);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR: load ConnectionString");
            }

            return connectionString;

        }
        
        /// <summary>
        /// Die Applikation hat mindestens einmal die Erlaubnis in den ApplicationData-Ordner des letzten Nutzers zu schreiben. Dort wird der Connectionstring
        /// als Kopie gespeichert.
        /// </summary>
        /// <param name="conn"></param>
        public static void SaveConnectionInDefaultLocation(DBConnection conn)
        {

            // The connection name is the file name, so saving the same name again overwrites the
            // earlier file. Create makes the folder on a first run, as in Connections.
            ConnectionStringLocation.Create();
            SaveConnection(conn, Path.Combine(ConnectionStringLocation.FullName, conn.Name + ".xml"));

        }


        /// <summary>
        /// Writes a Database root holding one ConnectionString element with the encrypted text. If
        /// encryption throws, the file keeps only the empty root, which later reads back as null.
        /// </summary>
        public static void SaveConnection (DBConnection conn, string path) 
        {

            XmlDocument xmldoc = new XmlDocument();

            XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);

            xmldoc.AppendChild(xmldecl);
            xmldoc.AppendChild(xmldoc.CreateElement("Database"));
            xmldoc.Save(path);

            XmlElement xmlRoot = xmldoc.DocumentElement;

            Cryptor cryptor = new Cryptor();
            
            try
            {
                XmlElement xmlconnstring = xmldoc.CreateElement("ConnectionString");
                xmlconnstring.InnerText = cryptor.Encrypt(conn.ConnectionString);
                xmlRoot.AppendChild(xmlconnstring);
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR: saving ConnectionString");
            }

            xmldoc.Save(path);


        }

    }
}
