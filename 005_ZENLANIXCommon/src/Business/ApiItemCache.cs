using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENLANIX.Common.Business
{
    /// <summary>
    /// Caches items obtained from a supplied retrieval function.
    /// Its items list can be trimmed based on known selections.
    /// </summary>
    public class ApiItemCache<TItem>
    {
        /// <summary>
        /// Called on each RepopulateCache, never in the constructor, so Items is null until the
        /// first repopulate.
        /// </summary>
        private Func<IEnumerable<TItem>> RetrieveItems;

        public IEnumerable<TItem> Items { get; private set; }

        public ApiItemCache(Func<IEnumerable<TItem>> retrieveItems)
        {
            this.RetrieveItems = retrieveItems;
        }

        public void RepopulateCache()
        {
            this.Items = this.RetrieveItems();
        }

        /// <summary>
        /// Where is lazy: the filter runs on each enumeration, and repeated trims stack on the
        /// cached sequence. Calling this before RepopulateCache throws, since Items is null.
        /// </summary>
        public void TrimCache(Func<TItem, Boolean> filter)
        {
            this.Items = this.Items.Where(filter);
        }
    }
}
