/*
 * Wraps the server's /core file operations: listing folders, reading file, lock and version
 * details, creating, deleting, renaming, locking and unlocking, marking favorites, and
 * downloading. Most calls go to HttpProxy.StaticUrl through HttpProxy methods that take no cookie
 * argument. The overloads taking serverUrl and cookie pass both explicitly instead. List-style
 * calls map every record of the XML reply to a typed record and complete a
 * CallbackWithMetaAndRecords. Action calls read only the first record's "result" and "message"
 * into a CallbackWithMessage. getFileListAsync(path) reloads the static
 * HttpProxy.TonidoCookieCollection, which DownloadFile later reads for its Cookie header.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Threading.Tasks;
using System.Web;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;
using System.Net;

namespace ZENLANIX.Common.Proxy
{
    public class FileOpnProxy
    {

        /// <summary>
        /// Before posting, this overwrites the static HttpProxy.TonidoCookieCollection with cookies
        /// parsed from the saved settings' CookieString. The other listing methods leave that
        /// collection unchanged.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<FileRecord>> getFileListAsync(string path)
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            HttpProxy.TonidoCookieCollection = HttpProxy.parseHeader(new SettingsManager().GetSettings().CookieString);
            
            var httpParams = new NameValueCollection();
            httpParams.Add("path", path);
            // All three listing methods send this same start/limit pair, so a change here should
            // be mirrored in the overloads below.
            httpParams.Add("start", "0");
            httpParams.Add("limit", "-1");
            
            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/getfilelist", httpParams);
            
             var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            // Each data record becomes one FileRecord. An empty reply gives an empty list, while
            // totalCount still comes from the DataStore.
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);

            return cb;
        }
        
        /// <summary>
        /// Same listing request, but without reloading cookies. The "sendlockinfo" field is added
        /// as "1" only when the flag is true; when it is false the field is left out entirely
        /// rather than sent as "0".
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<FileRecord>> getFileListAsync(string path, bool sendlockinfo)
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", path);
            httpParams.Add("start", "0");
            httpParams.Add("limit", "-1");

            if (sendlockinfo) {
                httpParams.Add("sendlockinfo", "1");
            }
            
            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/getfilelist", httpParams);

            var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }
            
            cb.onComplete(totalCount, metaRecord, storeList, true);
            return cb;
        }
        
        /// <summary>
        /// Blocking listing: xml starts as an empty string and is then filled by HttpProxy.HttpPost
        /// through its out parameter before parsing.
        /// </summary>
        public static CallbackWithMetaAndRecords<FileRecord> GetFileList(string path)
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", path);
            httpParams.Add("start", "0");
            httpParams.Add("limit", "-1");

            string url = HttpProxy.StaticUrl + "/core/getfilelist";
            string xml = "";
            HttpProxy.HttpPost(url, httpParams, out xml);
            
            var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }
            
            cb.onComplete(totalCount, metaRecord, storeList, true);
            return cb;
        }

        /// <summary>
        /// Creates folderName inside path. Unlike the other action calls, this one reads "result"
        /// with getAsBoolean, so onComplete receives a bool here and an int elsewhere.
        /// </summary>
        public static async Task<CallbackWithMessage> CreateFolder(string folderName, string path)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            // Only the folder name is HTML-encoded, so a name such as "a&b" is sent as "a&amp;b";
            // the path is sent unencoded.
            httpParams.Add("name", HttpUtility.HtmlEncode(folderName));
            httpParams.Add("path", path);

            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/createfolder", httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            // Only the first record of the reply is read, and its "result" and "message" fields
            // carry the outcome.
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsBoolean("result"), record.getAsString("message"));
            return cb;
        }
        
        /// <summary>
        /// Deletes the entry called name inside path. Both values are sent unencoded, unlike the
        /// folder name in CreateFolder.
        /// </summary>
        public static async Task<CallbackWithMessage> DeleteFile(string name, string path)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("name", name);
            httpParams.Add("path", path);
            
             var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/deletefile", httpParams);

             var ds = Utility.XmlToDataSet(xml);
             DataStore datastore = new DataStore(ds);
             var record = datastore.getRecordAt(0);

             cb.onComplete(record.getAsInteger("result"), record.getAsString("message") );
             return cb;
        }

        /// <summary>
        /// Locks fullpath on the StaticUrl server without the readlock or expiration fields that
        /// LockFileAsync sends.
        /// </summary>
        public static async Task<CallbackWithMessage> Lock(string fullpath)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", fullpath);

            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/lock", httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsInteger("result"), record.getAsString("message"));
            return cb;
        }

        /// <summary>
        /// Posts the same full path to /core/unlock on the StaticUrl server.
        /// </summary>
        public static async Task<CallbackWithMessage> UnLock(string fullpath)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", fullpath);

            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/unlock", httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsInteger("result"), record.getAsString("message"));
            return cb;
        }
        
        /// <summary>
        /// Renames the entry name inside path to newName. The three values go in separate fields,
        /// so path is never joined with either name here.
        /// </summary>
        public static async Task<CallbackWithMessage> Rename(string path, string name, string newName)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", path);
            httpParams.Add("name", name);
            httpParams.Add("newname", newName);

            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/renamefile", httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsInteger("result"), record.getAsString("message") );
            return cb;
        }
        
        public static CallbackWithMessage DownloadFile(string filePath, string fileName, string localPath, bool async = true)
        {
            // Filled once the download ends; with async true the caller watches IsComplete.
            var cb = new CallbackWithMessage();

            // filepath and filename are URL-encoded before Utility.ToQueryString builds the query,
            // and that query is appended directly after the endpoint path.
            string querystring = Utility.ToQueryString(
                    new NameValueCollection()
                    {
                        {"filepath", HttpUtility.UrlEncode(filePath)},
                        {"filename", HttpUtility.UrlEncode(fileName)},
                        {"disposition", "attachment"}
                    });

            string url = HttpProxy.StaticUrl + "/core/downloadfile" + querystring;
            
            var wc = new WebClient();
            Uri uri = new Uri(url);
            // The Cookie header is built from the static HttpProxy.TonidoCookieCollection, so it
            // reflects whatever was last stored there, for example by getFileListAsync(path). The
            // user agent comes from a fresh read of the saved settings.
            wc.Headers.Add(HttpRequestHeader.Cookie, HttpProxy.cookieString(HttpProxy.TonidoCookieCollection));
            Settings settings = new SettingsManager().GetSettings();
            wc.Headers.Add(HttpRequestHeader.UserAgent, settings.UserAgent);

			// With async true the method returns as soon as the download starts, and the
			// WebClient's completion fills the callback.
			if (async) {
				// Success means e.Error is null, which gives an empty message; otherwise the
				// exception's message is passed on. The handler is attached before
				// DownloadFileAsync starts, so the completion cannot be missed.
				wc.DownloadFileCompleted += (sender, e) => cb.onComplete(e.Error == null, e.Error == null ? "" : e.Error.Message);
		    	wc.DownloadFileAsync(uri, localPath);
			} else {
				// WebClient.DownloadFile blocks and throws on failure. onComplete(true, "") is
				// therefore reached only after the file is written to localPath, and any exception
				// goes to the caller instead of into the callback.
				wc.DownloadFile(uri, localPath);
				cb.onComplete(true, "");
			}
			return cb;
        }

        /// <summary>
        /// Sends only the name field to /core/setfavorite and reports the result and message from
        /// the first reply record.
        /// </summary>
        public static async Task<CallbackWithMessage> SetFavorite(string name)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("name", name);

            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/setfavorite", httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsInteger("result"), record.getAsString("message") );
            return cb;
        }
        
        /// <summary>
        /// Reads lock details for path from the given serverUrl with the given cookie string, not
        /// from StaticUrl, and maps each reply record to a FileLockInfoRecord. HttpPostAsync takes
        /// the cookie before the parameters here.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<FileLockInfoRecord>> GetFileLockInfoAsync(string serverUrl, string cookie, string path)
        {
            var cb = new CallbackWithMetaAndRecords<FileLockInfoRecord>();
            
            var httpParams = new NameValueCollection();
            httpParams.Add("path", path);
            
            var xml = await HttpProxy.HttpPostAsync(serverUrl + "/core/getfilelockinfo", cookie, httpParams);
            
             var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileLockInfoRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileLockInfoRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);

            return cb;
        }
        
        /// <summary>
        /// Fetches details for one path, which is sent in the "file" field rather than "path", and
        /// maps every reply record to a FileRecord.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<FileRecord>> GetFileInfoAsync(string serverUrl, string cookie, string path)
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            
            var httpParams = new NameValueCollection();
            httpParams.Add("file", path);
            
            var xml = await HttpProxy.HttpPostAsync(serverUrl + "/core/fileinfo", cookie, httpParams);
            
             var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);

            return cb;
        }
        
        /// <summary>
        /// Same fileinfo request, but against HttpProxy.StaticUrl with no explicit cookie.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<FileRecord>> GetFileInfoAsync(string path)
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            
            var httpParams = new NameValueCollection();
            httpParams.Add("file", path);
            
             var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/fileinfo", httpParams);
            
             var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);

            return cb;
        }
        
        /// <summary>
        /// Lists the versions of filename in the folder filepath, sent as two separate fields, and
        /// maps each reply record to a VersionRecord.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<VersionRecord>> GetVersions(string serverUrl, string cookie, string filepath, string filename)
        {
            var cb = new CallbackWithMetaAndRecords<VersionRecord>();
            
            var httpParams = new NameValueCollection();
            httpParams.Add("filepath", filepath);
            httpParams.Add("filename", filename);
            
            var xml = await HttpProxy.HttpPostAsync(serverUrl + "/core/getversions", cookie, httpParams);
            
             var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<VersionRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new VersionRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);

            return cb;
        }

        public static async Task<CallbackWithMessage> LockFileAsync(string serverUrl, string cookie, string remotepath, bool readlock, string expiration)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", remotepath);
            // readlock is sent as "1" or "0", and expiration is passed through as given.
            httpParams.Add("readlock", readlock ? "1" : "0");
            httpParams.Add("expiration", expiration);

            var xml = await HttpProxy.HttpPostAsync(serverUrl + "/core/lock", cookie ,httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsInteger("result"), record.getAsString("message"));
            return cb;
        }
        
        /// <summary>
        /// Same lock request with the expiration field left out rather than sent empty.
        /// </summary>
        public static async Task<CallbackWithMessage> LockFileAsync(string serverUrl, string cookie, string remotepath, bool readlock)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", remotepath);
            httpParams.Add("readlock", readlock ? "1" : "0");

            var xml = await HttpProxy.HttpPostAsync(serverUrl + "/core/lock", cookie ,httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);
          
            cb.onComplete(record.getAsInteger("result"), record.getAsString("message"));
            return cb;
        }
        
         /// <summary>
         /// Releases the lock on remotepath at serverUrl with the given cookie, awaiting the reply
         /// before parsing it.
         /// </summary>
         public static async Task<CallbackWithMessage> UnLockFileAsync(string serverUrl, string cookie, string remotepath)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", remotepath);

            var xml = await HttpProxy.HttpPostAsync(serverUrl + "/core/unlock", cookie ,httpParams);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsInteger("result"), record.getAsString("message"));
            return cb;
        }
        
        /// <summary>
        /// Blocking unlock. The synchronous HttpPost takes the cookie after the parameters, the
        /// reverse of HttpPostAsync's order, and fills xml through its out parameter. Its boolean
        /// return is not used, so the outcome comes only from the parsed reply.
        /// </summary>
        public static  CallbackWithMessage UnLockFile(string serverUrl, string cookie, string remotepath)
        {
            var cb = new CallbackWithMessage();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("path", remotepath);

            string xml = string.Empty;
           HttpProxy.HttpPost(serverUrl + "/core/unlock", httpParams, cookie, out xml);

            var ds = Utility.XmlToDataSet(xml);
            DataStore datastore = new DataStore(ds);
            var record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsInteger("result"), record.getAsString("message"));
            return cb;
        }
    
    }
}
