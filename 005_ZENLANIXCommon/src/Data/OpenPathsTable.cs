/*
 * Tracks a set of remote paths, each with a name, in a SQLite openpaths table keyed by remote
 * path. The constructor creates the table. UpsertKeyValue adds an entry or renames it, DeleteEntry
 * and DeleteAllEntries remove entries, and GetOpenPaths lists the paths without their names. Each
 * method opens the connection if it is closed and logs exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Data
{
    [Serializable]
    public class OpenPathsTable : Database
    {
        public OpenPathsTable()
        {
            makeTables();
        }

        private void makeTables()
        {
            try
            {
                SqlConn.Open();
                // remotepath is the primary key, so each path appears at most once.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS openpaths(remotepath text primary key, name text)", SqlConn).ExecuteNonQuery();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }

        public void UpsertKeyValue(string remotepath, string name)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                // Upserting an existing path replaces its row, so only the name changes.
                using (SQLiteCommand cmd = new SQLiteCommand(String.Format("insert or replace into openpaths(remotepath, name) values(@remotepath,@name)"), SqlConn))
                {
                    cmd.Parameters.Add(new SQLiteParameter("@remotepath", remotepath));
                    cmd.Parameters.Add(new SQLiteParameter("@name", name));
                    cmd.ExecuteNonQuery();
                }
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }


        /// <summary>
        /// Empties the table but keeps it, so later upserts still work.
        /// </summary>
        public void DeleteAllEntries()
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(String.Format("delete from openpaths"), SqlConn))
                {
                    cmd.ExecuteNonQuery();
                }
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }

        /// <summary>
        /// A path that is not stored matches no row and is not an error.
        /// </summary>
        public void DeleteEntry(string remotePath)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("delete from openpaths where remotepath=@remotepath", SqlConn))
                {
                    cmd.Parameters.Add(new SQLiteParameter("@remotepath", remotePath));
                    cmd.ExecuteNonQuery();
                }
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }

        /// <summary>
        /// The list follows the reader's row order; without ORDER BY, SQLite does not promise any
        /// particular order.
        /// </summary>
        public List<string> GetOpenPaths()
        {
            try
            {
                List<string> paths = new List<string>();
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                using (SQLiteCommand cmd = SqlConn.CreateCommand())
                {
                    cmd.CommandText = string.Format("select remotepath from openpaths");
                    cmd.CommandType = CommandType.Text;
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            paths.Add(Convert.ToString(reader["remotepath"]));
                        }
                    }
                    // The reader's using block has already ended here, so no reader is open when
                    // the connection closes.
                    SqlConn.Close();
                    return paths;
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                // A failure returns an empty list, the same result as an empty table.
                return new List<string>();
            }
        }
    }
}
