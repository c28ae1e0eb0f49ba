/*
 * Holds one process-wide list of MessageItem entries keyed by an integer Code, reached through the
 * lazily created singleton Instance. Add removes an entry with the same code before appending, so
 * codes stay unique as long as entries go in through Add. Get returns the match or a new empty
 * MessageItem with Code 0 instead of null. Only creating the singleton is locked; reads and writes
 * of the list are not.
 */
using System;
using System.Collections.Generic;

namespace FC_Outlook_AddIn.Library
{
    class MessageItem
    {
        public int Code = 0;
        public List<KeyValuePair<string, string>> Params { get; set; }
        public string Message = "";
        public string Title = "";
        public MessageItem()
        {
            this.Code = 0;
            this.Message = "";
            this.Title = "";
            this.Params = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// This constructor and the two below leave Params null, which is why GetParamValue checks
        /// for null before looping.
        /// </summary>
        public MessageItem(int code) {
            this.Code = code;
            this.Message = "";
            this.Title = "";
        }
        public MessageItem(int code, string message)
        {
            this.Code = code;
            this.Message = message;
            // Without a title, the default alert title is passed through the translator.
            this.Title = ZENLANIX.Common.Translator.Translate.GetString("TalteRex Alert");
        }
      
        public MessageItem(int code, string message, string title)
        {
            this.Code = code;
            this.Message = message;
            this.Title = title;
        }
        /// <summary>
        /// Returns the value of the first pair whose key matches, or null when Params is null or
        /// the key is missing.
        /// </summary>
        public string GetParamValue(string paramKey)
        {
            if (this.Params != null)
            {
                foreach (KeyValuePair<string, string> pair in this.Params)
                {
                    if (pair.Key == paramKey)
                    {
                        return pair.Value;
                    }
                }
            }
            return null;
        }

    }

    class MessageQueue
    {
        private static volatile MessageQueue instance;
        private List<MessageItem> m_ItemList = new List<MessageItem>();
        private static object syncRoot = new Object();
        private MessageQueue() {}
        public static MessageQueue Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the singleton exists,
                // and volatile makes other threads see the finished instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MessageQueue();
                    }
                }

                return instance;
            }
        }

        public void Add(MessageItem item)
        {
            this.Remove(item.Code);
            this.m_ItemList.Add(item);
        }

        public void Remove(int code)
        {
            MessageItem delItem = null;
            // The loop keeps the last match, and only that one item is removed.
            foreach (MessageItem item in this.m_ItemList)
            {
                if (item.Code == code)
                {
                    delItem = item;
                }
            }
            if(delItem!=null)
            this.m_ItemList.Remove(delItem);
        }

        public MessageItem Get(int code)
        {
            foreach (MessageItem item in this.m_ItemList)
            {
                if (item.Code == code)
                {
                    return item;
                }
            }
            // A miss returns an empty item, so a caller asking for code 5 can tell nothing was
            // found because the result's Code is 0.
            return new MessageItem();
        }

        
    }
}
