/*
 * Turns a DataSet into DataRecord wrappers in the constructor. A table named "meta" supplies a
 * single meta record from its first row. The rows of every other table are appended to one flat
 * list, in table and row order. The getters then expose that list, which is the live list rather
 * than a copy, and the meta record, which stays null when no "meta" table exists.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ZENLANIX.Common.Data
{
    public class DataStore
    {
        private DataRecord m_metaRecord;
        List<DataRecord> m_records = new List<DataRecord>();

        public DataStore(DataSet ds)
        {
            loadData(ds);
        }

        public DataRecord getRecordAt(int index)
        {
            // An index outside 0..TotalCount-1 throws ArgumentOutOfRangeException from the list.
            return m_records[index];
        }

        public int TotalCount
        {
            get { return m_records.Count; }
        }

        public List<DataRecord> getRecords()
        {
            return m_records;
        }

        public DataRecord getMetaRecord()
        {
            return m_metaRecord;
        }

        public bool HasMetaRecord()
        {
            return m_metaRecord != null;
        }

        private void loadData(DataSet ds)
        {
            m_records.Clear();
            m_records = new List<DataRecord>();
            // A null DataSet, or one with no tables, leaves the list empty and HasMetaRecord
            // false.
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    foreach (DataTable table in ds.Tables)
                    {
                        // The name comparison is exact and case-sensitive, so a table named "Meta"
                        // is loaded as ordinary records.
                        if (table.TableName == "meta")
                        {
                            // Only the first row is read, and an empty "meta" table makes Rows[0]
                            // throw; a second "meta" table would replace the first one's record.
                            DataRow row = table.Rows[0];
                            m_metaRecord = new DataRecord(row);
                        }
                        else
                        {
                            foreach (Object row in table.Rows)
                            {
                                DataRecord record = new DataRecord((DataRow)row);
                                m_records.Add(record);
                            }
                        }
                    }
                }
            }
        }
    }
}
