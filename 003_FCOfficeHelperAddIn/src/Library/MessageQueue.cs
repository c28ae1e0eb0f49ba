/*
 * Passes message data from the code that finishes work to the handler that reacts to it. A
 * producer stores a MessageItem under its numeric code and then signals that code; the handler
 * then fetches the item by the same code. Only the latest item for each code is kept.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FC_OfficeHelper_AddIn.Library
{
    /// <summary>
    /// Equality and hashing use Code alone, which matches how MessageQueue keys its items.
    /// </summary>
    internal class MessageItem : IEqualityComparer<MessageItem>
    {
        public List<KeyValuePair<string, string>> Params { get; set; }

        public int Code;
        public string Message;
        public string Title;
        /// <summary>
        /// Only this constructor creates Params; the others leave it null until it is set, and
        /// GetParamValue allows for that.
        /// </summary>
        public MessageItem()
        {
            Code = 0;
            Message = "";
            Title = "";
            Params = new List<KeyValuePair<string, string>>();
        }
        public MessageItem(int code)
        {
            Code = code;
            Message = "";
            Title = "";
        }
        public MessageItem(int code, string message)
        {
            Code = code;
            Message = message;
            Title = ZENLANIX.Common.Translator.Translate.GetString("TalteRex Alert");
        }
        public MessageItem(int code, string message, string title)
        {
            Code = code;
            Message = message;
            Title = title;
        }
        /// <summary>
        /// Returns the value of the first pair with the given key, or null when the key is absent
        /// or Params is null.
        /// </summary>
        public string GetParamValue(string paramKey)
        {
            if (Params != null)
            {
                foreach (KeyValuePair<string, string> kvItem in Params)
                {
                    if (kvItem.Key == paramKey)
                    {
                        return kvItem.Value;
                    }
                }
            }
            return null;
        }

        public bool Equals(MessageItem x, MessageItem y)
        {
            return x.Code == y.Code;
        }

        public int GetHashCode(MessageItem obj)
        {
            return obj.Code.GetHashCode();
        }
    }

    internal class MessageQueue
    {
        private MessageQueue()
        {
        }

        private static object syncRoot = new Object();

        private static volatile MessageQueue instance;

        public static MessageQueue Instance
        {
            get
            {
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

        private System.Collections.Concurrent.ConcurrentDictionary<int, MessageItem> m_ItemList = new System.Collections.Concurrent.ConcurrentDictionary<int, MessageItem>();
        /// <summary>
        /// Any item already stored under the same code is replaced. For example, if two uploads
        /// finish before the handler runs, only the second message remains.
        /// </summary>
        public void Add(MessageItem item)
        {
            int key = item.Code;
            MessageItem tmp = null;
            m_ItemList.TryGetValue(key, out tmp);
            if (tmp != null) {
                m_ItemList.TryRemove(key, out tmp);
            }
            m_ItemList[item.Code] = item;
        }

        /// <summary>
        /// A missing code gives an empty MessageItem with empty strings and an empty Params list,
        /// never null. Get does not remove the item, so it stays stored.
        /// </summary>
        public MessageItem Get(int code)
        {
            MessageItem item = null;
            m_ItemList.TryGetValue(code, out item);

            if (item == null)
            {
                return new MessageItem();
            }
            return item;
        }
    }
}
