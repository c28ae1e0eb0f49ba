/*
 * Wraps a DataRecord of sync-client settings and returns each setting by field name. Names,
 * language and SSL or API levels come back as strings; the lock and helper flags go through
 * DataRecord's getAsBoolean. It has the same fields as SettingsDriveRecord, except that
 * GetUsername reads "profile" instead of "profilename".
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class SettingsSyncRecord
    {
        protected DataRecord m_record;

        public SettingsSyncRecord(DataRecord record)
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

        /// <summary>
        /// The default lock and read-lock flags are separate fields, so either can be set without
        /// the other.
        /// </summary>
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
        /// Reads "profile", whereas the drive record reads "profilename".
        /// </summary>
        public String GetUsername()
        {
            return m_record.getAsString("profile");
        }
        public String GetCustomName()
        {
            return m_record.getAsString("customname");
        }
    }
}
