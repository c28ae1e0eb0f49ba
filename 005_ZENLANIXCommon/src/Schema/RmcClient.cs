/*
 * Keeps the remote management commands fetched for this client in one lazily created, process-wide
 * instance and answers questions about them. DoRmcCommandCheck is the entry point. It does nothing
 * while commands are still pending, or while the last check time saved in key-value storage is at
 * most 30 minutes old. Otherwise it fetches commands, acknowledges them in a single call, and
 * saves the new check time. Callers then query the list through the flag properties or GetMessage,
 * and remove handled entries with ClearPendingCommand or ClearPendingRmcCommands.
 */
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using System;
using System.Collections.Generic;

namespace ZENLANIX.Common.Schema
{
    public class RmcClient
    {
        private List<RmcCommandRecord> m_PendingRmcCommands = new List<RmcCommandRecord>();
        private RmcClient() { }

        /// <summary>
        /// volatile lets the double-checked lock in Instance see a fully built object on other
        /// threads.
        /// </summary>
        private static volatile RmcClient instance;
        private static object syncRoot = new Object();

        public static RmcClient Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // This second check inside the lock stops two threads that both saw null
                        // from each creating an instance.
                        if (instance == null)
                            instance = new RmcClient();
                    }
                }

                return instance;
            }
        }

        public void DoRmcCommandCheck(string userId, string clientId)
        {
            // A new fetch happens only after callers have emptied the pending list.
            if (this.m_PendingRmcCommands.Count > 0)
            {
                return;
            }

            KeyValueData keyValueData = new KeyValueData();
            string lastRmcCommandCheck = keyValueData.getKeyValue("lastrmccommandcheck");
            if (null != lastRmcCommandCheck)
            {
                // The saved time is written with DateTime.Now.ToString() and parsed back with
                // Convert.ToDateTime. For example, a check at 10:00 makes every call up to 10:30
                // return here.
                DateTime lastCheck = Convert.ToDateTime(lastRmcCommandCheck);
                if ((DateTime.Now - lastCheck).TotalMinutes <= 30)
                {
                    return;
                }
            }

            // This fetch is synchronous; records are appended only when TotalRecords is positive.
            CallbackWithMetaAndRecords<RmcCommandRecord> cb = RmcProxy.GetRmcCommands(userId, clientId);
            if (cb.TotalRecords > 0)
            {
                foreach (var record in cb.Records)
                {
                    this.m_PendingRmcCommands.Add(record);
                }
            }

            // The list was empty on entry, so anything in it now came from this fetch and is
            // acknowledged.
            if (this.m_PendingRmcCommands.Count > 0)
            {
                this.AckRmcCommand(clientId);
            }
            // The check time is saved even when nothing was fetched, so the next fetch waits
            // another 30 minutes either way.
            KeyValueData keyValuePairData = new KeyValueData();
            keyValuePairData.upsertKeyValue("lastrmccommandcheck", DateTime.Now.ToString());
        }

        /// <summary>
        /// Returns the message of the first command whose remote command id matches, or an empty
        /// string when none match.
        /// </summary>
        public string GetMessage(string commandId)
        {
            foreach (RmcCommandRecord command in this.m_PendingRmcCommands)
            {
                if (command.getRemoteCommandId() == commandId)
                {
                    return command.getMessage();
                }
            }

            return "";
        }

        public bool IsRemoteWipeAndAbortLoginIssued
        {
            get
            {
                foreach (RmcCommandRecord command in this.m_PendingRmcCommands)
                {
                    if (command.getRemoteCommandId() == RmcCommandCode.REMOTE_WIPE_AND_ABORT_LOGIN)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsBlockLoginIssued
        {
            get
            {
                foreach (RmcCommandRecord command in this.m_PendingRmcCommands)
                {
                    if (command.getRemoteCommandId() == RmcCommandCode.BLOCK_LOGIN)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The setter replaces the list object itself, so a caller still holding the old list no
        /// longer sees changes made here.
        /// </summary>
        public List<RmcCommandRecord> Commands
        {
            get { return this.m_PendingRmcCommands; }
            set { this.m_PendingRmcCommands = value; }
        }

        public void ClearPendingRmcCommands()
        {
            this.m_PendingRmcCommands.Clear();
        }

        /// <summary>
        /// Only the first matching entry is removed. Returning straight after Remove keeps the
        /// foreach from going on over a list that has just changed.
        /// </summary>
        public void ClearPendingCommand(string commandId)
        {
            foreach (RmcCommandRecord command in this.m_PendingRmcCommands)
            {
                if (command.getRemoteCommandId() == commandId)
                {
                    this.m_PendingRmcCommands.Remove(command);
                    return;
                }
            }
        }

        /// <summary>
        /// The storage key depends on the add-in type: "outlook-guid" for Outlook, "office-guid"
        /// for every other type.
        /// </summary>
        public string ClientID
        {
            get
            {
                KeyValueData keyValueData = new KeyValueData();
                string addinguidkey = "outlook-guid";

                if (AddinType.Outlook != AppConfig.AddinType)
                {
                    addinguidkey = "office-guid";
                }

                return keyValueData.getKeyValue(addinguidkey);
            }
        }

        private void AckRmcCommand(string clientID)
        {
            // Each id is followed by '#'. For example, ids 4 and 7 give "4#7#".
            string commandIds = "";
            if (this.m_PendingRmcCommands.Count > 0)
            {
                foreach (var command in this.m_PendingRmcCommands)
                {
                    commandIds = commandIds + command.getId() + "#";
                }

                // The async acknowledgement is not awaited, so DoRmcCommandCheck goes on without
                // waiting for it.
                RmcProxy.AckRmcCommandsAsync(clientID, commandIds);
            }
        }

        public void DoRemoteWipe()
        {
            if (AppConfig.AddinType == AddinType.Office)
            {
                new SettingsManager().DeleteSettings();
            }

            new SettingsManager().DeleteSettings();
        }

        public void BlockLogin()
        {
            Logger.LogDebug("Block Login Issued");

            // log out and clear password
            UserProxy.LogOut();
            var settingsManager = new SettingsManager();
            var settings = settingsManager.GetSettings();
            settings.Password = "";
            settings.CookieString = "";
            settingsManager.SetSettings(settings);
        }

        public void SendLogs(string userid, string clientid)
        {

        }
    }
}
