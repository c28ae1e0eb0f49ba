/*
 * Wraps the server's share endpoints. Each method packs form fields into a NameValueCollection,
 * posts them to HttpManager.STATICURL plus an endpoint path through an HttpPostCaller delegate,
 * and parses the XML reply into a DataSet with Utility.XMLtoDataSet. BeginInvoke is followed at
 * once by EndInvoke, so every call blocks until the response arrives. quickShare is the composite
 * path: it creates the share, then, depending on the reply, fetches or sets a share password and
 * loads the user and group access lists through the other methods here. Most of the mutating calls
 * hand the parsed reply to Utility.parseCommand, which supplies both the boolean result and the
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections.Specialized;

namespace ZENLANIX.Office.Common
{
    public class Share
    {
        public Share()
        { 
        }

        /// <summary>
        /// Fills the caller's ShareDetail from the quickshare reply and returns true when it ends
        /// up with a non-empty ShareID. Only columns present in the reply are copied, so any field
        /// the server omits keeps the value shareObj already had. When the first table has several
        /// rows, later rows overwrite earlier ones.
        /// </summary>
        public bool quickShare(string shareLocation, ref ShareDetail shareObj)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("sharelocation", shareLocation);
            String strPostURL = HttpManager.STATICURL + "/app/websharepro/quickshare";
            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            // EndInvoke waits for the post to finish and delivers the response body through
            // strResult; the same begin-then-end pattern is used by every method below.
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);
            String strPublicPasswordProtected = "";

            // When the reply yields no table or no row, the copy is skipped and shareObj keeps its
            // prior values.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    DataTable dt = ds.Tables[0];
                    if (ds.Tables[0].Columns.Contains("ispublicsecure"))
                        strPublicPasswordProtected = row["ispublicsecure"].ToString();
                    if (ds.Tables[0].Columns.Contains("shareid"))
                        shareObj.ShareID = row["shareid"].ToString();
                    if (dt.Columns.Contains("sharename"))
                        shareObj.ShareName = row["sharename"].ToString();
                    if (dt.Columns.Contains("sharedobjname"))
                        shareObj.SharedObjectName = row["sharedobjname"].ToString();
                    if (dt.Columns.Contains("sharelocation"))
                        shareObj.ShareLocation = row["sharelocation"].ToString();
                    if (dt.Columns.Contains("shareurl"))
                        shareObj.ShareURL = row["shareurl"].ToString();
                    // Flag columns count as true only for the exact string "1"; any other text,
                    // including "true", gives false.
                    if (dt.Columns.Contains("allowpublicaccess"))
                        shareObj.AllowPublicAccess = row["allowpublicaccess"].ToString() == "1";
                    // Dates are converted only when Utility.IsDateTime accepts the text. An empty
                    // or unparsable validityperiod therefore leaves ValidityPeriod as it was,
                    // which is DateTime.MinValue for a new ShareDetail.
                    if (dt.Columns.Contains("validityperiod") && Utility.IsDateTime(row["validityperiod"].ToString()))
                        shareObj.ValidityPeriod = Convert.ToDateTime(row["validityperiod"].ToString());
                    if (dt.Columns.Contains("sharesizelimit"))
                        shareObj.ShareSizeLimit = Convert.ToDouble(row["sharesizelimit"].ToString());
                    if (dt.Columns.Contains("hidenotifications"))
                        shareObj.HideNotifications = row["hidenotifications"].ToString() == "1";
                    if (dt.Columns.Contains("createddate") && Utility.IsDateTime(row["createddate"].ToString()))
                        shareObj.CreatedOn = Convert.ToDateTime(row["createddate"].ToString());
                    if (dt.Columns.Contains("shareowner"))
                        shareObj.ShareOwner = row["shareowner"].ToString();
                    if (dt.Columns.Contains("allowpublicupload"))
                        shareObj.AllowPublicUpload = row["allowpublicupload"].ToString() == "1";
                    if (dt.Columns.Contains("allowpublicviewonly"))
                        shareObj.AllowPublicViewOnly = row["allowpublicviewonly"].ToString() == "1";
                    if (dt.Columns.Contains("allowpublicuploadonly"))
                        shareObj.AllowPublicUploadOnly = row["allowpublicuploadonly"].ToString() == "1";
                    if (dt.Columns.Contains("isdir"))
                        shareObj.IsDir = row["isdir"].ToString() == "1";

                }
            }
            // If the server already marks the share as password protected, its password is
            // fetched. Otherwise, when the stored sharetype key is "1", an 8-character random
            // password is generated and set on the server, and SharePassword becomes "" if
            // setSharePassword reports failure. When neither case holds, SharePassword is not
            // touched.
            if (strPublicPasswordProtected == "1")
                shareObj.SharePassword = getSharePassword(shareObj.ShareID);
            else
            {
                KeyValueData kvd = new KeyValueData();
                if (kvd.getKeyValue("sharetype") == "1")//a private
                {
                    string password = Utility.GetRandomKey(8);
                    if (!setSharePassword(shareObj.ShareID, password))
                        shareObj.SharePassword = "";
                    else
                        shareObj.SharePassword = password;
                }
            }

            // Access lists are fetched only for shares without public access. For public shares,
            // ShareUsers and ShareGroups keep whatever they held before, which is null on a new
            // ShareDetail.
            if (!shareObj.AllowPublicAccess)
            {
                shareObj.ShareUsers = getUserAccess(shareObj.ShareID);
                shareObj.ShareGroups = getGroupAccess(shareObj.ShareID);
            }

            // The result depends only on ShareID: a reply without a shareid column yields false
            // even when other fields were filled.
            if (shareObj.ShareID == null || shareObj.ShareID == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Asks the server for the share's password and returns the value Utility.parseCommand
        /// extracts. It returns "" when the reply does not parse; the status code from parseCommand
        /// is not part of the result.
        /// </summary>
        public String getSharePassword(string shareid)
        {
            String strPostURL = HttpManager.STATICURL + "/core/getsharepassword";
            String strResult = "";
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareid);
            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);
            DataSet ds = new DataSet();
            string strValue = "";
            int nStatusCode = 0;
            if (Utility.XMLtoDataSet(strResult, ref ds))
                Utility.parseCommand(ds, out strValue, out nStatusCode);
            return strValue;
        }

        /// <summary>
        /// Builds one ShareUser per row of every table named "user" in the reply, so an empty list
        /// comes back when the reply does not parse or holds no such table. Permission columns are
        /// read with Convert.ToBoolean, which accepts "true" or "false" in any case but throws
        /// FormatException on a value such as "1". This differs from the "1" flags that quickShare
        /// reads.
        /// </summary>
        public List<ShareUser> getUserAccess(string shareid)
        {
            String strPostURL = HttpManager.STATICURL + "/core/getuseraccessforshare";
            String strResult = "";
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareid);

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);
            DataSet ds = new DataSet();
            List<ShareUser> users = new List<ShareUser>();

            if (Utility.XMLtoDataSet(strResult, ref ds))
            {
                if (ds.Tables.Count > 0)
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        if (dt.TableName == "user")
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                ShareUser user = new ShareUser();
                                if (dt.Columns.Contains("name"))
                                    user.Email = row["name"].ToString();
                                if (dt.Columns.Contains("read"))
                                    user.Read = Convert.ToBoolean(row["read"].ToString());
                                if (dt.Columns.Contains("write"))
                                    user.Write = Convert.ToBoolean(row["write"].ToString());
                                if (dt.Columns.Contains("sync"))
                                    user.Sync = Convert.ToBoolean(row["sync"].ToString());
                                if (dt.Columns.Contains("share"))
                                    user.Share = Convert.ToBoolean(row["share"].ToString());
                                if (dt.Columns.Contains("download"))
                                    user.Download = Convert.ToBoolean(row["download"].ToString());
                                if (dt.Columns.Contains("disallowdelete"))
                                    user.DisallowDelete = Convert.ToBoolean(row["disallowdelete"].ToString());
                                users.Add(user);
                            }
                        }
                    }
                }
            }
            return users;
        }

        /// <summary>
        /// Same flow as getUserAccess, but over tables named "group", reading the group id and name
        /// in place of an email. The permission columns follow the same Convert.ToBoolean rules, so
        /// each must hold "true" or "false" text.
        /// </summary>
        public List<ShareGroup> getGroupAccess(string shareid)
        {
            String strPostURL = HttpManager.STATICURL + "/core/getgroupaccessforshare";
            String strResult = "";
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareid);

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            List<ShareGroup> groups = new List<ShareGroup>();

            if (Utility.XMLtoDataSet(strResult, ref ds))
            {
                if (ds.Tables.Count > 0)
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        if (dt.TableName == "group")
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                ShareGroup group = new ShareGroup();
                                if (dt.Columns.Contains("groupname"))
                                    group.GroupName = row["groupname"].ToString();
                                if (dt.Columns.Contains("groupid"))
                                    group.GroupID = row["groupid"].ToString();
                                if (dt.Columns.Contains("read"))
                                    group.Read = Convert.ToBoolean(row["read"].ToString());
                                if (dt.Columns.Contains("write"))
                                    group.Write = Convert.ToBoolean(row["write"].ToString());
                                if (dt.Columns.Contains("sync"))
                                    group.Sync = Convert.ToBoolean(row["sync"].ToString());
                                if (dt.Columns.Contains("share"))
                                    group.Share = Convert.ToBoolean(row["share"].ToString());
                                if (dt.Columns.Contains("download"))
                                    group.Download = Convert.ToBoolean(row["download"].ToString());
                                if (dt.Columns.Contains("disallowdelete"))
                                    group.DisallowDelete = Convert.ToBoolean(row["disallowdelete"].ToString());
                                groups.Add(group);
                            }
                        }
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// Posts the new password to the updateshare endpoint and judges success from the share the
        /// server echoes back. It returns true only when the reply carries a non-empty shareurl and
        /// ispublicsecure is "1"; with several rows, the last row's values decide.
        /// </summary>
        public bool setSharePassword(string shareId, string password)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareId);
            postvars.Add("sharepassword", password);
            String strPostURL = HttpManager.STATICURL + "/core/updateshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);
            String strURL = "";
            String strPublicPasswordProtected = "";

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    if (ds.Tables[0].Columns.Contains("shareurl"))
                        strURL = row["shareurl"].ToString();

                    if (ds.Tables[0].Columns.Contains("ispublicsecure"))
                        strPublicPasswordProtected = row["ispublicsecure"].ToString();
                }
            }

            return (!(strURL == "") && strPublicPasswordProtected == "1");
            
        }

        /// <summary>
        /// Deletes the share on the server. Both the boolean result and the message come from
        /// Utility.parseCommand, which is given whatever the DataSet holds after the parse attempt.
        /// </summary>
        public bool deleteShare(string shareid, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareid);
            String strPostURL = HttpManager.STATICURL + "/core/deleteshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);

            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// The email is sent as the userid field, so the server identifies users to add by address.
        /// </summary>
        public bool addUserToShare(string shareId, string email, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareId);
            postvars.Add("userid", email);

            String strPostURL = HttpManager.STATICURL + "/core/addusertoshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);

            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// Changes one permission per call. accessName becomes the form field name and allow its
        /// value, "true" or "false", so accessName "write" with allow true posts write=true.
        /// setAllowPublicAccess, by contrast, sends its flags as "1" or "0".
        /// </summary>
        public bool setUserAccessForShare(string shareId, string email, string accessName, bool allow, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareId);
            postvars.Add("userid", email);
            postvars.Add(accessName, allow ? "true" : "false");
            String strPostURL = HttpManager.STATICURL + "/core/setuseraccessforshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);
            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// Removes the user, identified by email, from the share's access list through the
        /// deleteuserfromshare endpoint; the result and message come from parseCommand.
        /// </summary>
        public bool deleteUserAccessForShare(string shareId, string email, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareId);
            postvars.Add("userid", email);
            String strPostURL = HttpManager.STATICURL + "/core/deleteuserfromshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);

            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// Groups are identified to the server by their id, not by name.
        /// </summary>
        public bool addGroupToShare(string shareId, string groupid, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareId);
            postvars.Add("groupid", groupid);

            String strPostURL = HttpManager.STATICURL + "/core/addgrouptoshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);

            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// Group counterpart of setUserAccessForShare: accessName is the field name and "true" or
        /// "false" its value, one permission per call.
        /// </summary>
        public bool setGroupAccessForShare(string shareId, string groupid, string accessName, bool allow, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareId);
            postvars.Add("groupid", groupid);
            postvars.Add(accessName, allow ? "true" : "false");
            String strPostURL = HttpManager.STATICURL + "/core/setgroupaccessforshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);
            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// Removes the group, by id, from the share's access list; the result and message come from
        /// parseCommand.
        /// </summary>
        public bool deleteGroupAccessForShare(string shareId, string groupid, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareId);
            postvars.Add("groupid", groupid);
            String strPostURL = HttpManager.STATICURL + "/core/deletegroupfromshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);

            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// Sends all four public-access flags together as "1" or "0". Because every call includes
        /// each of the four, a caller changing one flag must still pass the intended values of the
        /// other three.
        /// </summary>
        public bool setAllowPublicAccess(string shareid, bool allowpublicaccess, bool allowpublicupload, bool allowpublicviewonly, bool allowpublicuploadonly, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareid);
            postvars.Add("allowpublicaccess", allowpublicaccess ? "1" : "0");
            postvars.Add("allowpublicupload", allowpublicupload ? "1" : "0");
            postvars.Add("allowpublicviewonly", allowpublicviewonly ? "1" : "0");
            postvars.Add("allowpublicuploadonly", allowpublicuploadonly ? "1" : "0");
            String strPostURL = HttpManager.STATICURL + "/core/setallowpublicaccess";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);
            return Utility.parseCommand(ds, out message);
        }

        /// <summary>
        /// Posts every editable share field to the updateshare endpoint, the same one
        /// setSharePassword uses; the ints go as decimal text and hidenotification as "1" or "0".
        /// Success means the reply holds a table named "share" with at least one column. Nothing is
        /// returned early unless the first table has a row, otherwise the result is false.
        /// </summary>
        public bool updateShare(string shareid, string sharename, string sharelocation, string viewmode, string validityperiod, int sharesizelimit, int maxdownloads, bool hidenotification, string sharepassword, ref string message)
        {
            NameValueCollection postvars = new NameValueCollection();
            postvars.Add("shareid", shareid);
            postvars.Add("sharename", sharename);
            postvars.Add("sharelocation", sharelocation);
            postvars.Add("viewmode", viewmode);
            postvars.Add("sharesizelimit", sharesizelimit.ToString());
            postvars.Add("maxdownloads", maxdownloads.ToString());
            postvars.Add("hidenotifications", hidenotification ? "1" : "0");
            postvars.Add("sharepassword", sharepassword);
            postvars.Add("validityperiod", validityperiod);
            String strPostURL = HttpManager.STATICURL + "/core/updateshare";

            HttpPostCaller caller = new Office.Common.HttpPostCaller(HttpManager.HttpPost);
            string strResult;
            IAsyncResult result = caller.BeginInvoke(strPostURL, postvars, out strResult, null, null);
            bool status = caller.EndInvoke(out strResult, result);

            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(strResult, ref ds);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Rows come only from the first table while the inner loop walks every table, so
                // the error text is read from a first-table row under the meta table's error
                // column. message changes only when that text is non-empty. The method returns
                // true at the first share table reached, even after an error was recorded.
                foreach (DataRow row in ds.Tables[0].Rows)
                    foreach (DataTable table in ds.Tables)
                    {
                        if (table.TableName == "meta" && table.Columns.Contains("error"))
                            if (row["error"].ToString() != "")
                                message = row["error"].ToString();
                        if (table.TableName == "share")
                        {
                            if (table.Columns.Count > 0)
                                return true;
                        }
                    }
            }
            return false;
        }

    }
}
