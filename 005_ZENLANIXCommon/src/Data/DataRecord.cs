/*
 * Wraps a DataRow and reads a named column as a boolean, integer, long or string, falling back to
 * false, 0 or an empty string when the table has no such column. Every value is converted through
 * its string form, so any column type that prints as a number or word can be read.
 */
using System;
using System.Linq;
using System.Data;

namespace ZENLANIX.Common.Data
{
    //Data transport object used in callback functions
    public class DataRecord
    {
        private DataRow m_dr;

        public DataRecord(DataRow dr)
        {
            m_dr = dr;
        }

        public DataRow get()
        {
            return m_dr;
        }

        public Boolean getAsBoolean(String field)
        {
            if (m_dr.Table.Columns.Contains(field))
            {
                // The DataRow indexer gives DBNull, not null, for an empty cell; its ToString is
                // "", which reads as false here.
                if (m_dr[field] != null)
                {
                    String result = m_dr[field].ToString();
                    // Example: "", "0" and "False" give false; "1", "-1" or "yes" give true.
                    if (result.Equals("") || result.Equals("0") || result.ToLower().Equals("false"))
                    {
                        return false;
                    }
                    else //Anything other than 0 should be true
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int getAsInteger(String field)
        {
            if (m_dr.Table.Columns.Contains(field))
            {
                if (m_dr[field] != null)
                {
                    // Convert.ToInt32 on the text throws FormatException for non-numeric text,
                    // including the "" of a DBNull cell, and OverflowException beyond the Int32
                    // range.
                    return Convert.ToInt32(m_dr[field].ToString());
                }
            }
            return 0;
        }

        public long getAsLong(String field)
        {
            if (m_dr.Table.Columns.Contains(field))
            {
                if (m_dr[field] != null)
                {
                    // Same conversion as getAsInteger with the Int64 range.
                    return Convert.ToInt64(m_dr[field].ToString());
                }
            }
            return 0;
        }

        public String getAsString(String field)
        {
            if (m_dr.Table.Columns.Contains(field))
            {
                if (m_dr[field] != null)
                {
                    return m_dr[field].ToString();
                }
            }
            return "";
        }
    }
}
