/*
 * Wraps a DataRecord of drive-client settings and returns each setting by field name. Names,
 * language and SSL or API levels come back as strings; the lock and helper flags go through
 * DataRecord's getAsBoolean. It matches SettingsSyncRecord field for field, except that
 * GetUsername reads "profilename" where the sync record reads "profile".
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class SettingsDriveRecord
    {
        protected DataRecord m_record;

        public SettingsDriveRecord(DataRecord record)
        {
            m_record = record;
        }
        
        public DataRecord getDataRecord()
        {
            return m_record;
        }

        public String GetTeamFolderDisplayName()
        {
            return m_record.getAsString("teamfolderdisplayname");
        }

        public String GetTeamFolderUsername()
        {
            return m_record.getAsString("teamfolderusername");
        }

        public String GetNetworkfolderDisplayName()
        {
            return m_record.getAsString("networkfolderdisplayname");
        }
        
        public bool GetDefaultLockStatus()
        {
            return m_record.getAsBoolean("defaultlockstatus");
        }

        public bool GetDefaultReadLockStatus()
        {
            return m_record.getAsBoolean("defaultreadlockstatus");
        }

        public bool GetDisableOfficeHelper()
        {
            return m_record.getAsBoolean("disableofficehelper");
        }

        public String GetLanguage()
        {
            return m_record.getAsString("language");
        }

        /// <summary>
        /// SSL level and SSL verify come back as raw text; nothing here maps them to other values.
        /// </summary>
        public String GetSslLevel()
        {
            return m_record.getAsString("ssllevel");
        }

        public String GetSslVerify()
        {
            return m_record.getAsString("sslverify");
        }

        public String GetApiLevel()
        {
            return m_record.getAsString("apilevel");
        }

        /// <summary>
        /// The cookie text is held in the field named "extra".
        /// </summary>
        public String GetCookieString()
        {
            return m_record.getAsString("extra");
        }
        /// <summary>
        /// Reads "profilename", not "username".
        /// </summary>
        public String GetUsername()
        {
            return m_record.getAsString("profilename");
        }

        public String GetCustomName()
        {
            return m_record.getAsString("customname");
        }
        
    }
}
