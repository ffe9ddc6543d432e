/*
 * Returns one page of items with the id of the request it answers and the total item count across
 * all pages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarneBex.BusinessObjects.UserInterface {

    public class PagedDataResponse<TResponseType> {

        public int RequestId { get; set; }

        public IEnumerable<TResponseType> Items { get; set; }
        public int TotalNumberOfItems { get; set; }

        /// <summary>
        /// int.MinValue in RequestId and TotalNumberOfItems marks a response that was never filled;
        /// Items starts as an empty collection rather than null.
        /// </summary>
        public PagedDataResponse() {
            RequestId = int.MinValue;
            Items = new Collection<TResponseType>();
            TotalNumberOfItems = int.MinValue;
        }

        public PagedDataResponse(int requestId, IEnumerable<TResponseType> items, int totalNumberOfItems) {
            RequestId = requestId;
            // Items is kept as given, so a lazily evaluated sequence is enumerated only when read.
            Items = items;
            TotalNumberOfItems = totalNumberOfItems;
        }
    }
}
