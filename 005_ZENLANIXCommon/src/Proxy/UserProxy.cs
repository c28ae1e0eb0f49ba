/*
 * Performs the account calls against the server: password, two-factor and SSO-cookie logins,
 * logout, resending a two-factor code and reading authentication info. Each call posts form fields
 * through HttpProxy, parses the XML reply into a DataStore and reads the first record's result and
 * message into a callback object. The login calls set HttpProxy.StaticUrl, from which later calls
 * build their URLs, and report the session cookies in HttpProxy.TonidoCookieCollection as a
 * string; GetAuthenticationInfo rebuilds that collection from the cookie string saved in settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Business;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;

namespace ZENLANIX.Common.Proxy
{
    public class UserProxy
    {
        /// <summary>
        /// Example: major 6, minor 2, build 9200 gives "6.2 (Build 9200)".
        /// </summary>
        private static String GetUnifiedOsVersion()
        {
            return Environment.OSVersion.Version.Major + "."
				+Environment.OSVersion.Version.Minor
				+" (Build "+Environment.OSVersion.Version.Build+")";
        }

        /// <summary>
        /// Example: a major version of 10 gives "Windows 10"; the minor version and build go into
        /// GetUnifiedOsVersion instead.
        /// </summary>
        private static String GetUnifiedOsName()
        {
            return "Windows " + Environment.OSVersion.Version.Major;
        }

        public static async Task<CallbackWithLoginParameters> LoginAsync(String url, String userid, String password, String rmcclientid, String rmcclientName, String rmcappversion, String rmcapilevel)
        {
            // StaticUrl is shared static state, so this sets the server for every later HttpProxy
            // call, uploads included.
            HttpProxy.StaticUrl = url;
            CallbackWithLoginParameters cb;
            NameValueCollection post = new NameValueCollection();
            post.Add("userid", userid);
            post.Add("password", password);
            post.Add("remote_client_id", rmcclientid);
            post.Add("remote_client_api_level", rmcapilevel);
            post.Add("remote_client_disp_name", rmcclientName);
            post.Add("remote_client_os_type", GetUnifiedOsName());
            post.Add("remote_client_app_version", rmcappversion);
            post.Add("remote_client_os_version", GetUnifiedOsVersion());

            // The url parameter is reused to hold the endpoint once StaticUrl keeps the base
            // address.
            url = HttpProxy.StaticUrl + "/core/loginguest";
            var loginResult = await HttpProxy.HttpPostAsync(url, post);
            var loginValues = new DataStore(Utility.XmlToDataSet(loginResult));

            cb = new CallbackWithLoginParameters();
            // Only the first record of the reply is read; result is the server's integer code,
            // with 0 for a missing column.
            DataRecord loginValue = loginValues.getRecordAt(0);
            // The cookie string is read from the shared collection after the post completes.
            String cookieStr = HttpProxy.cookieString(HttpProxy.TonidoCookieCollection);
            cb.onComplete(loginValue.getAsInteger("result"), loginValue.getAsString("message"), cookieStr);

            return cb;
        }

        /// <summary>
        /// Registers the client with a session that came from SSO rather than from a password. Only
        /// cookies whose names start with "galvavik" are kept from the comma-separated list.
        /// </summary>
        public static async Task<CallbackWithLoginParameters> StoreSSOCookieAsync(String url, String userid, String ssocookie, String rmcclientid, String rmcclientName, String rmcappversion, String rmcapilevel)
        {
            // Only the SSO cookies are registered here, no password; an empty ssocookie yields an
            // empty collection.
            HttpProxy.StaticUrl = url;
            CookieCollection cookies = new CookieCollection();
            List<string> galvavikCookieStrings = new List<string>();
            //Store the sso cookie
            foreach (var s in ssocookie.Split(','))
            {
                // Example: "galvavikA=1, other=2" keeps only "galvavikA=1"; whitespace around each
                // entry is trimmed.
                if (s.Trim().StartsWith("galvavik"))
                {
                    galvavikCookieStrings.Add(s.Trim());
                }
            }

            foreach (var s in galvavikCookieStrings)
            {
                // Each entry must have the form name=value. An entry with no "=" throws.
                var splitStrings = s.Split(new[] { '=' }, 2);
                // Splitting at the first '=' keeps any '=' inside the value, so "galvavikA=x=y"
                // gives name galvavikA and value x=y. Each cookie is scoped to path "/" on the
                // host of url.
                cookies.Add(new System.Net.Cookie(splitStrings[0], splitStrings[1], "/", new Uri(url).Host));
            }
            // This replaces the shared collection, so cookies from any earlier session are dropped
            // before registering.
            HttpProxy.TonidoCookieCollection = cookies;

            // Called by client apps using the SSO tokens instead of user credentials.
            url = HttpProxy.StaticUrl + "/core/registerclientforrmc";
            NameValueCollection post = new NameValueCollection();
            post.Add("userid", userid);
            post.Add("remote_client_id", rmcclientid);
            post.Add("remote_client_api_level", rmcapilevel);
            post.Add("remote_client_disp_name", rmcclientName);
            post.Add("remote_client_os_type", GetUnifiedOsName());
            post.Add("remote_client_app_version", rmcappversion);
            post.Add("remote_client_os_version", GetUnifiedOsVersion());
            var loginResult = await HttpProxy.HttpPostAsync(url, post);
            var loginvalues = new DataStore(Utility.XmlToDataSet(loginResult));

            DataRecord loginValue = loginvalues.getRecordAt(0);
            CallbackWithLoginParameters cb = new CallbackWithLoginParameters();
            String cookieStr = HttpProxy.cookieString(HttpProxy.TonidoCookieCollection);
            cb.onComplete(loginValue.getAsInteger("result"), loginValue.getAsString("message"), cookieStr);

            return cb;
        }

        /// <summary>
        /// Synchronous form of LogOutAsync: both post no fields to lock the session and read result
        /// as a boolean, so "", "0" or "false" report failure.
        /// </summary>
        public static CallbackWithMessage LogOut()
        {
            String url = HttpProxy.StaticUrl + "/core/locksession";
            NameValueCollection post = new NameValueCollection();
            String responseXml;
            HttpProxy.HttpPost(url, post, out responseXml);
            DataStore datastore = new DataStore(Utility.XmlToDataSet(responseXml));

            CallbackWithMessage cb = new CallbackWithMessage();
            DataRecord record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsBoolean("result"), "");
            return cb;
        }

        public static async Task<CallbackWithMessage> LogOutAsync()
        {
            String url = HttpProxy.StaticUrl + "/core/locksession";
            NameValueCollection post = new NameValueCollection();
            String responseXml = await HttpProxy.HttpPostAsync(url, post);
            DataStore datastore = new DataStore(Utility.XmlToDataSet(responseXml));

            CallbackWithMessage cb = new CallbackWithMessage();
            DataRecord record = datastore.getRecordAt(0);

            cb.onComplete(record.getAsBoolean("result"), "");
            return cb;
        }

        /// <summary>
        /// Relies on the StaticUrl and cookies from the preceding login step. The client identity
        /// is fixed here rather than passed in: API level 4, a display name built from the machine
        /// name, and the executing assembly's file version.
        /// </summary>
        public static async Task<CallbackWithLoginParameters> TwoFactorLoginAsync(String userid, String code, String token)
        {
            NameValueCollection post = new NameValueCollection();
            post.Add("userid", userid);
            post.Add("code", code);
            post.Add("token", token);

            String outlookClientId = Utility.GetRemoteClientID("outlook-guid");
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            post.Add("remote_client_id", outlookClientId);
            post.Add("remote_client_api_level", "4");
            post.Add("remote_client_disp_name", string.Format("MS Outlook ({0})", Environment.MachineName));
            post.Add("remote_client_os_type", GetUnifiedOsName());
            post.Add("remote_client_app_version", fileVersion.FileVersion);
            post.Add("remote_client_os_version", GetUnifiedOsVersion());

            // The token from the first login step is sent with the code to complete the login.
            var loginResult = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/2falogin", post);

            var loginvalues = new DataStore(Utility.XmlToDataSet(loginResult));

            CallbackWithLoginParameters cb = new CallbackWithLoginParameters();
            DataRecord loginValue = loginvalues.getRecordAt(0);
            String cookieStr = HttpProxy.cookieString(HttpProxy.TonidoCookieCollection);
            cb.onComplete(loginValue.getAsInteger("result"), loginValue.getAsString("message"), cookieStr);

            return cb;
        }

        /// <summary>
        /// Asks the server to send the two-factor code again for the token of a pending login.
        /// </summary>
        public static async Task<CallbackWithMessage> Resend2FACodeAsync(String userid, String token)
        {
            String url = HttpProxy.StaticUrl + "/core/resend2facode";
            NameValueCollection post = new NameValueCollection();
            post.Add("userid", userid);
            post.Add("token", token);
            String responseXml = await HttpProxy.HttpPostAsync(url, post);
            DataStore datastore = new DataStore(Utility.XmlToDataSet(responseXml));

            CallbackWithMessage cb = new CallbackWithMessage();
            DataRecord record = datastore.getRecordAt(0);

            // Unlike the login calls, result is read as a boolean here, so any value other than
            // "", "0" or "false" counts as success.
            cb.onComplete(record.getAsBoolean("result"), record.getAsString("message"));
            return cb;
        }

        /// <summary>
        /// Reads the authentication state of the saved session and wraps each returned record as an
        /// AuthRecord, together with the meta record and total count.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<AuthRecord>> GetAuthenticationInfoAsync()
        {
            CallbackWithMetaAndRecords<AuthRecord> cb = new CallbackWithMetaAndRecords<AuthRecord>();

            // The cookie collection is rebuilt from the cookie string saved in settings, so this
            // works without a login in the same process; StaticUrl must still be set.
            HttpProxy.TonidoCookieCollection = HttpProxy.parseHeader(new SettingsManager().GetSettings().CookieString);
            String url = HttpProxy.StaticUrl + "/core/getauthenticationinfo";
            NameValueCollection post = new NameValueCollection();
            var responseXml = await HttpProxy.HttpPostAsync(url, post);
            DataStore datastore = new DataStore(Utility.XmlToDataSet(responseXml));

            int totalRecords = datastore.TotalCount;
            DataRecord metarecord = datastore.getMetaRecord();

            List<AuthRecord> allrecords = new List<AuthRecord>();

            var records = datastore.getRecords();

            for (int i = 0; i < records.Count; i++)
            {
                var record = new AuthRecord(records[i]);
                // A record whose authenticated value is 0, or missing, is logged with the raw
                // reply but is still returned to the caller.
                if (record.Authenticated() == 0)
                {
                    Logger.LogDebug("GetAuthenticationInfoAsync Authentication Failed");
                    Logger.LogDebug(responseXml);
                }
                allrecords.Add(new AuthRecord(records[i]));
            }

            cb.onComplete(totalRecords, metarecord, allrecords, true);
            return cb;
        }

        /// <summary>
        /// Synchronous form of GetAuthenticationInfoAsync, without the failure logging.
        /// </summary>
        public static CallbackWithMetaAndRecords<AuthRecord> GetAuthenticationInfo()
        {
            CallbackWithMetaAndRecords<AuthRecord> cb = new CallbackWithMetaAndRecords<AuthRecord>();

            HttpProxy.TonidoCookieCollection = HttpProxy.parseHeader(new SettingsManager().GetSettings().CookieString);
            String url = HttpProxy.StaticUrl + "/core/getauthenticationinfo";
            NameValueCollection post = new NameValueCollection();
            String responseXml;
            HttpProxy.HttpPost(url, post, out responseXml);

            DataStore datastore = new DataStore(Utility.XmlToDataSet(responseXml));
            int totalRecords = datastore.TotalCount;
            DataRecord metarecord = datastore.getMetaRecord();

            List<AuthRecord> allrecords = new List<AuthRecord>();

            List<DataRecord> records = datastore.getRecords();

            for (int i = 0; i < records.Count; i++)
            {
                // Every record is returned, whatever its authenticated value.
                allrecords.Add(new AuthRecord(records[i]));
            }


            cb.onComplete(totalRecords, metarecord, allrecords, true);
            return cb;
        }
    }
}
