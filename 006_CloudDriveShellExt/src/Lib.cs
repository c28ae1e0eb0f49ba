/*
 * Connects the Explorer-side code to the desktop client. Utility reads the client's settings from
 * a per-user registry key. WebServer sends each command as an HTTP GET to a service on the local
 * machine. SimpleLogger appends lines to a log file in the temp folder. Utility.language is shared
 * state that getMountPoint sets as a side effect, so getLanguage reflects the registry only after
 * getMountPoint has run. Each WebServer request escapes the path into the query string, waits up
 * to 20 seconds, and turns a web failure into a log line plus false, "none" or an empty string.
 */
using System;
using Microsoft.Win32;
using System.Data;
using System.Net;
using System.Reflection;
using System.Text;
using System.IO;
using CloudDriveShellExt.Translations;

namespace CloudDriveShellExt
{
    class Utility{
         /// <summary>
         /// Language name loaded by getMountPoint. It stays "english" until both a location value
         /// and a language value have been found.
         /// </summary>
         public static string language = "english";

        /// <summary>
        /// Returns the folder that holds this assembly; the overlay classes load their .ico files
        /// from it. CodeBase is a file URI, so the path is unescaped, which turns %20 back into
        /// spaces.
        /// </summary>
        public static string getCurrentBasePath(){
           UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }

        /// <summary>
        /// Returns the "location" value. When the key or the value is missing, or the read throws,
        /// it returns "", which callers treat as not configured. It also refreshes the shared
        /// language, but only when a location exists.
        /// </summary>
        public static string getMountPoint()
        {
            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\LordaNix\\FileCloudDrive"))
                if (regKey != null)
                {
                    Object locationObject = regKey.GetValue("location");
                    if (locationObject != null)
                    {
                        string userLoc = locationObject as string;

                        Object languageObject = regKey.GetValue("language");
                        if (languageObject != null)
                        {
                            language = languageObject as string;

                        }
                        return userLoc;
                    }
                }                
            }
            catch (Exception)
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Returns the caption of the My Files folder in the registry language, read fresh here
        /// instead of from the shared field. "english" gives the resource key "myfiles". Any other
        /// value keeps its first two letters, so "french" gives "myfilesfr". Any exception, such as
        /// a language shorter than two letters, yields "My Files".
        /// </summary>
        public static string GetMyFilesFolderName()
        {
            string registryLanguage = "english";
            try
            {

                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\LordaNix\\FileCloudDrive"))
                if (regKey != null)
                {

                    Object languageObject = regKey.GetValue("language");
                    if (languageObject != null)
                    {
                        registryLanguage = languageObject as string;

                    }

                }
                registryLanguage = registryLanguage == "english" ? "" : registryLanguage.Substring(0, 2);
                return Translation.ResourceManager.GetString("myfiles" + registryLanguage, Translation.Culture);
            }
            catch (Exception)
            {
                return "My Files";
            }
        }

        /// <summary>
        /// True when the path lies inside the mount. Both sides are lowercased and the mount gets a
        /// trailing backslash. With mount "D:\Drive", the path "d:\drive\a.txt" matches, while
        /// "d:\drive2\a.txt" and the mount "d:\drive" itself do not. Each call reads the registry
        /// through getMountPoint.
        /// </summary>
        public static bool PathContainsMountPoint(string path)
        {
            bool ret = false;
            string longpath = path.ToLower();
            string mount = (getMountPoint() + "\\").ToLower();
            // Parent folder: for "d:\drive\a.txt" this is "d:\drive", which is not a root. A drive
            // root has none, and stands for itself.
            string folder = Path.GetDirectoryName(longpath) ?? longpath;

            DirectoryInfo shortDir = new DirectoryInfo(folder);
            // The parent is a drive root only for items that sit directly on a drive, e.g.
            // "d:\a.txt" with parent "d:\". Such items are rejected even when the mount is that
            // drive.
            if (shortDir.FullName != shortDir.Root.FullName &&  longpath.StartsWith(mount))
            {
                ret = true;
            }

            return ret;
        }


