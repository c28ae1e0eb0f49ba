/*
 * Fetches remote management commands for a user and client from the server, at most once every 30
 * minutes, and acknowledges any that arrive. The constructor does the whole exchange.
 * getRMCCommands builds the message text, sets the block and wipe flags and collects command rids;
 * ackRmcCommand then posts the rids back. Callers read DisplayMessage, IsBlocked and RemoteWipe
 * afterwards and may call processRemoteWipe to remove local data.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Xml;


namespace ZENLANIX.Office.Common
{
    public class RmcClient
    {
        /// <summary>
        /// Holds the rids of all received commands, each followed by '#', for example "12#15#"; it
        /// is sent as-is in the acknowledgement.
        /// </summary>
        private string m_RmcRids;
        private bool m_Blocked;
        private bool m_RemoteWipe;
        private int m_totalCommands;
        private string m_displayMessage = "";

        public RmcClient(string userid, string clientid)
        {
            getRMCCommands(userid, clientid);
            if (m_totalCommands > 0)
            {
                ackRmcCommand();
            }
        }

        public String DisplayMessage { get { return m_displayMessage;  } }

        public Boolean IsBlocked { get { return m_Blocked;  } }

        public Boolean RemoteWipe { get { return m_RemoteWipe; } }

        /// <summary>
        /// Reads the stored client id from the keystore: under outlook-guid when APPFOLDERNAME
        /// matches the Outlook add-in folder name in any case, under office-guid otherwise. Returns
        /// null if nothing is stored.
        /// </summary>
        private String ClientID {
            get {
                KeyValueData kv = new KeyValueData();
                if (Utility.APPFOLDERNAME.ToLower() == "filecloudoutlookaddin")
                {
                    return kv.getKeyValue("outlook-guid");
                }
                return kv.getKeyValue("office-guid");
            }
        }

        public void getRMCCommands(string userid, string clientid)
        {
            // A null or empty user or client id skips the request and leaves no commands, so the
            // constructor sends no acknowledgement.
            if ((userid == null)
                || (clientid == null)
                || (userid == "")
                || (clientid == "")
                )
            {
                return;
            }

            KeyValueData kv = new KeyValueData();
            string lastrmccheck = kv.getKeyValue("lastrmccommandcheck");
            // The last check time is stored with DateTime.Now.ToString() and read back with
            // Convert.ToDateTime. If it is 30 minutes old or less, the server is not asked: after
            // a check at 10:00, a call at 10:20 returns here and one at 10:31 proceeds.
            if (lastrmccheck != null)
            {
                DateTime lastRMC = Convert.ToDateTime(lastrmccheck);
                TimeSpan span = DateTime.Now - lastRMC;
                
                if (span.TotalMinutes <= 30)
                {
                    return;
                }
            }
            string response = "";
            NameValueCollection postdata = new NameValueCollection();
            postdata.Add("userid", userid);
            postdata.Add("remote_client_id", clientid);
            HttpPostCaller caller = new HttpPostCaller(HttpManager.HttpPost);
            IAsyncResult result = caller.BeginInvoke(HttpManager.STATICURL + "/core/getrmccommands", postdata, out response, null, null);
            caller.EndInvoke(out response, result);


            XmlDocument resdoc = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities. An empty
            // or non-XML response makes LoadXml throw, and nothing in this class catches it.
            resdoc.XmlResolver = null;
            resdoc.LoadXml(response);
            foreach (XmlNode rmcNode in resdoc.SelectNodes("//rmc_commands/rmc_command"))
            {
                string rmcRid = rmcNode.SelectSingleNode("rid").InnerText;
                string commandId = rmcNode.SelectSingleNode("remote_command_id").InnerText;
                if (commandId == "10000")   // display message
                {
                    m_displayMessage = m_displayMessage + rmcNode.SelectSingleNode("message").InnerText + Environment.NewLine; 
                }
                else if (commandId == "10001")   // wipe local tonido data
                {
                    m_RemoteWipe = true;
                    m_displayMessage = m_displayMessage + rmcNode.SelectSingleNode("message").InnerText + Environment.NewLine; 
                }
                else if (commandId == "10002")   // block tonido
                {
                    m_Blocked = true;
                    m_displayMessage = m_displayMessage + rmcNode.SelectSingleNode("message").InnerText + Environment.NewLine; 
                }

                // Every command, including ids not handled above, is counted and its rid recorded
                // so it gets acknowledged.
                m_RmcRids = m_RmcRids + rmcRid + "#";
                m_totalCommands++;
            }
            // The check time is saved only when neither block nor wipe arrived, so after either of
            // those the next call queries the server again instead of waiting 30 minutes.
            if ((!m_Blocked)
                && !(m_RemoteWipe))
            {
                kv.upsertKeyValue("lastrmccommandcheck", DateTime.Now.ToString());
            }
        }

        private void ackRmcCommand()
        {
            string response = "";
            NameValueCollection postdata = new NameValueCollection();
            postdata.Add("command_rids", m_RmcRids);
            HttpPostCaller caller = new HttpPostCaller(HttpManager.HttpPost);
            IAsyncResult result = caller.BeginInvoke(HttpManager.STATICURL + "/core/ackrmccommands", postdata, out response, null, null);

            caller.EndInvoke(out response, result);
        }

        /// <summary>
        /// "outlook" is tested first, so a name containing both words only deletes settings. A name
        /// containing "office" also deletes the temp folder, and any other name does nothing.
        /// </summary>
        public void processRemoteWipe(string pluginName)
        {
            if (pluginName.ToLower().Contains("outlook"))
            {
                Utility.DeleteSettings();
            }
            else if (pluginName.ToLower().Contains("office"))
            {
                Utility.DeleteSettings();
                bool done = true;
                Utility.DeleteTempFolder(ref done);

            }
        }



    }
}
