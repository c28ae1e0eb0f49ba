using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;

namespace ZENLANIX.Common.Business
{
    /// <summary>
    /// Reply parsing, text helpers and the local folders shared by the proxies and add-ins.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// An empty DataSet, not an exception, when the reply is empty or not XML.
        /// </summary>
        public static DataSet XmlToDataSet(string xml)
        {
            DataSet ds = new DataSet();
            try
            {
                ds.ReadXml(new StringReader(xml));
            }
            catch (Exception e)
            {
                Logger.LogError(LogCode.XmlResponse, "XmlToDataSet Error " + e.Message);
                ds = new DataSet();
            }
            return ds;
        }

        public static bool parseCommand(DataSet ds, out string message)
        {
            int status;
            return parseCommand(ds, out message, out status);
        }

        /// <summary>
        /// Reads the first row of a command reply: status is its result, message its message.
        /// True when the result is 1.
        /// </summary>
        public static bool parseCommand(DataSet ds, out string message, out int status)
        {
            message = "";
            status = 0;
            if (ds == null || !ds.Tables.Contains("command") || ds.Tables["command"].Rows.Count == 0)
                return false;
            DataRecord record = new DataRecord(ds.Tables["command"].Rows[0]);
            message = record.getAsString("message");
            int.TryParse(record.getAsString("result"), out status);
            return status == 1;
        }

        public static bool IsEmpty(string value)
        {
            return String.IsNullOrEmpty(value);
        }

        public static bool IsDateTime(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, out date);
        }

        /// <summary>
        /// "" or text that is no number gives 0.
        /// </summary>
        public static long ParseInt64(string value)
        {
            long result;
            return Int64.TryParse(value, out result) ? result : 0;
        }

        /// <summary>
        /// A random key of letters and digits, used as a share password.
        /// </summary>
        public static string GetRandomKey(int length)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            byte[] bytes = new byte[length];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
                sb.Append(chars[b % chars.Length]);
            return sb.ToString();
        }

        public static string Normalize(string fileName)
        {
            return fileName.Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// The client's settings reply as it may be logged: the session cookies in "extra" are
        /// masked.
        /// </summary>
        public static string CleanExConResponse(string response)
        {
            return Regex.Replace(response ?? "", "<extra>.*?</extra>", "<extra>********</extra>", RegexOptions.Singleline);
        }

        /// <summary>
        /// The id this client is known by to the server, kept in the keystore under key; a new
        /// one is made and kept on first use.
        /// </summary>
        public static string GetRemoteClientID(string key)
        {
            KeyValueData keyValueData = new KeyValueData();
            string clientId = keyValueData.getKeyValue(key);
            if (IsEmpty(clientId))
            {
                clientId = Guid.NewGuid().ToString();
                keyValueData.upsertKeyValue(key, clientId);
            }
            return clientId;
        }

        /// <summary>
        /// %APPDATA%\&lt;add-in folder&gt;\data, created when missing; the folder is named after the
        /// add-in type.
        /// </summary>
        public static string GetAppDataFolder()
        {
            string addinFolder = AppConfig.AddinType == AddinType.Office ? "talterexofficehelperaddin" : "talterexoutlookaddin";
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), addinFolder, "data");
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// "?name=value&amp;name2=value2" from values that are already encoded.
        /// </summary>
        public static string ToQueryString(NameValueCollection parameters)
        {
            List<string> items = new List<string>();
            foreach (string name in parameters)
                items.Add(name + "=" + parameters[name]);
            return "?" + String.Join("&", items.ToArray());
        }

        /// <summary>
        /// Full path of a theme package beside the add-in, or "" when there is none.
        /// </summary>
        public static string GetThemeFilePath(string themeFileName)
        {
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), themeFileName);
            return File.Exists(path) ? path : "";
        }

        /// <summary>
        /// "Folder" for a folder, else the file type by its extension, e.g. "PDF File".
        /// </summary>
        public static string getFileFolderType(string type, string ext)
        {
            if (type == "dir")
                return "Folder";
            return IsEmpty(ext) ? "File" : ext.ToUpper() + " File";
        }
    }
}
