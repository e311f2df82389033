using System;
using System.Collections.Generic;
using System.IO;
using Npgsql;

namespace EvroLor.Tests
{
    /// <summary>
    /// Gibt je Aufruf von Fresh ein neues Schema aus EvroLor/sql/schema.sql in der Testdatenbank
    /// (Verbindung aus EVROLOR_TEST_DB, von ./test.sh gesetzt); Dispose löscht alle wieder.
    /// </summary>
    public class AbsenceManagerDb : IDisposable
    {
        private readonly List<string> schemas = new List<string>();

        private static string BaseConnection
        {
            get { return Environment.GetEnvironmentVariable("EVROLOR_TEST_DB") ?? throw new InvalidOperationException("EVROLOR_TEST_DB is not set; run ./test.sh"); }
        }

        /// <summary>
        /// Legt ein Schema mit den Tabellen und danach seed an und gibt seine Verbindungszeichenfolge zurück.
        /// </summary>
        public string Fresh(string seed)
        {
            string schema = "am_" + Guid.NewGuid().ToString("N");
            Execute(BaseConnection, "CREATE SCHEMA " + schema);
            schemas.Add(schema);
            string connectionString = new NpgsqlConnectionStringBuilder(BaseConnection) { SearchPath = schema }.ConnectionString;
            Execute(connectionString, File.ReadAllText(SchemaFile()) + seed);
            return connectionString;
        }

        public static object Scalar(string connectionString, string sql)
        {
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        public static void Execute(string connectionString, string sql)
        {
            Scalar(connectionString, sql);
        }

        private static string SchemaFile()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string file = Path.Combine(dir.FullName, "EvroLor", "sql", "schema.sql");
                if (File.Exists(file))
                    return file;
            }
            throw new FileNotFoundException("EvroLor/sql/schema.sql");
        }

        public void Dispose()
        {
            foreach (string schema in schemas)
                Execute(BaseConnection, "DROP SCHEMA " + schema + " CASCADE");
        }
    }
}
