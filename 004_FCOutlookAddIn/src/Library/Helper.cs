/*
 * Builds the share-link text placed into emails and picks icon bitmaps by file extension.
 * FormatShareLink wraps the URL in an anchor tag unless the open inspector uses a plain-text
 * editor. It then returns either a fixed message or the "sharetext" template from KeyValueData
 * with its placeholders replaced. GetIconResource lowercases the extension and checks the audio,
 * video and picture lists before a series of prefix tests, falling back to the generic file icon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using ZENLANIX.Common;
using ZENLANIX.Common.Business;
using Telerik.WinControls.UI;
using FC_Outlook_AddIn.Forms;
using ZENLANIX.Common.Data;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace FC_Outlook_AddIn.Library
{
    public class Helper
    {
       
        public static String FormatShareLink(String fileName, String shareUrlRaw, string sharePassword)
        {
            String strHref = "";
            Outlook.Inspector activeInspector = AddinModule.CurrentInstance.OutlookApp.ActiveInspector();

            // An open inspector that uses neither the HTML nor the Word editor gets the plain URL.
            // With no inspector, HTML is assumed.
            if (activeInspector != null)
            {
                Outlook.OlEditorType et = activeInspector.EditorType;
                if (et == Outlook.OlEditorType.olEditorHTML || et == Outlook.OlEditorType.olEditorWord)
                {
                    strHref = String.Format("<a href='{0}'>{1}</a>", shareUrlRaw, shareUrlRaw);
                }
                else
                {
                    strHref = shareUrlRaw;
                }
            }
            else
            {
                strHref = String.Format("<a href='{0}'>{1}</a>", shareUrlRaw, shareUrlRaw);
            }

            KeyValueData keyValueData = new KeyValueData();
            // The template is looked up on every call; a null or empty value selects the built-in
            // message below.
            String shareText = keyValueData.getKeyValue("sharetext");

            if (shareText == null || shareText == "")
            {
                if (sharePassword == null || sharePassword == "")
                {
                    // For "a.pdf" with no password, this gives "Attachment: a.pdf<br/>Download
                    // link: " followed by the link.
                    return String.Format("Attachment: {0}<br/>Download link: {1}", fileName, strHref);
                }
                else
                {
                    return String.Format("Attachment: {0}<br/>Download link: {1}<br/>Password:{2}",
                        fileName, strHref, sharePassword);
                }
            }
            else
            {
                // #url# gets the link as formatted above, anchor or plain, while #url_link# always
                // gets the raw URL; replacing #url# first leaves #url_link# untouched because its
                // text does not contain "#url#".
                shareText = shareText.Replace("#filename#", fileName);
                shareText = shareText.Replace("#url#", strHref);
                shareText = shareText.Replace("#url_link#", shareUrlRaw);
                if (sharePassword == null || sharePassword == "")
                {
                    // With no password the placeholder is removed entirely; with password "p", a
                    // template "Get #filename# #password#" becomes "Get a.pdf Password: p".
                    shareText = shareText.Replace("#password#", "");
                }
                else
                {
                    shareText = shareText.Replace("#password#", "Password: " + sharePassword);
                }

                return shareText;
            }
        
        }

        public static Bitmap GetIconResource(String fileName, string type)
        {
            if (type == "dir")
            {
                return Properties.Resources.folder;
            }

            // LastIndexOf gives -1 when there is no dot, so +1 starts at 0 and the whole name
            // becomes the extension; "README" becomes "readme" and ends at the generic file icon.
            string ext = fileName.Substring(fileName.LastIndexOf(".") + 1).ToLower();
            List<String> audio = new List<string>();
            audio.Add("mp3");
            audio.Add("flac");
            audio.Add("ogg");
            audio.Add("wav");
            audio.Add("wma");

            List<String> video = new List<string>() { "mp4", "mov" };
            List<String> pic = new List<string>() { "jpg", "jpeg", "gif", "png", "bmp" };
            if (audio.Contains(ext))
            {
                return Properties.Resources.audio;
            }
            if (video.Contains(ext))
            {
                return Properties.Resources.video;
            }
            if (pic.Contains(ext))
            {
                return Properties.Resources.pic;
            }
            // Prefix tests let longer extensions match too, so "docx", "xlsx" and "pptx" get the
            // doc, xls and ppt icons.
            if (ext.StartsWith("doc"))
            {
                return Properties.Resources.doc;
            }
            if (ext.StartsWith("xls"))
            {
                return Properties.Resources.xls;
            }
            if (ext.StartsWith("ppt"))
            {
                return Properties.Resources.ppt;
            }
            if (ext.StartsWith("txt"))
            {
                return Properties.Resources.file;
            }
            if (ext.StartsWith("pdf"))
            {
                return Properties.Resources.pdf;
            }
            if (ext.StartsWith("zip"))
            {
                return Properties.Resources.zip;
            }
            if (ext.StartsWith("csv"))
            {
                return Properties.Resources.csv;
            }


            return Properties.Resources.file;
        }

        
    }
}
