/*
 * Wraps a DataRecord for a share, returning its id and creation date as stored strings and its
 * public-access flag through getAsBoolean.
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class ShareRecord
    {
        protected DataRecord m_record;

        public ShareRecord(DataRecord record)
        {
            m_record = record;
        }

        public DataRecord GetDataRecord()
        {
            return m_record;
        }

        public String GetShareID()
        {
            return m_record.getAsString("shareid");
        }

        /// <summary>
        /// The date is returned as stored text, with no parsing here.
        /// </summary>
        public String GetCreatedDate()
        {
            return m_record.getAsString("createddate");
        }

        public Boolean AllowPublicAccess()
        {
            return m_record.getAsBoolean("allowpublicaccess");
        }
    }
}
