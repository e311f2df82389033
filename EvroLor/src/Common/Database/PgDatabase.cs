using System;
using System.Collections.Generic;
using Npgsql;

namespace EvroLor.Common.Database
{
    /// <summary>
    /// Zugriff auf die PostgreSQL-Datenbank: jede Abfrage öffnet eine Verbindung aus dem Pool.
    /// Werte gehen als Positionsparameter $1, $2 ... mit; ulong wird zu bigint, null zu NULL.
    /// </summary>
    public class PgDatabase
    {
        private readonly string connectionString;

        /// <summary>
        /// Öffnet einmal eine Verbindung; wirft, wenn die Datenbank nicht erreichbar ist.
        /// </summary>
        public PgDatabase(string connectionString)
        {
            this.connectionString = connectionString;
            using (Open())
            {
            }
        }

        public NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        public List<T> Query<T>(string sql, Func<NpgsqlDataReader, T> map, params object[] args)
        {
            List<T> result = new List<T>();
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(connection, sql, args))
            using (NpgsqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    result.Add(map(reader));
            return result;
        }

        /// <summary>
        /// Der erste Wert der ersten Zeile; null ohne Zeile oder bei NULL.
        /// </summary>
        public object Scalar(string sql, params object[] args)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(connection, sql, args))
            {
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        public int Execute(string sql, params object[] args)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(connection, sql, args))
                return command.ExecuteNonQuery();
        }

        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] args)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            foreach (object arg in args)
                command.Parameters.Add(new NpgsqlParameter { Value = arg is ulong ? (long)(ulong)arg : arg ?? DBNull.Value });
            return command;
        }
    }
}
