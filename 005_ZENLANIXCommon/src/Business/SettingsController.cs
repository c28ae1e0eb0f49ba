/*
 * Routes settings reads and writes to one of three singleton settings stores, chosen by the client
 * application type fixed at construction. GetSettings reads from the Sync, Drive or Outlook store.
 * Writing, deleting, clearing account data and Rmc import or export reach the Outlook store only
 * for Office and Outlook clients. For other client types those calls do nothing, and the export
 * returns an empty string.
 */
using ZENLANIX.Common.Schema;

namespace ZENLANIX.Common.Business
{
    class SettingsController
    {
        /// <summary>
        /// Set once by the constructor; every method below branches on it.
        /// </summary>
        ClientApplicationType m_clientApplicationType;

        public SettingsController(ClientApplicationType type)
        {
            m_clientApplicationType = type;
        }

        public Settings GetSettings()
        {
            // Any type other than SyncClient or DriveClient falls through to the Outlook store,
            // OfficeClient included.
            if (m_clientApplicationType == ClientApplicationType.SyncClient)
            {
                return SettingsSync.Instance.Setting;
            }
            else if (m_clientApplicationType == ClientApplicationType.DriveClient)
            {
                return SettingsDrive.Instance.Setting;
            }
            else
            {
                return SettingsOutlook.Instance.Setting;
            }
        }

        public void SetSettings(Settings setting)
        {
            // Sync and Drive clients pass neither test, so the call returns without writing
            // anything.
            if (m_clientApplicationType == ClientApplicationType.OfficeClient ||
                m_clientApplicationType == ClientApplicationType.OutlookClient)
            {
                SettingsOutlook.Instance.SetSettings(setting);
            }
        }

        public void DeleteSettings()
        {
            if (m_clientApplicationType == ClientApplicationType.OfficeClient ||
                m_clientApplicationType == ClientApplicationType.OutlookClient)
            {
                SettingsOutlook.Instance.DeleteSettings();
            }
        }

        public void ClearAccountSettings()
        {
            if (m_clientApplicationType == ClientApplicationType.OfficeClient ||
                m_clientApplicationType == ClientApplicationType.OutlookClient)
            {
                SettingsOutlook.Instance.ClearAccountSettings();
            }
        }

        public void LoadRmcSettings(string xmldata)
        {
            // No braces: the single following statement is the whole body of the if.
            if ((m_clientApplicationType == ClientApplicationType.OfficeClient) ||
                (m_clientApplicationType == ClientApplicationType.OutlookClient))
                SettingsOutlook.Instance.LoadRmcSettings(xmldata);
        }

        public string ExportRmcSettings()
        {
            // Other client types get an empty string rather than null, so callers need no null
            // check.
            if ((m_clientApplicationType == ClientApplicationType.OfficeClient) ||
                (m_clientApplicationType == ClientApplicationType.OutlookClient))
                return SettingsOutlook.Instance.ExportRmcSettings();
            else
                return string.Empty;
        }
    }
}
