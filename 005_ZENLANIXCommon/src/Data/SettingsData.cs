/*
 * Provides one shared SQLite key-value store for settings, reached through Instance. Instance
 * builds the object lazily with double-checked locking; the volatile field makes a finished
 * instance visible to the unlocked first check. Each public method is marked Synchronized, which
 * locks on the instance for the call, so these methods use the inherited connection one at a time.
 * Values are written with UpsertKeyValue, read with GetValue and removed with DeleteKey or
 * DeleteAll, and failures are logged, not thrown.
 */
using System;
using System.Data.SQLite;
using System.Data;
using System.Runtime.CompilerServices;

using ZENLANIX.Common.Business;
namespace ZENLANIX.Common.Data
{
    [Serializable]
    public class SettingsData : Database
    {
         private static volatile SettingsData instance;
         private static object syncRoot = new Object();

         public static SettingsData Instance
         {

             get
             {
                 if (instance == null)
                 {
                     // Only threads that saw null reach the lock, and the second check below stops
                     // a thread that waited here from building another instance.
                     lock (syncRoot)
                     {
                         if (instance == null)
                         {
                             instance = new SettingsData();
                         }
                     }
                 }

                 return instance;
             }
         }
        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private SettingsData() 
        {
            makeTables();
        }

        /// <summary>
        /// Public and callable again; CREATE TABLE IF NOT EXISTS makes a repeat call leave the
        /// existing table and its rows in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void makeTables()
        {
            try 
            {
                SqlConn.Open();
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS settingstore(key text primary key, value text)", SqlConn).ExecuteNonQuery();
                SqlConn.Close();
            }
            catch (Exception e) 
            {
                // This method logs both the stack trace and the message, while the methods below
                // log only the stack trace.
                Logger.LogError(e.StackTrace.ToString());
                Logger.LogError(e.Message);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void DeleteAll()
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                // Deletes every row but keeps the table.
                using (SQLiteCommand cmd = new SQLiteCommand(String.Format("delete from settingstore"), SqlConn))
                {
                    cmd.ExecuteNonQuery();
                }
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.StackTrace.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void DeleteKey(string key)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                // Deleting a key that is absent affects no rows and raises no error.
                using (SQLiteCommand cmd = new SQLiteCommand("delete from settingstore where key=@key", SqlConn))
                {
                    cmd.Parameters.Add(new SQLiteParameter("@key", key));
                    cmd.ExecuteNonQuery();
                }
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.StackTrace.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void UpsertKeyValue(string key, string value)
        {
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                // settingstore.key is the primary key, so this replaces any existing value for the
                // key.
                using (SQLiteCommand cmd = new SQLiteCommand(String.Format("insert or replace into settingstore(key, value) values(@key,@value)"), SqlConn))
                {
                    cmd.Parameters.Add(new SQLiteParameter("@key", key));
                    cmd.Parameters.Add(new SQLiteParameter("@value", value));
                    cmd.ExecuteNonQuery();
                }
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.StackTrace.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public String GetValue(string key)
        {
            // Unlike the other methods, GetValue has no Close, so the connection stays open after
            // a read; the next call's State check then skips Open.
            try
            {
                if (SqlConn.State == ConnectionState.Closed)
                    SqlConn.Open();
                using (SQLiteCommand cmd = SqlConn.CreateCommand())
                {
                    cmd.CommandText = "select value from settingstore where key = @key";
                    cmd.Parameters.Add(new SQLiteParameter("@key", key));
                    cmd.CommandType = CommandType.Text;
                    Object val = cmd.ExecuteScalar();
                    // Both a missing row (null) and a stored SQL NULL (DBNull) yield null, so the
                    // cast sees only real values.
                    if (val != null && val != DBNull.Value)
                    {
                        return (String)val;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Logger.LogError(e.StackTrace.ToString());
                return null;
            }
        }
    }
}
