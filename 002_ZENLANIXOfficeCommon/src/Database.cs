/*
 * Points one SQLite connection at storagedb.sqlite in the folder from Utility.GetDataFolder, and
 * creates the file first if it is missing. Subclasses add tables and open and close SqlConn around
 * each query. If setup fails, the error is logged and SqlConn stays null.
 */
using System;
using System.IO;
using System.Data.SQLite;

namespace ZENLANIX.Office.Common
{
    public class Database
    {

        protected SQLiteConnection SqlConn;
        public Database()
        {
            makeConnection();
        }

        private void makeConnection()
        {
            try
            {
                string basePath = Utility.GetDataFolder();
                string dbfullpath = $"{basePath}\\storagedb.sqlite";
                if (!File.Exists(dbfullpath))
                {
                    SQLiteConnection.CreateFile(dbfullpath);
                }

                SqlConn = new SQLiteConnection($"Data Source={dbfullpath};Version=3;");
            }
            catch (Exception e)
            {
                Logger.LogError("Database Error " + e.Message);
            }
        }
    }
}
