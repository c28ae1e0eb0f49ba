/*
 * Wraps a DataRecord and reads a favorite's id, name and count by field name, leaving conversion
 * to DataRecord.
 */
namespace ZENLANIX.Common.Data
{
    public class FavoriteRecord
    {
        DataRecord m_record;
        public FavoriteRecord(DataRecord record)
        {
            m_record = record;
        }
        public string GetId()
        {
            return m_record.getAsString("id");
        }
        public string GetName()
        {
            return m_record.getAsString("name");
        }
        public int GetCount()
        {
            return m_record.getAsInteger("count");
        }
    }
}
