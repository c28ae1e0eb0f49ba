/*
 * Wraps a DataRecord for a user profile and returns its user id, user name, email and display name
 * as strings by field name. Unlike UserProfile, it keeps no copies: each getter reads the record
 * on every call.
 */
using System;
using ZENLANIX.Common.Schema;

namespace ZENLANIX.Common.Data
{
    public class ProfileRecord
    {
        protected DataRecord m_record;

        public ProfileRecord(DataRecord record)
        {
            m_record = record;
        }

        public DataRecord GetDataRecord()
        {
            return m_record;
        }

        public String GetUserID()
        {
            return m_record.getAsString("userid");
        }

        public String GetUserName()
        {
            return m_record.getAsString("username");
        }

        public String GetEmailID()
        {
            return m_record.getAsString("emailid");
        }

        public String GetDisplayName()
        {
            return m_record.getAsString("displayname");
        }
    }
}
