// Stand-in for the desktop Drive client: the registry values and the config database it keeps for the programs that read them.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace DriveClient
{
    class ClientSettings
    {
        public readonly string ServerUrl, User, Mount, Port, Language, Product, DefaultLock, DefaultReadLock, TeamFolderUser, DbPath, ClientId, ClientDisplayName;

        public ClientSettings(string serverUrl, string user, string mount, Dictionary<string, string> options)
        {
            ServerUrl = serverUrl;
            User = user;
            Mount = mount;
            Port = options["--port"];
            Language = options["--language"];
            Product = options["--product"];
            DefaultLock = options["--lock"];
            DefaultReadLock = options["--readlock"];
            TeamFolderUser = options["--teamfolderuser"];
            DbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Product, "data", "fcd.sq");
            Directory.CreateDirectory(Path.GetDirectoryName(DbPath));
            Execute("create table if not exists config (name text primary key, value text)");
            Execute("create table if not exists syncstate (remotepath text primary key, hash text)");
            ClientId = Query("select value from config where name = @p0", "RMC_CLIENT_ID") ?? Guid.NewGuid().ToString();
            ClientDisplayName = Product + " on " + Environment.MachineName;
        }

        /// <summary>
        /// The config table the add-ins read, and both registry keys: the one of the add-ins'
        /// library and the one of the shell extension.
        /// </summary>
        public void Write()
        {
            string[] config =
            {
                "url", ServerUrl, "RMC_CLIENT_ID", ClientId, "RMC_CLIENT_DISP_NAME", ClientDisplayName, "mutemessages", "0",
                "httpproxyhost", "", "httpproxyport", "", "httpproxyuser", "", "httpproxypassword", "",
            };
            for (int i = 0; i < config.Length; i += 2)
            {
                Execute("insert or replace into config (name, value) values (@p0, @p1)", config[i], config[i + 1]);
            }
            SetValues(@"Software\LordaNix\TalteRexDrive", "ipcport", Port, "uimode", "", "dbpath", @"\\?\" + DbPath, "location", Mount,
                "installfolder", AppDomain.CurrentDomain.BaseDirectory, "productname", Product);
            SetValues(ShellExtensionKey(), "location", Mount, "language", Language, "productname", Product, "uimode", "", "ipcport", Port, "uiipcport", Port);
        }

        /// <summary>
        /// What the client last synced of a remote file (a content hash), or null.
        /// </summary>
        public string Synced(string remotePath)
        {
            return Query("select hash from syncstate where remotepath = @p0", remotePath);
        }

        public void RecordSynced(string remotePath, string hash)
        {
            Execute("insert or replace into syncstate (remotepath, hash) values (@p0, @p1)", remotePath, hash);
        }

        private static void SetValues(string keyName, params string[] namesAndValues)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    key.SetValue(namesAndValues[i], namesAndValues[i + 1]);
                }
                // Written out now: Mono saves registry changes only a few seconds later, and a reader
                // that looks before then keeps the old values.
                key.Flush();
            }
        }

        // The shell extension's key name is the first string 006's Utility.getMountPoint loads (taken from its IL, not typed here).
        private static string ShellExtensionKey()
        {
            MethodInfo method = typeof(CloudDriveShellExt.ComReg).Assembly.GetType("CloudDriveShellExt.Utility").GetMethod("getMountPoint");
            byte[] il = method.GetMethodBody().GetILAsByteArray();
            int at = Enumerable.Range(0, il.Length - 4).First(i => il[i] == 0x72 && il[i + 4] == 0x70);
            return method.Module.ResolveString(BitConverter.ToInt32(il, at + 1));
        }

        private string Query(string sql, params string[] values)
        {
            object value = Run(sql, values, command => command.ExecuteScalar());
            return value == null || value == DBNull.Value ? null : (string)value;
        }

        private void Execute(string sql, params string[] values)
        {
            Run(sql, values, command => command.ExecuteNonQuery());
        }

        private object Run(string sql, string[] values, Func<SQLiteCommand, object> run)
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + DbPath + ";Version=3;"))
            {
                connection.Open();
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        command.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    return run(command);
                }
            }
        }
    }
}
