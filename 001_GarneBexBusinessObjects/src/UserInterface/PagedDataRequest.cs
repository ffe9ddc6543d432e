/*
 * Bundles a paging request with one sort request, a filter list and a request id in three layers:
 * the outer generic takes any sort and filter types, the middle binds them to SortRequest and
 * FilterRequest over one column type and adds helper methods, and the last fixes that column type
 * to ColumnIdentifier. Every constructor fills all four parts, falling back to a default page, no
 * sort and an empty filter list.
 */
using System;
using System.Collections.Generic;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.UserInterface {

    public class PagedDataRequest<TSortRequestType, TFilterRequestType> {

        public int Id { get; set; }
        public PageRequest PageRequest { get; set; }
        public TSortRequestType SortRequest { get; set; }
        public List<TFilterRequestType> FilterRequests { get; set; }

        public PagedDataRequest() {
            // int.MinValue marks an id that was never given, unlike the string constructor, which
            // uses 0 on a failed parse.
            Id = int.MinValue;
            PageRequest = new PageRequest();
            SortRequest = default(TSortRequestType);
            FilterRequests = new List<TFilterRequestType>();
        }

        /// <summary>
        /// Parses text input, such as query values, with fallbacks: id 0, page size 50, page 1. For
        /// example pageSize "800" parses then caps to 500, while "abc" gives 50.
        /// </summary>
        public PagedDataRequest(string id, string pageNumber, string pageSize) {
            int idVal;
            if (!int.TryParse(id, out idVal)) {
                idVal = 0;
            }
            Id = idVal;

            int pageSizeVal;
            if (!int.TryParse(pageSize, out pageSizeVal)) {
                pageSizeVal = 50;
            }
            int pageNumberVal;
            if (!int.TryParse(pageNumber, out pageNumberVal)) {
                pageNumberVal = 1;
            }

            // The cap is applied after parsing, so the 500 limit holds here even though
            // PageRequest itself allows up to 10000.
            pageSizeVal = Math.Min(pageSizeVal, 500);
            PageRequest = new PageRequest(pageNumberVal, pageSizeVal);
            SortRequest = default(TSortRequestType);
            FilterRequests = new List<TFilterRequestType>();
        }

        public PagedDataRequest(int id, PageRequest pageRequest) {
            Id = id;
            PageRequest = pageRequest;
            SortRequest = default(TSortRequestType);
            FilterRequests = new List<TFilterRequestType>();
        }

        public PagedDataRequest(int id, PageRequest pageRequest, TSortRequestType sortRequest) {
            Id = id;
            PageRequest = pageRequest;
            SortRequest = sortRequest;
            FilterRequests = new List<TFilterRequestType>();
        }

        public PagedDataRequest(int id, PageRequest pageRequest, List<TFilterRequestType> filterRequests) {
            Id = id;
            PageRequest = pageRequest;
            SortRequest = default(TSortRequestType);
            // The caller's list is stored by reference, so later changes to it appear in this
            // request.
            FilterRequests = filterRequests;
        }

        public PagedDataRequest(int id, PageRequest pageRequest, TSortRequestType sortRequest, List<TFilterRequestType> filterRequests) {
            Id = id;
            PageRequest = pageRequest;
            SortRequest = sortRequest;
            FilterRequests = filterRequests;
        }
    }

    /// <summary>
    /// Exposes only the parameterless, string and id-with-page constructors of the base.
    /// </summary>
    public class PagedDataRequest<TColumnIdentifierType>
        : PagedDataRequest<SortRequest<TColumnIdentifierType>, FilterRequest<TColumnIdentifierType>> {

        public PagedDataRequest()
            : base() { }

        public PagedDataRequest(string id, string pageNumber, string pageSize)
            : base(id, pageNumber, pageSize) { }

        public PagedDataRequest(int id, PageRequest pageRequest)
            : base(id, pageRequest) { }

        /// <summary>
        /// Replaces any existing sort, as the request holds a single sort, not a list.
        /// </summary>
        public void AddSortRequest(TColumnIdentifierType columnIdentifier, SortOrderType sortOrderType) {
            SortRequest = new SortRequest<TColumnIdentifierType>(columnIdentifier, sortOrderType);
        }

        /// <summary>
        /// Appends to the existing filters with comparison None; repeated calls add duplicates
        /// rather than replacing them.
        /// </summary>
        public void AddFilterRequest(TColumnIdentifierType columnIdentifier, string value) {
            FilterRequests.Add(new FilterRequest<TColumnIdentifierType>(columnIdentifier, value, FilterFieldComparisonIndex.None));
        }
    }

    public class PagedDataRequest : PagedDataRequest<ColumnIdentifier> {

        public PagedDataRequest()
            : base() { }

        public PagedDataRequest(int id, PageRequest pageRequest)
            : base(id, pageRequest) {
        }
    }
}
