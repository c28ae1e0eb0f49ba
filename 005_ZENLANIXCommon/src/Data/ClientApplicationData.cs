/*
 * Reads string settings from a client application's SQLite database, looking up the value column
 * of a config table by name. The database path is either passed in or, when empty, derived from
 * the application type under the user's roaming application data folder; for the drive client the
 * folder name comes from the registry through ClientRegistryData. ReadData opens a fresh
 * connection for each call and returns null for a missing file, a missing or NULL value, or any
 * exception, which it logs.
 */
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Schema;
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace ZENLANIX.Common.Data
{
    public class ClientApplicationData
    {
        private ClientApplicationType m_ClientAppType;
        private SQLiteConnection SqlConn;
        private String m_DatabasePath;

        public ClientApplicationData(ClientApplicationType clientapptype)
        {
            m_ClientAppType = clientapptype;
            m_DatabasePath = string.Empty;
        }

        public ClientApplicationData(ClientApplicationType clientapptype, String dbPath)
        {
            m_ClientAppType = clientapptype;
            m_DatabasePath = dbPath;
        }

        public String ReadData(String key)
        {
            try
            {
                // getClientDBFilePath is evaluated here and again for the connection string; for
                // the drive client, each evaluation reads the registry.
                if (File.Exists(getClientDBFilePath()))
                {
                    // A new connection is created on every call, and disposed when it returns.
                    SqlConn = new SQLiteConnection(string.Format("Data Source={0};Version=3;", getClientDBFilePath()), true);

                    if (SqlConn.State == System.Data.ConnectionState.Closed)
                    {
                        SqlConn.Open();
                    }

                    using (SQLiteCommand command = SqlConn.CreateCommand())
                    {
                        command.CommandText = "select value from config where name = @name";
                        command.Parameters.AddWithValue("@name", key ?? String.Empty);
                        command.CommandType = System.Data.CommandType.Text;
                        object value = command.ExecuteScalar();
                        // ExecuteScalar gives null when no row matches and DBNull when the stored
                        // value is NULL; both fall through to the null return.
                        if ((value != null) && (value != DBNull.Value))
                        {
                            return (String)value;
                        }
                    }
                }
                else
                {
                    Logger.LogError(string.Format("DB file not found!"));
                }

                return null;
            }
            catch (Exception e)
            {
                Logger.LogError(e.ToString());
                return null;
            }
            finally
            {
                // Runs on every exit, including the early return of a found value; the null check
                // covers the case where no connection was ever created.
                SqlConn?.Dispose();
            }
        }

        private String getClientDBFilePath()
        {
            // An application type other than the two handled below yields an empty path, which
            // File.Exists reports as missing, so ReadData logs that the file was not found.
            if (m_DatabasePath == string.Empty)
            {
                String appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                String dbFilePath = "";
                if (m_ClientAppType == ClientApplicationType.SyncClient)
                {
                    //Sync client db
                    dbFilePath =  Path.Combine(appDataFolder, @"TalteRexSyncData\client") + "\\syncclient.db";
                }
                else if (m_ClientAppType == ClientApplicationType.DriveClient)
                {
                    // If the registry value is absent, GetValue returns an empty string, and
                    // Path.Combine then places the data folder directly under the application data
                    // folder.
                    string productName = new ClientRegistryData(ClientApplicationType.DriveClient).GetValue("productname");
                    //Drive client db
                    dbFilePath = Path.Combine(appDataFolder, productName, "data")+ "\\fcd.sq";
                }

                return dbFilePath;
            }
            return m_DatabasePath;
        }
    }
}
