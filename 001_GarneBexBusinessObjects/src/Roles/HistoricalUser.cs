/*
 * Holds a lightweight snapshot of a user's Id, DisplayName and Initials. It is filled either from
 * a User or by copying another HistoricalUser. Each setter stores the value and calls
 * ValidateAndNotifyPropertyChanged only when the value differs from the current one. No business
 * rules are registered.
 */
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.BusinessObjects;

namespace GarneBex.BusinessObjects.Roles
{
    public class HistoricalUser : BusinessObjectBase
    {
        private int _id;
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }

        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    ValidateAndNotifyPropertyChanged("DisplayName", _displayName);
                }
            }
        }
        private string _initials;
        public string Initials
        {
            get
            {
                return _initials;
            }
            set
            {
                if (_initials != value)
                {
                    _initials = value;
                    ValidateAndNotifyPropertyChanged("Initials", _initials);
                }
            }
        }

        public HistoricalUser()
        {

        }

        /// <summary>
        /// Goes through the property setters, so each field that differs from its default triggers
        /// a notification. A null user throws NullReferenceException on the first read.
        /// </summary>
        public HistoricalUser(User user)
        {
            this.Id = user.Id;
            this.DisplayName = user.DisplayName;
            this.Initials = user.Initials;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for any other BusinessObjectBase type. A
        /// null source passes the cast and then fails when Id is read.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var tempObject = (HistoricalUser)sourceObject;
            this.Id = tempObject.Id;
            this.DisplayName = tempObject.DisplayName;
            this.Initials = tempObject.Initials;
        }

        protected override void DefineBusinessRules()
        {
            //We dont have any
        }
    }
}
