using System.Collections.Generic;


namespace ZENLANIX.Common.Data
{
    //Callback class with file records
    public class CallbackWithFileRecords
    {
        /// <summary>
        /// Total count reported by the server, which may differ from Records.Count.
        /// </summary>
        public int TotalRecords { get; set; }
        public DataRecord MetaRecord { get; set; }//--->File listing meta data
        public List<FileRecord> Records { get; set; }
        
        //On Complete
        public void onComplete(int totalRecords, DataRecord metaRecord, List<FileRecord> records)
        {
            TotalRecords = totalRecords;
            MetaRecord = metaRecord;
            Records = records;
        }
    }
}
