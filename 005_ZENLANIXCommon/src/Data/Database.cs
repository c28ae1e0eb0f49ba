/*
 * Makes sure a SQLite file named storagedb.sqlite exists in the application data folder and
 * prepares a connection to it in the protected SqlConn field for derived classes. The constructor
 * creates the file when needed but does not open the connection; any failure is logged and leaves
 * SqlConn null.
 */
using System;
using System.IO;
using System.Data.SQLite;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Schema;
    
namespace ZENLANIX.Common.Data
{
    public class Database
    {
        protected SQLiteConnection SqlConn;

        public Database()
        {
            makeConnection();
        }

        //private methods
        private void makeConnection()
        {
            try
            {
                string appDataFolder = Utility.GetAppDataFolder();
                string sDbFile = string.Format("{0}\\storagedb.sqlite", appDataFolder);

                if (!File.Exists(sDbFile))
                {
                    Logger.LogDebug("Creating new Sqlite DB File " + sDbFile);
                    // CreateFile writes an empty database with no tables.
                    SQLiteConnection.CreateFile(sDbFile);
                }

                SqlConn = new SQLiteConnection(String.Format("Data Source={0};Version=3;", sDbFile), true);

            }
            catch (Exception e)
            {
                Logger.LogError("Database Error " + e.Message);
            }
        }

        private String getDbFile()
        {
            string appDataFolder = Utility.GetAppDataFolder();
            // A configured SqliteDbPath replaces the folder; a trailing comma is removed before
            // the file name is appended.
            if (AppConfig.getValue(Key.SqliteDbPath).Equals(""))
            {
                return string.Format("{0}\\storagedb.sqlite", appDataFolder);
            }
            else
            {
                appDataFolder = AppConfig.getValue(Key.SqliteDbPath);
                // Example: a setting ending in "data," becomes "data", giving
                // "data\\storagedb.sqlite".
                appDataFolder = appDataFolder.EndsWith(",") ? appDataFolder.Substring(0, (appDataFolder.Length - 1)) : appDataFolder;
                return string.Format("{0}\\storagedb.sqlite", appDataFolder);
            }
        }
    }
}
