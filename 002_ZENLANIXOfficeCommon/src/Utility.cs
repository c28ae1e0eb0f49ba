using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace ZENLANIX.Office.Common
{
    /// <summary>
    /// Settings store, data and download folders, and the reply parsing shared by the add-in.
    /// Settings live in settings.xml in the data folder, the download folders under the temp
    /// folder, both named after APPFOLDERNAME.
    /// </summary>
    public static class Utility
    {
        public static string APPFOLDERNAME { get; set; }

        public static string UserAgent
        {
            get { return "MS-Office"; }
        }

        /// <summary>
        /// %APPDATA%\APPFOLDERNAME\data, created when missing.
        /// </summary>
        public static string GetDataFolder()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APPFOLDERNAME, "data");
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string SettingsFile
        {
            get { return Path.Combine(GetDataFolder(), "settings.xml"); }
        }

        /// <summary>
        /// Never returns null: with nothing stored, or a store that can't be read, the defaults
        /// come back.
        /// </summary>
        public static Settings ReadSettings()
        {
            try
            {
                if (File.Exists(SettingsFile))
                {
                    using (StreamReader reader = new StreamReader(SettingsFile))
                    {
                        return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError("ReadSettings Error " + e.Message);
            }
            return new Settings();
        }

        public static void SaveSettings(Settings settings)
        {
            File.WriteAllText(SettingsFile, settings.toXML());
        }

        public static void DeleteSettings()
        {
            try
            {
                File.Delete(SettingsFile);
            }
            catch (Exception e)
            {
                Logger.LogError("DeleteSettings Error " + e.Message);
            }
        }

        /// <summary>
        /// Returns false, without throwing, when the text is empty or not XML.
        /// </summary>
        public static bool XMLtoDataSet(string xml, ref DataSet ds)
        {
            try
            {
                ds.ReadXml(new StringReader(xml));
                return true;
            }
            catch (Exception e)
            {
                Logger.LogError("XMLtoDataSet Error " + e.Message);
                return false;
            }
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
            DataRow row = ds.Tables["command"].Rows[0];
            if (row.Table.Columns.Contains("message"))
                message = row["message"].ToString();
            if (row.Table.Columns.Contains("result"))
                int.TryParse(row["result"].ToString(), out status);
            return status == 1;
        }

        public static string Normalize(string fileName)
        {
            return fileName.Normalize(NormalizationForm.FormC);
        }

        public static string Encode(string value)
        {
            return HttpUtility.UrlEncode(value);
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

        private static string TempFolder
        {
            get { return Path.Combine(Path.GetTempPath(), APPFOLDERNAME); }
        }

        /// <summary>
        /// A new folder for one download, named by the guid, without a trailing separator.
        /// </summary>
        public static string GetDownloadPath(string guid)
        {
            string folder = Path.Combine(TempFolder, guid);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Deletes the download folders; a folder whose file is still open stays. done is set once
        /// the pass has run over all of them.
        /// </summary>
        public static void DeleteTempFolder(ref bool done)
        {
            foreach (string folder in GetDirectoriesInTempFolder())
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (Exception e)
                {
                    Logger.LogDebug("Download folder kept " + folder + " " + e.Message);
                }
            }
            done = true;
        }

        public static List<string> GetDirectoriesInTempFolder()
        {
            if (!Directory.Exists(TempFolder))
                return new List<string>();
            return new List<string>(Directory.GetDirectories(TempFolder));
        }

        /// <summary>
        /// Name of the file-type icon: folder, audio, video, pic, doc, xls, ppt, pdf, zip, csv or
        /// file, by the extension.
        /// </summary>
        public static string iconName(string fileName, string type)
        {
            if (type == "dir")
                return "folder";
            string ext = fileName.Substring(fileName.LastIndexOf(".") + 1).ToLower();
            if (new List<string>() { "mp3", "flac", "ogg", "wav", "wma" }.Contains(ext))
                return "audio";
            if (new List<string>() { "mp4", "mov" }.Contains(ext))
                return "video";
            if (new List<string>() { "jpg", "jpeg", "gif", "png", "bmp" }.Contains(ext))
                return "pic";
            foreach (string prefix in new string[] { "doc", "xls", "ppt", "pdf", "zip", "csv" })
            {
                if (ext.StartsWith(prefix))
                    return prefix;
            }
            return "file";
        }

        public static bool IsDateTime(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, out date);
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
    }
}
