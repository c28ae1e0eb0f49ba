/*
 * Wraps a file-sharing server's HTTP API for creating, reading, updating and deleting shares and
 * their user and group permissions. Every method builds a NameValueCollection and posts it to a
 * path under m_ServerUrl, forwarding m_CookieString on all calls except GetUserProfiles. It then
 * turns the XML reply into a DataSet with Utility.XmlToDataSet and reads either named columns or
 * the verdict of Utility.parseCommand. quickShare and GetShareForPath chain further calls on the
 * same instance: they read the share, then fetch or set its password, then load its user and group
 * access lists, in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;

namespace ZENLANIX.Common.Proxy
{
    /// <summary>
    /// Holds only the server base address and cookie string, both set by a constructor and never
    /// changed afterwards, so one instance can issue any number of requests against the same server
    /// and session.
    /// </summary>
    public class ShareProxy
    {
        /// <summary>
        /// Base address that each method prefixes to its endpoint path; a base of S turns
        /// "/core/deleteshare" into S/core/deleteshare, so it should carry no trailing slash.
        /// </summary>
        private string m_ServerUrl;
        /// <summary>
        /// Cookie string handed to HttpProxy on each request except the one in GetUserProfiles; it
        /// is null when the parameterless constructor is used.
        /// </summary>
        private string m_CookieString;

        /// <summary>
        /// Takes the server address from HttpProxy.StaticUrl and sends no cookie string of its own.
        /// </summary>
        public ShareProxy()
        {
            m_ServerUrl = HttpProxy.StaticUrl;
            m_CookieString = null;
        }

        /// <summary>
        /// Uses the given server address and cookie string as they are, with no checks.
        /// </summary>
        public ShareProxy(string serverurl, string cookiestring)
        {
            m_ServerUrl = serverurl;
            m_CookieString = cookiestring;
        }

        /// <summary>
        /// Creates or fetches a share for shareLocation and fills the caller's shareObj in place.
        /// Fields whose columns are absent from the reply keep whatever values the caller passed
        /// in. Returns true only if shareObj ends up with a non-empty ShareID. On a server error,
        /// message receives the reply's text and shareObj is left untouched.
        /// </summary>
        public bool quickShare(string shareLocation, ref ShareDetail shareObj, ref string message)
        {
            NameValueCollection parameters = new NameValueCollection();
		    parameters.Add("sharelocation", shareLocation);
		    string responseStr;
		    // Unlike the other calls, this one posts to an "/app/websharepro" path rather than
		    // "/core".
		    HttpProxy.HttpPost(m_ServerUrl + "/app/websharepro/quickshare", parameters, m_CookieString, out responseStr);

			DataSet responseSet = Utility.XmlToDataSet(responseStr);
			string IsPublicSecure = "";
			// If the reply parses to no tables at all, parsing is skipped but the password and
			// access steps below still run with whatever ShareID shareObj already held.
			if (responseSet.Tables.Count > 0)
			{
				// A first table that isn't named "share" is treated as an error reply. If several
				// rows carry a "message" column, the last one is the one left in message.
				if (responseSet.Tables[0].TableName != "share")
				{
					foreach (DataRow row in responseSet.Tables[0].Rows)
					{
						if (responseSet.Tables[0].Columns.Contains("message"))
						{
							message = row["message"].ToString();
							Logger.LogDebug("Quick Share Failed " + message);
						}
					}
					return false;
				}
				if (responseSet.Tables[0].Rows.Count > 0)
			    {
					// Each row overwrites the same shareObj fields, so with more than one row the
					// values from the last row win.
					foreach (DataRow row in responseSet.Tables[0].Rows)
					{
						DataTable responseTable = responseSet.Tables[0];
						if (responseSet.Tables[0].Columns.Contains("ispublicsecure"))
						{
							IsPublicSecure = row["ispublicsecure"].ToString();
						}
						if (responseSet.Tables[0].Columns.Contains("shareid"))
						{
							shareObj.ShareID = row["shareid"].ToString();
						}
						if (responseTable.Columns.Contains("sharename"))
						{
							shareObj.ShareName = row["sharename"].ToString();
						}
						if (responseTable.Columns.Contains("sharedobjname"))
						{
							shareObj.SharedObjectName = row["sharedobjname"].ToString();
						}
						if (responseTable.Columns.Contains("sharelocation"))
						{
							shareObj.ShareLocation = row["sharelocation"].ToString();
						}
						if (responseTable.Columns.Contains("shareurl"))
						{
							shareObj.ShareURL = row["shareurl"].ToString();
						}
						if (responseTable.Columns.Contains("allowpublicaccess"))
						{
							// Flags are true only for the exact text "1"; "true", "0", or an empty
							// value all give false.
							shareObj.AllowPublicAccess = row["allowpublicaccess"].ToString() == "1";
						}
						// The date is only parsed after Utility.IsDateTime accepts the text, so a
						// missing or unparsable validity period leaves the previous ValidityPeriod
						// in place instead of throwing.
						if (responseTable.Columns.Contains("validityperiod") && Utility.IsDateTime(row["validityperiod"].ToString()))
						{
							shareObj.ValidityPeriod = Convert.ToDateTime(row["validityperiod"].ToString());
						}
						if (responseTable.Columns.Contains("sharesizelimit"))
						{
							shareObj.ShareSizeLimit = Convert.ToDouble(row["sharesizelimit"].ToString());
						}
						if (responseTable.Columns.Contains("hidenotifications"))
						{
							shareObj.HideNotifications = row["hidenotifications"].ToString() == "1";
						}
						if (responseTable.Columns.Contains("createddate") && Utility.IsDateTime(row["createddate"].ToString()))
						{
							shareObj.CreatedOn = Convert.ToDateTime(row["createddate"].ToString());
						}
						if (responseTable.Columns.Contains("shareowner"))
						{
							shareObj.ShareOwner = row["shareowner"].ToString();
						}
						if (responseTable.Columns.Contains("allowpublicupload"))
						{
							shareObj.AllowPublicUpload = row["allowpublicupload"].ToString() == "1";
						}
						if (responseTable.Columns.Contains("allowpublicviewonly"))
						{
							shareObj.AllowPublicViewOnly = row["allowpublicviewonly"].ToString() == "1";
						}
						if (responseTable.Columns.Contains("allowpublicuploadonly"))
						{
							shareObj.AllowPublicUploadOnly = row["allowpublicuploadonly"].ToString() == "1";
						}
						if (responseTable.Columns.Contains("isdir"))
						{
							shareObj.IsDir = row["isdir"].ToString() == "1";
						}
						if (responseTable.Columns.Contains("defaultdisallowsharechange"))
						{
							shareObj.DefaultDisallowShareChange = row["defaultdisallowsharechange"].ToString() == "1";
						}
					}
			    }
			}

			// A share the server marks ispublicsecure "1" already has a password, which is
			// fetched. Otherwise a new password is generated only when the local "sharetype"
			// setting is "1". If neither applies, SharePassword keeps its incoming value.
			if (IsPublicSecure == "1")
			{
				shareObj.SharePassword = getSharePassword(shareObj.ShareID);
			}
			else
			{
				KeyValueData keyValueData = new KeyValueData();
				string shareLinkType = keyValueData.getKeyValue("sharetype");
				if (shareLinkType == "1")
				{
					// Makes an 8-character key through Utility.GetRandomKey. It is stored in
					// shareObj only if setSharePassword confirms the update; otherwise
					// SharePassword becomes "".
					string genericPassword = Utility.GetRandomKey(8);
					if (!setSharePassword(shareObj.ShareID, genericPassword))
					{
                        shareObj.SharePassword = "";
					}
					else
					{
                        shareObj.SharePassword = genericPassword;
					}
				}
			}

            // User and group lists are fetched only for shares without public access. For public
            // shares, ShareUsers and ShareGroups are left as the caller supplied them.
            if (!shareObj.AllowPublicAccess)
            {
                shareObj.ShareUsers = getUserAccess(shareObj.ShareID);

                shareObj.ShareGroups = getGroupAccess(shareObj.ShareID);
            }

            // The verdict is taken after all follow-up calls, so a reply with no shareid still
            // triggers those calls before false is returned.
            if (shareObj.ShareID == null || shareObj.ShareID == "")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the message Utility.parseCommand reports when the call succeeds, else "".
        /// </summary>
        public string getSharePassword(string shareid)
        {
            string responseStr = "";
		    NameValueCollection getparameters = new NameValueCollection();
		    getparameters.Add("shareid", shareid);
		    HttpProxy.HttpPost(m_ServerUrl + "/core/getsharepassword", getparameters, m_CookieString, out responseStr);
		    DataSet responseSet = Utility.XmlToDataSet(responseStr);
		    string sharepassword = "";
		    int status = 0;
		    // The status value from parseCommand is discarded. Only its boolean result decides
		    // between the returned text and "".
		    return Utility.parseCommand(responseSet, out sharepassword, out status) ? sharepassword : "";
        }

        /// <summary>
        /// Lists the users who have access to a share. The result is never null; an empty or
        /// unparsable reply gives an empty list.
        /// </summary>
        public List<ShareUser> getUserAccess(string shareid)
        {
            string responseStr = "";
            NameValueCollection getparameters = new NameValueCollection();
            getparameters.Add("shareid", shareid);
            HttpProxy.HttpPost(m_ServerUrl + "/core/getuseraccessforshare", getparameters, m_CookieString, out responseStr);

            List<ShareUser> userList = new List<ShareUser>();
            DataSet responseSet = Utility.XmlToDataSet(responseStr);
            if (responseSet.Tables.Count > 0)
            {
                foreach (DataTable user in responseSet.Tables)
                {
                    // Only tables named "user" are read, and every row in them becomes one
                    // ShareUser, so tables of any other name in the reply are ignored.
                    if (user.TableName == "user")
                    {
                        foreach (DataRow row in user.Rows)
                        {
                            ShareUser su = new ShareUser();
                            if (user.Columns.Contains("name"))
                            {
                                // The server's "name" column is what fills Email.
                                su.Email = row["name"].ToString();
                            }
                            if (user.Columns.Contains("read"))
                            {
                                // These flags go through Convert.ToBoolean, which accepts "True"
                                // or "False" in any case. A value of "1" or "0", as used by
                                // quickShare's flags, would throw a FormatException here.
                                su.Read = Convert.ToBoolean(row["read"].ToString());
                            }
                            if (user.Columns.Contains("write"))
                            {
                                su.Write = Convert.ToBoolean(row["write"].ToString());
                            }
                            if (user.Columns.Contains("sync"))
                            {
                                su.Sync = Convert.ToBoolean(row["sync"].ToString());
                            }
                            if (user.Columns.Contains("share"))
                            {
                                su.Share = Convert.ToBoolean(row["share"].ToString());
                            }
                            if (user.Columns.Contains("download"))
                            {
                                su.Download = Convert.ToBoolean(row["download"].ToString());
                            }
                            if (user.Columns.Contains("disallowdelete"))
                            {
                                su.DisallowDelete = Convert.ToBoolean(row["disallowdelete"].ToString());
                            }
                            userList.Add(su);
                        }
                    }
                }
            }
            return userList;
        }

        /// <summary>
        /// Lists the groups that have access to a share, with the same rules as getUserAccess:
        /// never null, and one ShareGroup per row.
        /// </summary>
        public List<ShareGroup> getGroupAccess(string shareid)
        {
            string responseStr = "";
		    NameValueCollection getparameters = new NameValueCollection();
		    getparameters.Add("shareid", shareid);
		    HttpProxy.HttpPost(m_ServerUrl + "/core/getgroupaccessforshare", getparameters, m_CookieString, out responseStr);
		    DataSet responseSet = Utility.XmlToDataSet(responseStr);
            List<ShareGroup> groupList = new List<ShareGroup>();
            if (responseSet.Tables.Count > 0)
            {
                foreach (DataTable group in responseSet.Tables)
                {
                    // Only tables named "group" are read. The permission columns are parsed with
                    // Convert.ToBoolean, so they must be "true" or "false" text.
                    if (group.TableName == "group")
                    {
                        foreach (DataRow row in group.Rows)
                        {
                            ShareGroup sg = new ShareGroup();
                            if (group.Columns.Contains("groupname"))
                            {
                                sg.GroupName = row["groupname"].ToString();
                            }
                            if (group.Columns.Contains("groupid"))
                            {
                                sg.GroupID = row["groupid"].ToString();
                            }
                            if (group.Columns.Contains("read"))
                            {
                                sg.Read = Convert.ToBoolean(row["read"].ToString());
                            }
                            if (group.Columns.Contains("write"))
                            {
                                sg.Write = Convert.ToBoolean(row["write"].ToString());
                            }
                            if (group.Columns.Contains("sync"))
                            {
                                sg.Sync = Convert.ToBoolean(row["sync"].ToString());
                            }
                            if (group.Columns.Contains("share"))
                            {
                                sg.Share = Convert.ToBoolean(row["share"].ToString());
                            }
                            if (group.Columns.Contains("download"))
                            {
                                sg.Download = Convert.ToBoolean(row["download"].ToString());
                            }
                            if (group.Columns.Contains("disallowdelete"))
                            {
                                sg.DisallowDelete = Convert.ToBoolean(row["disallowdelete"].ToString());
                            }

                            groupList.Add(sg);
                        }
                    }
                }
            }
            return groupList;
        }

        /// <summary>
        /// Sets a share's password through the general "/core/updateshare" call. It reports success
        /// only when the reply echoes back both a share URL and ispublicsecure "1".
        /// </summary>
        public bool setSharePassword(string shareId, string password)
        {
            NameValueCollection updateSharepassword = new NameValueCollection();
		    updateSharepassword.Add("shareid", shareId);
		    updateSharepassword.Add("sharepassword", password);
		    string responseStr;
		    HttpProxy.HttpPost(m_ServerUrl + "/core/updateshare", updateSharepassword, m_CookieString, out responseStr);
			DataSet responseSet = Utility.XmlToDataSet(responseStr);

			string shareurl = "";
            string ispublicsecure = "";
			// When there are several rows, the last row's values are the ones checked below.
			if (responseSet.Tables.Count > 0 && responseSet.Tables[0].Rows.Count > 0)
			{ 
				foreach (DataRow row in responseSet.Tables[0].Rows)
				{
					if (responseSet.Tables[0].Columns.Contains("shareurl"))
					{
						shareurl = row["shareurl"].ToString();
					}
                    if (responseSet.Tables[0].Columns.Contains("ispublicsecure"))
                    {
                        ispublicsecure = row["ispublicsecure"].ToString();
                    }
				}
			}

		    // For example, a reply with a non-empty shareurl but ispublicsecure "0" counts as
		    // failure, even though the server answered with a share.
		    if (shareurl != "" && ispublicsecure == "1")
		    {
		        return true;
		    }
		    return false;
        }

        /// <summary>
        /// Returns exactly what Utility.parseCommand reports, and message receives its text whether
        /// the call succeeds or fails.
        /// </summary>
        public bool deleteShare(string shareid, ref string message)
        {
            NameValueCollection deleteShare = new NameValueCollection();
		    deleteShare.Add("shareid", shareid);
		    string responseStr;
		    HttpProxy.HttpPost(m_ServerUrl + "/core/deleteshare", deleteShare, m_CookieString, out responseStr);
		    DataSet responseSet = Utility.XmlToDataSet(responseStr);
		    if (!Utility.parseCommand(responseSet, out message))
		    {
		        return false;
		    }
		    return true;
        }

        /// <summary>
        /// The email is sent under the parameter name "userid". The result and message come from
        /// Utility.parseCommand, as in deleteShare.
        /// </summary>
        public bool addUserToShare(string shareId, string email, ref string message)
        {
            NameValueCollection addUsers = new NameValueCollection();
		    addUsers.Add("shareid", shareId);
		    addUsers.Add("userid", email);
		    string response;
		    HttpProxy.HttpPost(m_ServerUrl + "/core/addusertoshare", addUsers, m_CookieString, out response);
		    DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
		    {
		        return false;
		    }
		    return true;
        }

        /// <summary>
        /// Adds several users in one call. The caller's emailIds text is passed through unchanged
        /// apart from the suffix added below.
        /// </summary>
        public bool addUsersToShare(string shareId, string emailIds, ref string message)
        {
            NameValueCollection addUsers = new NameValueCollection();
            addUsers.Add("shareid", shareId);
            // The literal "||," is always appended, so "abc" is sent as "abc||,"; callers pass the
            // list without that ending.
            addUsers.Add("users", emailIds + "||,");
            string response;
            HttpProxy.HttpPost(m_ServerUrl + "/core/adduserstoshare", addUsers, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the server for its status and decides from the major and minor parts of
        /// "appversion". Any reply without that column gives false.
        /// </summary>
        public bool isNewAPI()
        {
            bool isnewAPI = false;
            NameValueCollection getParameters = new NameValueCollection();
            string response;
            HttpProxy.HttpPost(m_ServerUrl + "/core/getsystemstatus", getParameters, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);
            if (responseSet.Tables.Count > 0 && responseSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in responseSet.Tables[0].Rows)
                {
                    if (responseSet.Tables[0].Columns.Contains("appversion"))
                    {
                        string appversion = row["appversion"].ToString();
                        string[] versionNumber = appversion.Split('.');
                        // For example, "20.1.5" gives false, while "20.2" and "21.0" give true,
                        // and "19.9" matches neither branch so it stays false. A major part of 20
                        // needs a minor part after the dot to compare, and non-numeric parts make
                        // int.Parse throw.
                        if (int.Parse(versionNumber[0]) == 20 && int.Parse(versionNumber[1]) < 2)
                        {
                            isnewAPI = false;
                        }
                        else if (int.Parse(versionNumber[0]) >= 20)
                        {
                            isnewAPI = true;
                        }
                    }
                }
            }
            return isnewAPI;
        }

        /// <summary>
        /// Changes one permission of one user on a share. The result and message come from
        /// Utility.parseCommand.
        /// </summary>
        public bool setUserAccessForShare(string shareId, string email, string accessName, bool allow, ref string message)
        {
            NameValueCollection setParameters = new NameValueCollection();
		    setParameters.Add("shareid", shareId);
		    setParameters.Add("userid", email);
		    // accessName itself becomes the parameter key, so "write" with allow false sends
		    // write=false. The value is "true"/"false" text, not the "1"/"0" used by
		    // setAllowPublicAccess.
		    setParameters.Add(accessName, (allow ? "true" : "false"));
		    string response;
		    HttpProxy.HttpPost(m_ServerUrl + "/core/setuseraccessforshare", setParameters, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes a user, identified by email sent as "userid", from a share. Success and message
        /// follow Utility.parseCommand.
        /// </summary>
        public bool deleteUserAccessForShare(string shareId, string email, ref string message)
        {
            NameValueCollection deleteParameters = new NameValueCollection();
		    deleteParameters.Add("shareid", shareId);
		    deleteParameters.Add("userid", email);
		    string response;
		    HttpProxy.HttpPost(m_ServerUrl + "/core/deleteuserfromshare", deleteParameters, m_CookieString, out response);
		    DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Grants a group access to a share by its id. Success and message follow
        /// Utility.parseCommand.
        /// </summary>
        public bool addGroupToShare(string shareId, string groupid, ref string message)
        {
            NameValueCollection addGroup = new NameValueCollection();
            addGroup.Add("shareid", shareId);
            addGroup.Add("groupid", groupid);
            string response;
            HttpProxy.HttpPost(m_ServerUrl + "/core/addgrouptoshare", addGroup, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Group counterpart of setUserAccessForShare. The permission name is used as the parameter
        /// key with a "true"/"false" value.
        /// </summary>
        public bool setGroupAccessForShare(string shareId, string groupid, string accessName, bool allow, ref string message)
        {
            NameValueCollection setParameters = new NameValueCollection();
            setParameters.Add("shareid", shareId);
            setParameters.Add("groupid", groupid);
            setParameters.Add(accessName, (allow ? "true" : "false"));
            string response;
            HttpProxy.HttpPost(m_ServerUrl + "/core/setgroupaccessforshare", setParameters, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes a group from a share. Success and message follow Utility.parseCommand.
        /// </summary>
        public bool deleteGroupAccessForShare(string shareId, string groupid, ref string message)
        {
            NameValueCollection deleteParameters = new NameValueCollection();
            deleteParameters.Add("shareid", shareId);
            deleteParameters.Add("groupid", groupid);
            string response;
            HttpProxy.HttpPost(m_ServerUrl + "/core/deletegroupfromshare", deleteParameters, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends all four public-access flags together in one request, so a caller changing one
        /// flag must pass the current values of the other three.
        /// </summary>
        public bool setAllowPublicAccess(string shareid, bool allowpublicaccess, bool allowpublicupload, bool allowpublicviewonly, bool allowpublicuploadonly, ref string message)
        {
            NameValueCollection setPermissions = new NameValueCollection();
            setPermissions.Add("shareid", shareid);
            // These flags travel as "1"/"0", matching how quickShare reads them back.
            setPermissions.Add("allowpublicaccess", allowpublicaccess ? "1" : "0");
            setPermissions.Add("allowpublicupload", allowpublicupload ? "1" : "0");
            setPermissions.Add("allowpublicviewonly", allowpublicviewonly ? "1" : "0");
            setPermissions.Add("allowpublicuploadonly", allowpublicuploadonly ? "1" : "0");
            string response;
            HttpProxy.HttpPost(m_ServerUrl + "/core/setallowpublicaccess", setPermissions, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);

            if (!Utility.parseCommand(responseSet, out message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates a share's settings and password in one call. Success is judged from the reply's
        /// tables, not through Utility.parseCommand.
        /// </summary>
        public bool updateShare(string shareid, string sharename, string sharelocation, string viewmode, string validityperiod, int sharesizelimit, int maxdownloads, bool hidenotification, string sharepassword, ref string message)
        {
            NameValueCollection updateShare = new NameValueCollection();
            updateShare.Add("shareid", shareid);
            updateShare.Add("sharename", sharename);
            updateShare.Add("sharelocation", sharelocation);
            updateShare.Add("viewmode", viewmode);
            // The numeric limits are sent in their plain decimal form, and validityperiod is
            // passed through as the caller formatted it.
            updateShare.Add("sharesizelimit", sharesizelimit.ToString());
            updateShare.Add("maxdownloads", maxdownloads.ToString());
            updateShare.Add("hidenotifications", hidenotification ? "1" : "0");
            updateShare.Add("sharepassword", sharepassword);
            updateShare.Add("validityperiod", validityperiod);
            string response;
            HttpProxy.HttpPost(m_ServerUrl + "/core/updateshare", updateShare, m_CookieString, out response);
            DataSet responseSet = Utility.XmlToDataSet(response);

            // Nothing is examined when the first table has no rows, and the method then returns
            // false.
            if (responseSet.Tables.Count > 0 && responseSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in responseSet.Tables[0].Rows)
                {
                    // The outer loop walks the first table's rows, and for each row every table in
                    // the reply is checked. The error text is read from that first-table row
                    // whenever a table named "meta" has an "error" column.
                    foreach (DataTable table in responseSet.Tables)
                    {
                        if (table.TableName == "meta" && table.Columns.Contains("error") && row["error"].ToString() != "")
                        {
                            message = row["error"].ToString();
                        }
                        // The first table named "share" that has any column ends the method with
                        // true. Any error text already stored in message stays there.
                        if (table.TableName == "share" && table.Columns.Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the share that already exists for a path and fills shareObj with the same
        /// parsing, password step and access lookup as quickShare. The two copies are separate, so
        /// a change to one does not reach the other.
        /// </summary>
        public bool GetShareForPath(string shareLocation, ref ShareDetail shareObj, ref string message)
        {
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("path", shareLocation);
            string responseStr;
            // The location is posted under the key "path", not "sharelocation" as in quickShare.
            HttpProxy.HttpPost(m_ServerUrl + "/core/getshareforpath", parameters, m_CookieString, out responseStr);

            DataSet responseSet = Utility.XmlToDataSet(responseStr);
            string IsPublicSecure = "";
            if (responseSet.Tables.Count > 0)
            {
                if (responseSet.Tables[0].TableName != "share")
                {
                    foreach (DataRow row in responseSet.Tables[0].Rows)
                    {
                        if (responseSet.Tables[0].Columns.Contains("message"))
                        {
                            message = row["message"].ToString();
                            // The log text is the same as in quickShare, so log entries do not
                            // tell the two lookups apart.
                            Logger.LogDebug("Quick Share Failed " + message);
                        }
                    }
                    return false;
                }
                if (responseSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in responseSet.Tables[0].Rows)
                    {
                        DataTable responseTable = responseSet.Tables[0];
                        if (responseSet.Tables[0].Columns.Contains("ispublicsecure"))
                        {
                            IsPublicSecure = row["ispublicsecure"].ToString();
                        }
                        if (responseSet.Tables[0].Columns.Contains("shareid"))
                        {
                            shareObj.ShareID = row["shareid"].ToString();
                        }
                        if (responseTable.Columns.Contains("sharename"))
                        {
                            shareObj.ShareName = row["sharename"].ToString();
                        }
                        if (responseTable.Columns.Contains("sharedobjname"))
                        {
                            shareObj.SharedObjectName = row["sharedobjname"].ToString();
                        }
                        if (responseTable.Columns.Contains("sharelocation"))
                        {
                            shareObj.ShareLocation = row["sharelocation"].ToString();
                        }
                        if (responseTable.Columns.Contains("shareurl"))
                        {
                            shareObj.ShareURL = row["shareurl"].ToString();
                        }
                        if (responseTable.Columns.Contains("allowpublicaccess"))
                        {
                            shareObj.AllowPublicAccess = row["allowpublicaccess"].ToString() == "1";
                        }
                        if (responseTable.Columns.Contains("validityperiod")
                            && Utility.IsDateTime(row["validityperiod"].ToString()))
                        {
                            shareObj.ValidityPeriod = Convert.ToDateTime(row["validityperiod"].ToString());
                        }
                        if (responseTable.Columns.Contains("sharesizelimit"))
                        {
                            shareObj.ShareSizeLimit = Convert.ToDouble(row["sharesizelimit"].ToString());
                        }
                        if (responseTable.Columns.Contains("hidenotifications"))
                        {
                            shareObj.HideNotifications = row["hidenotifications"].ToString() == "1";
                        }
                        if (responseTable.Columns.Contains("createddate")
                            && Utility.IsDateTime(row["createddate"].ToString()))
                        {
                            shareObj.CreatedOn = Convert.ToDateTime(row["createddate"].ToString());
                        }
                        if (responseTable.Columns.Contains("shareowner"))
                        {
                            shareObj.ShareOwner = row["shareowner"].ToString();
                        }
                        if (responseTable.Columns.Contains("allowpublicupload"))
                        {
                            shareObj.AllowPublicUpload = row["allowpublicupload"].ToString() == "1";
                        }
                        if (responseTable.Columns.Contains("allowpublicviewonly"))
                        {
                            shareObj.AllowPublicViewOnly = row["allowpublicviewonly"].ToString() == "1";
                        }
                        if (responseTable.Columns.Contains("allowpublicuploadonly"))
                        {
                            shareObj.AllowPublicUploadOnly = row["allowpublicuploadonly"].ToString() == "1";
                        }
                        if (responseTable.Columns.Contains("isdir"))
                        {
                            shareObj.IsDir = row["isdir"].ToString() == "1";
                        }
                        if (responseTable.Columns.Contains("defaultdisallowsharechange"))
                        {
                            shareObj.DefaultDisallowShareChange = row["defaultdisallowsharechange"].ToString() == "1";
                        }
                    }
                }
            }

            if (IsPublicSecure == "1")
            {
                shareObj.SharePassword = getSharePassword(shareObj.ShareID);
            }
            else
            {
                KeyValueData keyValueData = new KeyValueData();
                string shareLinkType = keyValueData.getKeyValue("sharetype");
                if (shareLinkType == "1")
                {
                    string genericPassword = Utility.GetRandomKey(8);
                    if (!setSharePassword(shareObj.ShareID, genericPassword))
                    {
                        shareObj.SharePassword = "";
                    }
                    else
                    {
                        shareObj.SharePassword = genericPassword;
                    }
                }
            }

            if (!shareObj.AllowPublicAccess)
            {
                shareObj.ShareUsers = getUserAccess(shareObj.ShareID);

                shareObj.ShareGroups = getGroupAccess(shareObj.ShareID);
            }

            if (shareObj.ShareID == null || shareObj.ShareID == "")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asynchronous lookup that returns raw ShareRecord objects instead of filling a
        /// ShareDetail. None of quickShare's password or access follow-up calls are made here.
        /// </summary>
        public async System.Threading.Tasks.Task<CallbackWithMetaAndRecords<ShareRecord>> GetShareForPathAsync(string remotepath)
        {
            CallbackWithMetaAndRecords<ShareRecord> cb = new CallbackWithMetaAndRecords<ShareRecord>();
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("path", remotepath);
            // HttpPostAsync takes the cookie string before the parameters, the reverse of the
            // synchronous HttpPost order.
            string responseStr = await HttpProxy.HttpPostAsync(m_ServerUrl + "/core/getshareforpath", m_CookieString, parameters);
            DataStore ds = new DataStore(Utility.XmlToDataSet(responseStr));
            int totalCount = ds.TotalCount;
            DataRecord metaRecord = ds.getMetaRecord();

            List<ShareRecord> shareList = new List<ShareRecord>();
            foreach (DataRecord r in ds.getRecords())
            {
                shareList.Add(new ShareRecord(r));
            }
            // The callback is marked complete with the total count, meta record and records before
            // being returned, so callers read the result from cb once the task finishes.
            cb.onComplete(totalCount, metaRecord, shareList, true);
            return cb;
        }

        /// <summary>
        /// Searches user profiles asynchronously, with pattern sent as "filter", and returns them
        /// through a completed callback built the same way as in GetShareForPathAsync.
        /// </summary>
        public async System.Threading.Tasks.Task<CallbackWithMetaAndRecords<ProfileRecord>> GetUserProfilesAsync(string pattern)
        {
            CallbackWithMetaAndRecords<ProfileRecord> cb = new CallbackWithMetaAndRecords<ProfileRecord>();
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("filter", pattern);
            string responseStr = await HttpProxy.HttpPostAsync(m_ServerUrl + "/core/searchprofiles", m_CookieString, parameters);
            DataStore ds = new DataStore(Utility.XmlToDataSet(responseStr));
            int totalCount = ds.TotalCount;
            DataRecord metaRecord = ds.getMetaRecord();

            List<ProfileRecord> profiles = new List<ProfileRecord>();
            foreach (DataRecord r in ds.getRecords())
            {
                profiles.Add(new ProfileRecord(r));
            }
            cb.onComplete(totalCount, metaRecord, profiles, true);
            return cb;

        }

        /// <summary>
        /// Synchronous profile search that returns only the list. The total count and meta record
        /// are read from the DataStore but not returned.
        /// </summary>
        public List<ProfileRecord> GetUserProfiles(string filter)
        {
            string responseStr = "";
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("filter", filter);
            // This overload of HttpPost takes no cookie argument, so m_CookieString is not sent
            // with this request.
            HttpProxy.HttpPost(m_ServerUrl + "/core/searchprofiles", parameters, out responseStr);
            DataStore ds = new DataStore(Utility.XmlToDataSet(responseStr));
            int totalCount = ds.TotalCount;
            DataRecord metaRecord = ds.getMetaRecord();

            List<ProfileRecord> profiles = new List<ProfileRecord>();
            foreach (DataRecord r in ds.getRecords())
            {
                profiles.Add(new ProfileRecord(r));
            }
            return profiles;
        }

    }
}