        public static string getLanguage()
        {
            return language;
        }

        /// <summary>
        /// Returns the local service's port as text. A uimode of "el" selects the "uiipcport"
        /// value; any other or missing uimode selects "ipcport". A missing key or value, or a read
        /// error, is logged and falls back to "34570".
        /// </summary>
        public static string getServicePortNum()
        {
            try
            {
                string portName;
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\LordaNix\\FileCloudDrive"))
                if (regKey != null)
                {
                    Object uimodeObj = regKey.GetValue("uimode");
                    portName = "ipcport";
                    if (uimodeObj != null)
                    {
                        portName = (uimodeObj as string) == "el" ? "uiipcport" : "ipcport";
                    }
                   
                    Object jsportObject = regKey.GetValue(portName);
                    if (jsportObject != null)
                    {
                        return jsportObject as string;
                    }
                }                
            }
            catch (Exception ex)
            {
                SimpleLogger.LogError("Exception reading port number: " + ex + "\n" + ex.Message);
            }
            SimpleLogger.LogError("Retrieving port num failed. Returning default");
            return "34570";
        }


        /// <summary>
        /// Returns the "productname" value, which is used as the menu caption. When it cannot be
        /// read, it returns the literal text "null".
        /// </summary>
        public static string getProductName()
        {
            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\LordaNix\\FileCloudDrive"))
                if (regKey != null)
                {
                    Object productName = regKey.GetValue("productname");
                    if (productName != null)
                    {
                        return productName as string;
                    }
                }
            }
            catch (Exception)
            {
            }
            return "null";
        }
        
    }

    /// <summary>
    /// Client for the local service. Each instance fixes its port when constructed. The handlers
    /// create a new instance per command, so each command picks up the current registry port.
    /// </summary>
    class WebServer
    {
        /// <summary>
        /// Loopback address, so requests stay on this machine.
        /// </summary>
        private string m_host = "127.0.0.1";
        /// <summary>
        /// Replaced in the constructor; getServicePortNum supplies its own fallback.
        /// </summary>
        private string m_port = "34570";

        public WebServer() {
            m_port = Utility.getServicePortNum();
        }

        /// <summary>
        /// Asks the service to create a share link for the path. Uri.EscapeDataString encodes the
        /// separators too, so "d:\drive\a b.txt" is sent as "d%3A%5Cdrive%5Ca%20b.txt". The
        /// response body is read and dropped. True means the request got a success status within
        /// the timeout.
        /// </summary>
        public bool quickShare(string path)
        {
            string url = "http://" + m_host + ":" + m_port + "/share?path=" + Uri.EscapeDataString(path);
            try
            {
                SimpleLogger.LogDebug("Request: "+url+"\n");
                WebRequest request = WebRequest.Create(url);
                // Timeout in milliseconds. The call blocks the calling thread for up to 20
                // seconds.
                request.Timeout = 20000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string strResult = reader.ReadToEnd();
                }
            }
            catch (WebException wex)
            {
                // A non-success HTTP status arrives as a ProtocolError that carries the response,
                // and 404 is logged separately from other statuses. Other WebException kinds, such
                // as a timeout or a refused connection, carry no response. Exceptions other than
                // WebException are not caught here and reach the handler's catch.
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null)
                {
                    if (((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        SimpleLogger.LogError("Request Response: 404 Not Found for " + path + " with Exception " + wex.Message);
                    }
                    else
                    {
                        SimpleLogger.LogError("Request Response: Unexpected HTTP Status Code for " + path + " with Exception " + wex.Message);
                    }
                    // Closing the error response releases its connection.
                    wex.Response.Close();
                }
                else
                {
                    SimpleLogger.LogError("Exception Handling Response for " + path + " with Exception " + wex.Message);
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Same request pattern as quickShare, sent to the props endpoint.
        /// </summary>
        public bool showProps(string path)
        {
            string url = "http://" + m_host + ":" + m_port + "/props?path=" + Uri.EscapeDataString(path);
            try
            {
                SimpleLogger.LogDebug("Request: " + url + "\n");
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 20000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string strResult = reader.ReadToEnd();
                }
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null)
                {
                    if (((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        SimpleLogger.LogError("Request Response: 404 Not Found for " + path + " with Exception " + wex.Message);
                    }
                    else
                    {
                        SimpleLogger.LogError("Request Response: Unexpected HTTP Status Code for " + path + " with Exception " + wex.Message);
                    }
                    wex.Response.Close();
                }
                else
                {
                    SimpleLogger.LogError("Exception Handling Response for " + path + " with Exception " + wex.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same request pattern as quickShare, sent to the getdlink endpoint.
        /// </summary>
        public bool showDlink(string path)
        {
            string url = "http://" + m_host + ":" + m_port + "/getdlink?path=" + Uri.EscapeDataString(path);
            try
            {
                SimpleLogger.LogDebug("Request: " + url + "\n");
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 20000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string strResult = reader.ReadToEnd();
                }
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null)
                {
                    if (((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        SimpleLogger.LogError("Request Response: 404 Not Found for " + path + " with Exception " + wex.Message);
                    }
                    else
                    {
                        SimpleLogger.LogError("Request Response: Unexpected HTTP Status Code for " + path + " with Exception " + wex.Message);
                    }
                    wex.Response.Close();
                }
                else
                {
                    SimpleLogger.LogError("Exception Handling Response for " + path + " with Exception " + wex.Message);
                }
                return false;
            }
            return true;
        }

        
        /// <summary>
        /// Same request pattern as quickShare, sent to the search endpoint.
        /// </summary>
        public bool search(string path)
        {
            string url = "http://" + m_host + ":" + m_port + "/search?path=" + Uri.EscapeDataString(path);
            try
            {

                SimpleLogger.LogDebug("Request: " + url + "\n");
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 20000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string strResult = reader.ReadToEnd();
                }
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null)
                {
                    if (((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        SimpleLogger.LogError("Request Response: 404 Not Found for " + path + " with Exception " + wex.Message);
                    }
                    else
                    {
                        SimpleLogger.LogError("Request Response: Unexpected HTTP Status Code for " + path + " with Exception " + wex.Message);
                    }
                    wex.Response.Close();
                }
                else
                {
                    SimpleLogger.LogError("Exception Handling Response for " + path + " with Exception " + wex.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the service's reply body unchanged. The overlays compare it with exact,
        /// case-sensitive text ("cached", "dirty"), so a reply with extra whitespace matches
        /// neither. Any WebException gives "none". This method writes no debug line, and among HTTP
        /// error statuses only 404 is logged.
        /// </summary>
        public string getOverlayStatus(string path)
        {
            string url = "http://" + m_host + ":" + m_port + "/getoverlaystatus?path=" + Uri.EscapeDataString(path);
            string strResult = null;
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 20000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    strResult = reader.ReadToEnd();
                }
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null)
                {
                    if (((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        SimpleLogger.LogError("Request Response: 404 Not Found for " + path + " with Exception " + wex.Message);
                    }
                    wex.Response.Close();
                }
                else
                {
                    SimpleLogger.LogError("Exception Handling Response for " + path + " with Exception " + wex.Message);
                }
                return "none";
            }
            return strResult;
        }

        /// <summary>
        /// Sends /lock or /unlock and returns the "result" field of the XML reply. It returns ""
        /// when the request fails or the reply yields no rows.
        /// </summary>
        public string lockUnlockFile(string path, bool lockOperation)
        {
            string ret = "";

            string url;
            if (lockOperation)
                url = "http://" + m_host + ":" + m_port + "/lock?path=" + Uri.EscapeDataString(path);
            else
                url = "http://" + m_host + ":" + m_port + "/unlock?path=" + Uri.EscapeDataString(path);

            string strResult = null;
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 20000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    strResult = reader.ReadToEnd();
                }
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null)
                {
                    if (((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        SimpleLogger.LogError("Request Response: 404 Not Found for " + path + " with Exception " + wex.Message);
                    }
                    else
                    {
                        SimpleLogger.LogError("Request Response: Unexpected HTTP Status Code for " + path + " with Exception " + wex.Message);
                    }
                    wex.Response.Close();
                }
                else
                {
                    SimpleLogger.LogError("Exception Handling Response for " + path + " with Exception " + wex.Message);
                }
                return ret;
            }

            // DataSet.ReadXml infers tables from the reply's elements. The answer is taken from
            // the first row of the first inferred table.
            DataSet dsreply = new DataSet();
            try
            {
                dsreply.ReadXml(new StringReader(strResult));
            }
            catch (System.Xml.XmlException)
            {
                // Not XML: logged below as an unexpected response.
            }

            // A non-XML body leaves the DataSet with no tables, so it also reaches the log line
            // below, with its raw text dumped.
            if ((dsreply.Tables.Count > 0) && (dsreply.Tables[0].Rows.Count > 0))
            {
                return dsreply.Tables[0].Rows[0]["result"].ToString();
            }
            SimpleLogger.LogError("Unexpected Response for Lock/Unlock for " + path + " dumping " + strResult);
            return ret;
        }
    }

    /// <summary>
    /// Writes leveled, timestamped lines to a log file in the user's temp folder. Each call opens
    /// and closes the file, so no handle is held between calls.
    /// </summary>
    public static class SimpleLogger
    {
        public static void LogError(string logMessage)
        {
            Log("ERROR", logMessage);
        }

        public static void LogDebug(string logMessage)
        {
            Log("DEBUG", logMessage);
        }

        /// <summary>
        /// Rolls the log over once it passes 1 MB (length / 1024 / 1024 &gt; 1.0). A 1.5 MB file,
        /// for example, is copied over the single backup "&lt;log&gt;.0" and then deleted, so only
        /// one older generation is kept.
        /// </summary>
        private static void Log(string type, string logMessage)
        {
            
            string logPath = String.Format(Path.GetTempPath() + "\\fileclouddriveextension.log", DateTime.Now);
            bool fileExists = false;
            Environment.SpecialFolder special = Environment.SpecialFolder.ApplicationData;
            string specialFolder = special.ToString() + "\\Roaming\\FileCloudDrive\\context_menu_ext.log";

            fileExists = false;
            if (System.IO.File.Exists(logPath))
            {
                fileExists = true;
            }

            if (fileExists)
            {
                if ((new System.IO.FileInfo(logPath)).Length / 1024.0f / 1024.0f > 1.0f)
                {
                    System.IO.File.Copy(logPath, logPath + ".0", true);
                    System.IO.File.Delete(logPath);
                }
            }

            // After a rollover fileExists is still true, so AppendText runs, and AppendText
            // creates the file when it is missing.
            if (!fileExists)
            {

                using (System.IO.TextWriter tw = System.IO.File.CreateText(logPath))
                {
                    Log(type, logMessage, tw);
                }
            }
            else
            {
                using (System.IO.TextWriter tw = System.IO.File.AppendText(logPath))
                {
                    Log(type, logMessage, tw);
                }
            }
        }

        /// <summary>
        /// Line format: time of day to milliseconds, the fixed tag "[vbeta]", the level and the
        /// message, e.g. "14:03:07.125: -[vbeta] - ERROR --&gt; text".
        /// </summary>
        private static void Log(string type, string logMessage, System.IO.TextWriter w)
        {
            w.WriteLine("{0:HH:mm:ss.fff}: -[v{1}] - {2} --> {3}", DateTime.Now, "beta", type, logMessage);
        }
    }

}
