/*
 * Wraps one DataRecord describing a comment and reads its id, author, time and text columns as
 * strings; each getter returns an empty string when the column is absent.
 */
using System;

namespace ZENLANIX.Common.Data
{
    //Data transport object used in callback functions
    public class CommentRecord
    {
        private DataRecord m_record;

        public CommentRecord(DataRecord record)
        {
            m_record = record;
        }

        //Getters
        public String GetId()
        {
            return m_record.getAsString("id");
        }

        public String GetWho()
        {
            return m_record.getAsString("who");
        }


        /// <summary>
        /// The time is returned as the raw column text, without parsing.
        /// </summary>
        public String GetWhen()
        {
            return m_record.getAsString("when");
        }

        public String GetText()
        {
            return m_record.getAsString("text");
        }
    }
}
