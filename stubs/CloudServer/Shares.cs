// Stand-in for the remote file server: shares, their user and group access, groups, and the share URL a browser opens.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;

namespace CloudServer
{
    public partial class Server
    {
        private static readonly string[] Rights = { "read", "write", "sync", "share", "download", "disallowdelete" };

        private void AddShareRoutes()
        {
            Add("/app/websharepro/quickshare", false, QuickShare);
            Add("/core/getshareforpath", false, GetShareForPath);
            Add("/core/getsharepassword", true, GetSharePassword);
            Add("/core/updateshare", false, UpdateShare);
            Add("/core/deleteshare", true, (user, form, context) => Change(user, form, share => { m_State.Shares.Remove(share); return null; }));
            Add("/core/setallowpublicaccess", true, (user, form, context) => Change(user, form, share =>
            {
                share.AllowPublicAccess = form["allowpublicaccess"] == "1";
                share.AllowPublicUpload = form["allowpublicupload"] == "1";
                share.AllowPublicViewOnly = form["allowpublicviewonly"] == "1";
                share.AllowPublicUploadOnly = form["allowpublicuploadonly"] == "1";
                return null;
            }));
            Add("/core/getuseraccessforshare", false, (user, form, context) => AccessList(user, form, false));
            Add("/core/getgroupaccessforshare", false, (user, form, context) => AccessList(user, form, true));
            Add("/core/addusertoshare", true, (user, form, context) => Change(user, form, share => AddAccess(share.Users, form["userid"], null)));
            Add("/core/addgrouptoshare", true, (user, form, context) => Change(user, form, share => AddAccess(share.Groups, form["groupid"], m_Groups.Keys)));
            Add("/core/setuseraccessforshare", true, (user, form, context) => Change(user, form, share => SetAccess(share.Users, form["userid"], form)));
            Add("/core/setgroupaccessforshare", true, (user, form, context) => Change(user, form, share => SetAccess(share.Groups, form["groupid"], form)));
            Add("/core/deleteuserfromshare", true, (user, form, context) => Change(user, form, share => share.Users.RemoveAll(a => a.Name == form["userid"]) > 0 ? null : "No such user on the share"));
            Add("/core/deletegroupfromshare", true, (user, form, context) => Change(user, form, share => share.Groups.RemoveAll(a => a.Name == form["groupid"]) > 0 ? null : "No such group on the share"));
            Add("/core/searchgroups", false, SearchGroups);
        }

        private Share OwnShare(string user, string shareId)
        {
            return m_State.Shares.FirstOrDefault(s => s.Id == shareId && s.Owner == user);
        }

        private string ShareReply(Share s, HttpListenerContext context)
        {
            return new Xml("shares").Row("share", "shareid", s.Id, "sharename", s.Name, "sharedobjname", NameOf(s.Path), "sharelocation", s.Path,
                "shareurl", "http://" + context.Request.Url.Authority + "/url/" + s.Id, "shareowner", s.Owner,
                "allowpublicaccess", s.AllowPublicAccess ? "1" : "0", "allowpublicupload", s.AllowPublicUpload ? "1" : "0",
                "allowpublicviewonly", s.AllowPublicViewOnly ? "1" : "0", "allowpublicuploadonly", s.AllowPublicUploadOnly ? "1" : "0",
                "hidenotifications", s.HideNotifications ? "1" : "0", "isdir", IsDir(s.Path) ? "1" : "0", "defaultdisallowsharechange", "0",
                "ispublicsecure", s.Password != "" ? "1" : "0", "validityperiod", s.ValidityPeriod, "sharesizelimit", s.SizeLimit,
                "maxdownloads", s.MaxDownloads, "viewmode", s.ViewMode, "createddate", s.Created).ToString();
        }

        /// <summary>
        /// The share of the path, made on the first call.
        /// </summary>
        private string QuickShare(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["sharelocation"]);
            if (path == null || path == "" || Owner(path) != user || !(IsFile(path) || IsDir(path)))
                return Fail("Cannot share " + form["sharelocation"]);
            Share share = m_State.Shares.FirstOrDefault(s => s.Path == path);
            if (share == null)
            {
                share = new Share { Id = Guid.NewGuid().ToString("N").Substring(0, 10), Name = NameOf(path), Path = path, Owner = user, Created = Now() };
                m_State.Shares.Add(share);
            }
            return ShareReply(share, context);
        }

