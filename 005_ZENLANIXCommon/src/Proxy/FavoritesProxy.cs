/*
 * Fetches favorite lists and the entries inside them from the server, and turns each XML reply
 * into a typed callback. Every method follows the same path: it builds form fields, POSTs them to
 * HttpProxy.StaticUrl plus a /core endpoint, converts the XML to a DataSet, and wraps that in a
 * DataStore. It then maps each DataRecord to a FavoriteRecord or FileRecord and hands the count,
 * meta record and list to onComplete. Methods that await HttpPostAsync and methods that use the
 * blocking HttpPost with an out string give the same result shape.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;

namespace ZENLANIX.Common.Proxy
{
    public class FavoritesProxy
    {
        /// <summary>
        /// Lists the favorite lists of the given type, sending the type string unchanged in the
        /// "type" field. The task finishes only after the reply is parsed, so the returned callback
        /// is already complete.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<FavoriteRecord>> GetAllFavoriteListAsync(string type)
        {
            var cb = new CallbackWithMetaAndRecords<FavoriteRecord>();
            var httpParams = new NameValueCollection();
            httpParams.Add("type", type);
            
            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/getallfavoritelists", httpParams);
            
            var ds = Utility.XmlToDataSet(xml);
            
            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FavoriteRecord>();
            // Each data record becomes one FavoriteRecord, in the order getRecords yields them.
            // totalCount is read from the DataStore, not counted from this list, so an empty list
            // does not by itself mean a zero count.
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FavoriteRecord(dataRow)
                );
            }

            // The last argument is passed as true whatever the reply contains.
            cb.onComplete(totalCount, metaRecord, storeList, true);

            return cb;
        }

        
        /// <summary>
        /// Blocking twin of GetAllFavoriteListAsync: it uses the same endpoint, field and mapping,
        /// but the calling thread waits in HttpProxy.HttpPost, which fills xml through its out
        /// parameter.
        /// </summary>
        public static CallbackWithMetaAndRecords<FavoriteRecord> GetAllFavoritesList(string type)
        {
            var cb = new CallbackWithMetaAndRecords<FavoriteRecord>();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("type", type);
            
            string xml;
            HttpProxy.HttpPost(HttpProxy.StaticUrl + "/core/getallfavoritelists", httpParams, out xml);
            
            var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FavoriteRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FavoriteRecord(dataRow)
                );
            }
            
            cb.onComplete(totalCount, metaRecord, storeList, true);
            
            return cb;
        }
        
        /// <summary>
        /// Always asks for the list named "default", so no caller input reaches the request. Reply
        /// rows are mapped to FileRecord, not FavoriteRecord.
        /// </summary>
        public static CallbackWithMetaAndRecords<FileRecord> GetAllFavoritesNamedList()
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("name", "default");
            
            string xml;
            HttpProxy.HttpPost(HttpProxy.StaticUrl + "/core/getfavoritesinnamedlist", httpParams, out xml);
            
            var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);
            
            return cb;
        }

        
        
        /// <summary>
        /// Reads the entries of one favorite list, sending favid in the "id" field, and maps every
        /// reply record to a FileRecord.
        /// </summary>
        public static async Task<CallbackWithMetaAndRecords<FileRecord>> GetFavoritesInList(string favid)
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("id", favid);
            
            var xml = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/getfavoritesinlist", httpParams);
            
            var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);
            
            return cb;
        }
        
        /// <summary>
        /// Blocking form of GetFavoritesInList with the same endpoint, field and mapping, for
        /// callers that cannot await.
        /// </summary>
        public static CallbackWithMetaAndRecords<FileRecord> GetFavoritesInListSync(string favid)
        {
            var cb = new CallbackWithMetaAndRecords<FileRecord>();
            NameValueCollection httpParams = new NameValueCollection();
            httpParams.Add("id", favid);
            
            string xml;
            HttpProxy.HttpPost(HttpProxy.StaticUrl + "/core/getfavoritesinlist", httpParams, out xml);
            
            var ds = Utility.XmlToDataSet(xml);

            DataStore datastore = new DataStore(ds);
            int totalCount = datastore.TotalCount;
            var metaRecord = datastore.getMetaRecord();
            var storeList = new List<FileRecord>();
            foreach (DataRecord dataRow in datastore.getRecords())
            {
                storeList.Add(
                    new FileRecord(dataRow)
                );
            }

            cb.onComplete(totalCount, metaRecord, storeList, true);
            
            return cb;
        }
      
    }
}
