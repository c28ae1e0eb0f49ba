/*
 * Stores string values under unique text keys in a SQLite keystore table, on the connection
 * inherited from Database. The constructor creates the table if it is absent. upsertKeyValue
 * overwrites any value already held under a key, getKeyValue reads it back or answers null, and
 * deleteKey removes it. Every method catches exceptions and logs them, so a failed call shows up
 * only as a null or as no effect.
 */
using System;
using System.Data.SQLite;
using System.Data;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Data
{
    [Serializable]
    public class KeyValueData : Database
    {
        public KeyValueData() 
        {
            makeTables();
        }

        private void makeTables()
        {
            try
            {
                SqlConn.Open();
                // key is the primary key, which is what lets upsertKeyValue replace the value
                // instead of adding a second row.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS keystore(key text primary key, value text)", SqlConn).ExecuteNonQuery();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }

        /// <summary>
        /// The connection is opened only if closed and closed again afterwards; an exception is
        /// only logged.
        /// </summary>
        public void deleteKey(string key)
        {
            try
            {
                // Deleting a key that is absent changes nothing and raises no error.
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("delete from keystore where key=@key", SqlConn))
                {
                    cmd.Parameters.Add(new SQLiteParameter("@key", key));
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                SqlConn?.Close();
            }
        }

        public void upsertKeyValue(string key, string value)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                // "insert or replace" removes any row with the same key before inserting;
                // String.Format with no arguments returns the text unchanged.
                using (SQLiteCommand cmd = new SQLiteCommand(String.Format("insert or replace into keystore(key, value) values(@key,@value)"), SqlConn))
                {
                    cmd.Parameters.Add(new SQLiteParameter("@key", key));
                    cmd.Parameters.Add(new SQLiteParameter("@value", value));
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                SqlConn?.Close();
            }
        }

        public String getKeyValue(string key)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                using (SQLiteCommand cmd = SqlConn.CreateCommand())
                {
                    cmd.CommandText = "select value from keystore where key = @key";
                    cmd.Parameters.Add(new SQLiteParameter("@key", key));
                    cmd.CommandType = CommandType.Text;
                    // ExecuteScalar gives null when no row matches. A stored SQL NULL instead
                    // comes back as DBNull, which the cast below rejects; the catch then logs it
                    // and returns null.
                    Object val = cmd.ExecuteScalar();
                    if (val != null)
                    {
                        return (String)val;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                return null;
            }
            finally
            {
                // The finally runs after the return value is chosen, so the connection is closed
                // on both return paths.
                SqlConn?.Close();
            }
        }
    }
}
