using System;
using System.Collections.Generic;

namespace ZENLANIX.Common.Data
{
    //Callback class with meta data and records
    public class CallbackWithMetaAndRecords<T>
    {
        /// <summary>
        /// Total count from the server. Records holds only the rows in this reply.
        /// </summary>
        public int TotalRecords { get; set; }
        public DataRecord MetaRecord { get; set; }//--->File listing meta data
        public List<T> Records { get; set; }
        public Boolean IsComplete { get; set; }

        //On Complete
        public void onComplete(int totalRecords, DataRecord metaRecord, List<T> records, Boolean isComplete)
        {
            TotalRecords = totalRecords;
            MetaRecord = metaRecord;
            Records = records;
            IsComplete = isComplete;
        }
    }
}
