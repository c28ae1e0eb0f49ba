/*
 * Wraps one DataRecord of an authentication reply and reads its profile, authenticated flag, user
 * level and forced-password-change flag by fixed column names.
 */
using System;

namespace ZENLANIX.Common.Data
{
    //Data transport object used in callback functions
    public class AuthRecord
    {
        private DataRecord m_record;

        public AuthRecord(DataRecord record)
        {
            m_record = record;
        }
       
        //Getters
        public String GetProfile()
        {
            return m_record.getAsString("profile");
        }

        /// <summary>
        /// Returns 0 when the column is missing, so such a record reads as not authenticated;
        /// GetAuthenticationInfoAsync logs a failure for 0.
        /// </summary>
        public int Authenticated()
        {
            return m_record.getAsInteger("authenticated");
        }
        public String UserLevel()
        {
            return m_record.getAsString("userlevel");
        }

        public int ForcePasswordChange()
        {
            return m_record.getAsInteger("forcepasswordchange");
        }

    }
}
