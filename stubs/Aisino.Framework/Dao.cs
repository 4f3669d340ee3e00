// Stand-in for the host database (Aisino.Framework.Dao): a real SQLite file, Bin/host.db, through
// Mono.Data.Sqlite. A new file gets its schema and rows from Bin/host.sql. Each statement id maps to
// one parameterised SQL statement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace Aisino.Framework.Dao
{
    public interface IBaseDAO
    {
        ArrayList querySQL(string id, Dictionary<string, object> param);

        int updateSQL(string id, Dictionary<string, object> param);
    }

    public class BaseDAOFactory
    {
        public static IBaseDAO GetBaseDAOSQLite()
        {
            return new SQLiteDAO();
        }
    }

    internal class SQLiteDAO : IBaseDAO
    {
        private static readonly Dictionary<string, string> statements = new Dictionary<string, string>
        {
            { "aisino.Fwkp.Hzfp.QuerySQDHFromXXFP", "SELECT COUNT(*) AS SQDH FROM XXFP WHERE HZTZDH = @HZTZDH" },
            { "aisino.Fwkp.Hzfp.SetRevokeStatus", "UPDATE HZXXB SET XXBZT = @XXBZT WHERE SQDH = @SQDH" }
        };

        public ArrayList querySQL(string id, Dictionary<string, object> param)
        {
            ArrayList rows = new ArrayList();
            using (SqliteConnection connection = Open())
            using (SqliteDataReader reader = Command(connection, id, param).ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public int updateSQL(string id, Dictionary<string, object> param)
        {
            using (SqliteConnection connection = Open())
            {
                return Command(connection, id, param).ExecuteNonQuery();
            }
        }

        private static SqliteCommand Command(SqliteConnection connection, string id, Dictionary<string, object> param)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = statements[id];
            foreach (KeyValuePair<string, object> pair in param)
            {
                command.Parameters.AddWithValue("@" + pair.Key, pair.Value);
            }
            return command;
        }

        private static SqliteConnection Open()
        {
            string bin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin");
            string file = Path.Combine(bin, "host.db");
            bool isNew = !File.Exists(file);
            SqliteConnection connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            if (isNew)
            {
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(bin, "host.sql"));
                command.ExecuteNonQuery();
            }
            return connection;
        }
    }
}
