/*
 * Wraps a DataRecord for one remote command entry and returns each of its fields as a string by
 * name.
 */
namespace ZENLANIX.Common.Data
{
    public class RmcCommandRecord
    {
        DataRecord m_record;

        public RmcCommandRecord(DataRecord record)
        {
            m_record = record;
        }

        public string getId()
        {
            // getId reads the "rid" field, which is distinct from the "remote_command_id" field
            // read below.
            return m_record.getAsString("rid");
        }

        public string getRemoteCommandId()
        {
            return m_record.getAsString("remote_command_id");
        }

        public string getRemoteClientId()
        {
            return m_record.getAsString("remote_client_id");
        }

        public string getMessage()
        {
            return m_record.getAsString("message");
        }

        public string getUserId()
        {
            return m_record.getAsString("userid");
        }

        /// <summary>
        /// The payload is returned as raw text; nothing here parses it.
        /// </summary>
        public string getPayload()
        {
            return m_record.getAsString("payload");
        }
    }
}
