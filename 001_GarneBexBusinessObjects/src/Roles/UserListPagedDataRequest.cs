/*
 * Carries a paged user-list request, adding status and user-id selections to the PagedDataRequest
 * base keyed by UserColumnType.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;
using System.Collections.Generic;

namespace GarneBex.BusinessObjects.Roles
{
    public  class UserListPagedDataRequest : PagedDataRequest<UserColumnType>
    {
        /// <summary>
        /// Selected User Status Types. See <see cref="UserStatusType"/>.
        /// </summary>
        public List<UserStatusType> UserStatusTypes { get; set; }
        /// <summary>
        /// Selected User Ids
        /// </summary>
        public IEnumerable<int> UserIds { get; set; }

        /// <summary>
        /// Both constructors start UserStatusTypes as an empty list, so statuses can be added right
        /// away; UserIds stays null until it is assigned.
        /// </summary>
        public UserListPagedDataRequest() : base()
        {
            UserStatusTypes = new List<UserStatusType>();
        }

        public UserListPagedDataRequest(int id, PageRequest pageRequest) : base(id, pageRequest)
        {
            UserStatusTypes = new List<UserStatusType>();
        }
    }
}
