/*
 * Downloads one file from the server to a local path in the background and reports the result
 * through the DownloadComplete event. DownloadFile builds the URL from the shared static server
 * URL and attaches the shared cookie collection. It also stores the remote path, local path and
 * name in the client's QueryString. The completion handler reads those values back from the sender
 * to build the event's FileDetail, and sets Success according to whether the async call reported
 * an error.
 */
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using Web = System.Web;

namespace ZENLANIX.Common.Proxy
{
    public class DownloadProxy
    {
        public event EventHandler<FileDownloadEventArgs> DownloadComplete;

        public void DownloadFile(string filePath, string fileName, string localPath)
        {
            // get the file
            string downloadQueryString = Business.Utility.ToQueryString(new NameValueCollection
            {
                {"filepath", Web.HttpUtility.UrlEncode(filePath)},
                {"filename", Web.HttpUtility.UrlEncode(fileName)},
                {"disposition", "attachment"}
            });
            string url = HttpProxy.StaticUrl + "/core/downloadfile" + downloadQueryString;
            WebClient client = new WebClient();
            Uri uri = new Uri(url);
            client.Headers.Add(HttpRequestHeader.Cookie, HttpProxy.cookieString(HttpProxy.TonidoCookieCollection));
            // These entries travel with the WebClient instance, which lets the completion handler
            // recover them from sender without keeping any fields on this class.
            client.QueryString.Add("remotepath", filePath);
            client.QueryString.Add("localpath", localPath);
            client.QueryString.Add("name", fileName);
            client.DownloadFileCompleted += Client_DownloadFileCompleted;
            // The call returns at once; the outcome arrives only through
            // Client_DownloadFileCompleted.
            client.DownloadFileAsync(uri, localPath);
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Copying the delegate to a local first means the null check and the invoke below act
            // on the same handler list.
            EventHandler<FileDownloadEventArgs> ev = DownloadComplete;
            FileDownloadEventArgs fdea = new FileDownloadEventArgs();
            string localPath = ((WebClient)sender).QueryString["localpath"];
            string remotePath = ((WebClient)sender).QueryString["remotepath"];
            string fileName = ((WebClient)sender).QueryString["name"];
            fdea.FileDetail = new FileDetail(localPath, remotePath, fileName);
            // Success starts true and is cleared only when the async call reported an error, in
            // which case the error's message is passed on.
            fdea.Success = true;
            if (e.Error != null)
            {
                fdea.Success = false;
                fdea.Message = e.Error.Message;
            }
            ev?.Invoke(this, fdea);
        }
    }
}