        private string GetShareForPath(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["path"]);
            Share share = m_State.Shares.FirstOrDefault(s => s.Path == path && (s.Owner == user || CanAccess(user, path, false)));
            return share == null ? Fail("No share for " + form["path"]) : ShareReply(share, context);
        }

        private string GetSharePassword(string user, NameValueCollection form, HttpListenerContext context)
        {
            Share share = OwnShare(user, form["shareid"]);
            return share == null ? Command(false, "Share not found") : Command(true, share.Password);
        }

        /// <summary>
        /// Sets the fields the call sends: only shareid and sharepassword, or every field of the
        /// share's settings.
        /// </summary>
        private string UpdateShare(string user, NameValueCollection form, HttpListenerContext context)
        {
            Share share = OwnShare(user, form["shareid"]);
            if (share == null)
                return Fail("Share not found");
            string location = Normalize(form["sharelocation"]);
            if (!string.IsNullOrEmpty(form["sharelocation"]) && location != share.Path)
            {
                if (location == null || location == "" || Owner(location) != user || !(IsFile(location) || IsDir(location)))
                    return Fail("Cannot share " + form["sharelocation"]);
                share.Path = location;
            }
            DateTime validity = DateTime.MinValue;
            int number;
            if (!string.IsNullOrEmpty(form["validityperiod"]) && !DateTime.TryParse(form["validityperiod"], out validity))
                return Fail("Invalid validity period " + form["validityperiod"]);
            if ((form["sharesizelimit"] != null && !int.TryParse(form["sharesizelimit"], out number)) || (form["maxdownloads"] != null && !int.TryParse(form["maxdownloads"], out number)))
                return Fail("Invalid number");
            if (!string.IsNullOrEmpty(form["sharename"]))
                share.Name = form["sharename"];
            if (form["validityperiod"] != null)
                share.ValidityPeriod = validity == DateTime.MinValue ? "" : validity.ToString("yyyy-MM-dd HH:mm:ss");
            share.SizeLimit = form["sharesizelimit"] ?? share.SizeLimit;
            share.MaxDownloads = form["maxdownloads"] ?? share.MaxDownloads;
            share.ViewMode = form["viewmode"] ?? share.ViewMode;
            share.HideNotifications = form["hidenotifications"] != null ? form["hidenotifications"] == "1" : share.HideNotifications;
            share.Password = form["sharepassword"] ?? share.Password;
            return ShareReply(share, context);
        }

        /// <summary>
        /// A change of one of the user's shares; change answers null, or the message of a failure.
        /// </summary>
        private string Change(string user, NameValueCollection form, Func<Share, string> change)
        {
            Share share = OwnShare(user, form["shareid"]);
            if (share == null)
                return Command(false, "Share not found");
            string failure = change(share);
            return Command(failure == null, failure ?? "Share updated");
        }

        private static string AddAccess(List<ShareAccess> list, string name, IEnumerable<string> known)
        {
            if (string.IsNullOrEmpty(name) || (known != null && !known.Contains(name)))
                return "Unknown user or group " + name;
            if (list.Any(a => a.Name == name))
                return name + " is already on the share";
            list.Add(new ShareAccess { Name = name, Rights = { "read", "download" } });
            return null;
        }

        private static string SetAccess(List<ShareAccess> list, string name, NameValueCollection form)
        {
            ShareAccess access = list.FirstOrDefault(a => a.Name == name);
            if (access == null)
                return "No such user or group on the share";
            foreach (string right in Rights.Where(r => form[r] != null))
            {
                access.Rights.Remove(right);
                if (form[right] == "true")
                    access.Rights.Add(right);
            }
            return null;
        }

        private string AccessList(string user, NameValueCollection form, bool groups)
        {
            Share share = OwnShare(user, form["shareid"]);
            if (share == null)
                return Fail("Share not found");
            Xml reply = new Xml(groups ? "groups" : "users").Row("meta", "total", (groups ? share.Groups : share.Users).Count.ToString());
            foreach (ShareAccess a in groups ? share.Groups : share.Users)
            {
                List<string> row = groups ? new List<string> { "groupname", a.Name, "groupid", a.Name } : new List<string> { "name", a.Name };
                foreach (string right in Rights)
                    row.AddRange(new[] { right, a.Rights.Contains(right) ? "true" : "false" });
                reply.Row(groups ? "group" : "user", row.ToArray());
            }
            return reply.ToString();
        }

        private string SearchGroups(string user, NameValueCollection form, HttpListenerContext context)
        {
            Xml reply = new Xml("groups").Row("meta", "total", m_Groups.Count.ToString());
            foreach (string group in m_Groups.Keys)
                reply.Row("group", "groupid", group, "groupname", group);
            return reply.ToString();
        }

        /// <summary>
        /// GET /url/&lt;shareid&gt;[/path in a shared folder][?password=]: the file, or a plain listing
        /// of the folder. Shares without public access need a session of the owner or of a user
        /// or group on the share.
        /// </summary>
        private void OpenShareUrl(string user, string rest, NameValueCollection query, HttpListenerResponse response)
        {
            string[] parts = rest.Split(new[] { '/' }, 2);
            Share share = m_State.Shares.FirstOrDefault(s => s.Id == parts[0]);
            string path = share == null ? null : Normalize(share.Path + "/" + WebUtility.UrlDecode(parts.Length > 1 ? parts[1] : ""));
            DateTime validity;
            if (path == null || !Under(path, share.Path) || !(IsFile(path) || IsDir(path)))
                SendText(response, 404, "No such share");
            else if (DateTime.TryParse(share.ValidityPeriod, out validity) && validity < DateTime.Now)
                SendText(response, 410, "The share has expired");
            else if (!share.AllowPublicAccess && !(user == share.Owner || CanAccess(user ?? "", path, false)))
                SendText(response, 403, "Log in as a user of the share");
            else if (share.AllowPublicAccess && share.Password != "" && query["password"] != share.Password)
                SendText(response, 401, "The share needs its password: add ?password=... to the URL");
            else if (IsFile(path))
                SendFile(response, path);
            else
            {
                StringBuilder html = new StringBuilder("<html><body><h3>" + WebUtility.HtmlEncode(NameOf(path)) + "</h3><ul>");
                string suffix = query["password"] != null ? "?password=" + WebUtility.UrlEncode(query["password"]) : "";
                foreach (string child in System.IO.Directory.GetFileSystemEntries(Disk(path)).Select(System.IO.Path.GetFileName).OrderBy(n => n))
                {
                    string link = "/url/" + share.Id + (path + "/" + child).Substring(share.Path.Length);
                    html.Append("<li><a href=\"" + WebUtility.HtmlEncode(Uri.EscapeUriString(link) + suffix) + "\">" + WebUtility.HtmlEncode(child) + "</a></li>");
                }
                Send(response, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html.Append("</ul></body></html>").ToString()));
            }
        }
    }
}
