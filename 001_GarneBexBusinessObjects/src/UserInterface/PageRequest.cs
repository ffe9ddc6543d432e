/*
 * Describes which page of results to fetch and how many rows it holds, rejecting page sizes above
 * 10000.
 */
using GarneBex.BusinessObjects.Enumerations;
using System;

namespace GarneBex.BusinessObjects.UserInterface {

    public class PageRequest {
        private int _pageSize;

        public int PageNumber { get; set; }

        public int PageSize {
            get { return _pageSize; }
            set {
                _pageSize = value;

                // The new size is already stored when the exception is thrown, so 10001 throws but
                // leaves PageSize at 10001 on this object.
                if (_pageSize > 10000) {
                    throw new Exception("The page size exceeds the maximum allowed!");
                }
            }
        }

        /// <summary>
        /// Default is page 1 with 20 rows.
        /// </summary>
        public PageRequest() {
            PageNumber = 1;
            PageSize = 20;
        }

        public PageRequest(int pageNumber, int pageSize) {
            PageNumber = pageNumber;
            PageSize = pageSize;
        }

        public PageRequest(int pageNumber, PageSizeType pageSizeType) {
            PageNumber = pageNumber;
            // The enum's numeric value becomes the row count, so it passes the same 10000 limit
            // check.
            PageSize = (int)pageSizeType;
        }
    }
}
