/*
 * Changes the mail item the user is composing in Outlook, either in the active inspector window or
 * in the inline reply shown inside the active explorer. The two attachment methods replace the
 * last attachment when its file name equals the normalized name of the new file, then add the file
 * and save the item, with OutlookItemEvents.DisableEvents set to true until a finally block resets
 * it. The two text methods insert a message into the body: the inspector variant picks HTML or
 * plain text by editor type and top or bottom placement from settings, and the inline variant
 * always prepends. COM objects obtained along the way are released with Marshal.ReleaseComObject,
 * and failures inside the try blocks are logged to Logger instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Schema;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace FC_Outlook_AddIn.Library
{
    public class EmailManager
    {
        public static void AddAttachment(string localFilePath)
        {
            try
            {
                // Disable events for Outlook while we change the attachments.
                // We reset the value to false at the end of this method.
                OutlookItemEvents.DisableEvents = true;

                // ActiveInspector returns null when no item window is open; nothing is attached
                // then, but the finally block still turns events back on.
                Outlook.Inspector activeInspector = AddinModule.CurrentInstance.OutlookApp.ActiveInspector();
                // The name is normalized so that it compares against the FileName Outlook reports
                // for an attachment that was added earlier from the same path.
                string nameToMatch = Utility.Normalize(System.IO.Path.GetFileName(localFilePath));

                if (activeInspector != null)
                {
                    Outlook.MailItem mailItem = activeInspector.CurrentItem as Outlook.MailItem;
                    if (mailItem != null)
                    {
                        Outlook.Attachments old = mailItem.Attachments;
                        if (old.Count > 0)
                        {
                            // Outlook collections are 1-based, so Count is the index of the last
                            // attachment; with 3 attachments, old[3] is the last.
                            int lastIndex = old.Count;
                            Outlook.Attachment att = old[lastIndex];
                            // Only the last attachment is compared, so attaching the same file
                            // twice in a row replaces it instead of adding a duplicate, while an
                            // earlier attachment with the same name is kept.
                            if (att != null &&
                                att.FileName == nameToMatch)
                            {
                                old.Remove(lastIndex);
                            }

                            if (att != null)
                            {
                                Marshal.ReleaseComObject(att);
                            }
                        }

                        // Type.Missing lets Outlook use its defaults for the source type, position
                        // and display name; Save then writes the changed item.
                        Outlook.Attachment newAttach = old.Add(localFilePath, Type.Missing, Type.Missing, Type.Missing);
                        mailItem.Save();

                        if (newAttach != null)
                        {
                            Marshal.ReleaseComObject(newAttach);
                        }

                        if (old != null)
                        {
                            Marshal.ReleaseComObject(old);
                        }

                        Marshal.ReleaseComObject(mailItem);
                    }

                    Marshal.ReleaseComObject(activeInspector);
                }
            }
            catch (System.Exception e)
            {
                Logger.LogError(e.ToString());
            }
            finally
            {
                // Because this is in finally, events are re-enabled even when an exception was
                // caught and logged above.
                OutlookItemEvents.DisableEvents = false;
            }
        }

        public static void AppendTextToEmail(string message)
        {
            Outlook.Inspector activeInspector = AddinModule.CurrentInstance.OutlookApp.ActiveInspector();
            if (activeInspector != null)
            {
                try
                {
                    // The direct cast throws when the open item is not a mail item, for example an
                    // appointment, and the outer catch logs that instead of the method failing.
                    Outlook.MailItem mailItem = (Microsoft.Office.Interop.Outlook.MailItem)activeInspector.CurrentItem;
                    if (mailItem != null)
                    {
                        try
                        {
                            // Settings are read again on each call, so a changed insertion point
                            // takes effect on the next insert.
                            ZENLANIX.Common.Schema.Settings settings = new SettingsManager().GetSettings();
                            // The HTML and Word editors both work through HTMLBody, so the two
                            // branches build the same markup.
                            if (activeInspector.EditorType == Outlook.OlEditorType.olEditorHTML)
                            {
                                // Any InsertionPoint other than exactly "top", including null,
                                // falls through to appending at the end.
                                if (settings.EmailSetting.InsertionPoint == "top")
                                {
                                    // For a body "<p>Hi</p>" and message "X", the result is
                                    // "<br/>X<br/><p>Hi</p>".
                                    mailItem.HTMLBody = "<br/>" + message + "<br/>" + mailItem.HTMLBody;
                                }
                                else
                                {
                                    // Each += reads HTMLBody from the item and writes the whole
                                    // body back, so appending takes two full round trips.
                                    mailItem.HTMLBody += "<br/>";
                                    mailItem.HTMLBody += message;
                                }
                            }
                            else if (activeInspector.EditorType == Outlook.OlEditorType.olEditorWord)
                            {
                                if (settings.EmailSetting.InsertionPoint == "top")
                                {
                                    mailItem.HTMLBody = "<br/>" + message + "<br/>" + mailItem.HTMLBody;
                                }
                                else
                                {
                                    mailItem.HTMLBody += "<br/>";
                                    mailItem.HTMLBody += message;
                                }
                            }
                            else
                            {
                                // plain text
                                if (settings.EmailSetting.InsertionPoint == "top")
                                {
                                    // Plain text uses Environment.NewLine where the HTML branches
                                    // use <br/>.
                                    mailItem.Body = Environment.NewLine + message + Environment.NewLine + mailItem.Body;
                                }
                                else
                                {
                                    mailItem.Body += Environment.NewLine;
                                    mailItem.Body += message;
                                }
                            }
                        }
                        finally
                        {
                            // This inner finally releases the mail item even when setting the body
                            // throws, before the outer catch logs the error.
                            Marshal.ReleaseComObject(mailItem);
                            mailItem = null;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                finally
                {
                    Marshal.ReleaseComObject(activeInspector);
                    activeInspector = null;
                }
            }
        }

        /// <summary>
        /// Returns false only when an explorer is open but has no inline response; it returns true
        /// when there is no explorer or when an exception was caught and logged.
        /// </summary>
        internal static bool AppendTextToResponseItem(string message)
        {
            bool retVal = true;

            Outlook.Explorer activeExplorer = AddinModule.CurrentInstance.OutlookApp.ActiveExplorer();
            if (activeExplorer != null)
            {
                try
                {
                    // ActiveInlineResponse is read through a late-bound reflection call on the
                    // explorer's runtime type; the "as" cast gives null when nothing is returned
                    // or the item is not a MailItem.
                    Outlook.MailItem activeInlineResponse = activeExplorer.GetType().InvokeMember("ActiveInlineResponse", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, activeExplorer, null) as Outlook.MailItem;
                    if (activeInlineResponse != null)
                    {
                        try
                        {
                            // Unlike AppendTextToEmail, this ignores the insertion setting and the
                            // editor type, always prepending with Environment.NewLine inside
                            // HTMLBody.
                            activeInlineResponse.HTMLBody = Environment.NewLine + message + Environment.NewLine + activeInlineResponse.HTMLBody;
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(activeInlineResponse);
                            activeInlineResponse = null;
                        }
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                catch (System.Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                finally
                {
                    Marshal.ReleaseComObject(activeExplorer);
                    activeExplorer = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Follows the same steps as AddAttachment, but on the inline reply shown in the explorer
        /// instead of an inspector window.
        /// </summary>
        internal static void AddAttachmentToResponseItem(string localPath)
        {
            try
            {
                // Disable Outlook events
                OutlookItemEvents.DisableEvents = true;

                Outlook.Explorer activeExplorer = AddinModule.CurrentInstance.OutlookApp.ActiveExplorer();
                string nameToMatch = Utility.Normalize(System.IO.Path.GetFileName(localPath));

                if (activeExplorer != null)
                {
                    // Read the same late-bound way as in AppendTextToResponseItem; when there is
                    // no inline reply, only the explorer is released.
                    Outlook.MailItem activeInlineResponse = activeExplorer.GetType().InvokeMember("ActiveInlineResponse", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, activeExplorer, null) as Outlook.MailItem;
                    if (activeInlineResponse != null)
                    {
                        Outlook.Attachments old = activeInlineResponse.Attachments;
                        if (old.Count > 0)
                        {
                            int lastIndex = old.Count;
                            Outlook.Attachment att = old[lastIndex];
                            if (att != null &&
                                att.FileName == nameToMatch)
                            {
                                old.Remove(lastIndex);
                            }

                            if (att != null)
                            {
                                Marshal.ReleaseComObject(att);
                            }
                        }

                        Outlook.Attachment newAttach = old.Add(localPath, Type.Missing, Type.Missing, Type.Missing);
                        activeInlineResponse.Save();

                        if (newAttach != null)
                        {
                            Marshal.ReleaseComObject(newAttach);
                        }

                        if (old != null)
                        {
                            Marshal.ReleaseComObject(old);
                        }

                        Marshal.ReleaseComObject(activeInlineResponse);
                        
                    }

                    Marshal.ReleaseComObject(activeExplorer);
                }
            }
            catch (System.Exception e)
            {
                Logger.LogError(e.ToString());
            }
            finally
            {
                OutlookItemEvents.DisableEvents = false;
            }
        }
    }
}
