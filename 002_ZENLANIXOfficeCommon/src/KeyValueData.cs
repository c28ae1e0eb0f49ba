/*
 * Keeps string settings as rows in the keystore table of the shared SQLite database, keyed by a
 * primary key, so each key holds at most one value. The constructor creates the table, and each
 * method opens SqlConn only if it is closed. deleteKey and upsertKeyValue close and then dispose
 * the connection in finally, while getKeyValue leaves it open. A read followed by a write on one
 * instance therefore works, which is the order RmcClient uses.
 */
using System;
using System.Linq;
using System.Data.SQLite;
using System.Data.Common;
using System.Data;

namespace ZENLANIX.Office.Common
{
    [Serializable()]
    public class KeyValueData : Database
    {
        public KeyValueData()
        {
            makeTables();
        }

        /// <summary>
        /// Deleting a key that does not exist is not an error; the statement affects no rows.
        /// </summary>
        public void deleteKey(string key)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                {
                    SqlConn.Open();

                }
                using (SQLiteCommand fmd = new SQLiteCommand("delete from keystore where key=@key", SqlConn))
                {
                    fmd.Parameters.Add(new SQLiteParameter("@key", key ?? ""));
                    fmd.ExecuteNonQuery();
                }
                
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                if (SqlConn != null) SqlConn.Dispose();
            }
        }
        /// <summary>
        /// insert or replace on the primary key overwrites any earlier value stored for the same
        /// key.
        /// </summary>
        public void upsertKeyValue(string key, string value)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                {
                    SqlConn.Open();

                }
                using (SQLiteCommand fmd = new SQLiteCommand(String.Format("insert or replace into keystore(key, value) values(@key,@value)"), SqlConn))
                {
                    fmd.Parameters.Add(new SQLiteParameter("@key", key));
                    fmd.Parameters.Add(new SQLiteParameter("@value", value));
                    fmd.ExecuteNonQuery();
                }

                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                if (SqlConn != null) SqlConn.Dispose();
            }
        }

        /// <summary>
        /// Returns the stored string, or null in three cases: the key is absent, an error occurs,
        /// or the stored value is NULL (ExecuteScalar gives DBNull, the cast throws, and the catch
        /// returns null).
        /// </summary>
        public string getKeyValue(string key)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                {
                    SqlConn.Open();

                }
                using (SQLiteCommand fmd = SqlConn.CreateCommand())
                {
                    fmd.CommandText = "select value from keystore where key = @key";
                    fmd.Parameters.Add(new SQLiteParameter("@key", key ?? ""));
                    fmd.CommandType = System.Data.CommandType.Text;
                    var scalarResult = fmd.ExecuteScalar();
                    if (scalarResult != null)
                    {
                        return (string)scalarResult;
                    }

                }

                return null;
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                return null;
            }
        }

        private void makeTables()
        {
            try
            {
                SqlConn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE IF NOT EXISTS keystore(key text primary key, value text)", SqlConn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                if (SqlConn != null) SqlConn.Close();
            }
            return;
        }

    }
}
