using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.UserInterface;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    /// <summary>
    /// One staff sign-off of a given type, holding its date, audit time stamp and user.
    /// </summary>
    public class EngagementSignOff : BusinessObjectBase
    {
        #region [Private/Protected members]

        //Private members:
        private int _typeId;
        private DateTime _signOffDateTime;
        private HistoricalUser _user;
        private DateTime _timeStamp;        

        #endregion

        #region [Public Properties]

        //SignOffType Id:
        public int TypeId
        {
            get
            {
                return this._typeId;
            }
            set
            {
                if (this._typeId != value)
                {
                    this._typeId = value;
                    ValidateAndNotifyPropertyChanged("TypeId", _typeId);
                }
            }
        }
       
        
        //SignOff date time:
        [DataMemberAttribute(Name = "Sign Off Date/Time", IsRequired = true)]
        public DateTime SignOffDateTime
        {
            get
            {
                return this._signOffDateTime;
            }
            set
            {
                if (this._signOffDateTime != value)
                {
                    this._signOffDateTime = value;
                    ValidateAndNotifyPropertyChanged("SignOffDateTime", _signOffDateTime);
                }
            }
        }

        //Time stamp:
        [DataMemberAttribute(Name = "TimeStamp", IsRequired = true)]
        public DateTime TimeStamp
        {
            get
            {
                return this._timeStamp;
            }
            set
            {
                if (this._timeStamp != value)
                {
                    this._timeStamp = value;
                    // The notification name is spelled "Timestamp" while the property is
                    // TimeStamp; listeners binding by property name must match this string.
                    ValidateAndNotifyPropertyChanged("Timestamp", _timeStamp);
                }
            }
        }
        
        //SignOff staff:
        public HistoricalUser User
        {
            get
            {
                return this._user;
            }
            set
            {
                //this._user ReferenceEquals value:
                if (!object.ReferenceEquals(this._user, value))
                {
                    this._user = value;
                    ValidateAndNotifyPropertyChanged("User", _user);
                }
            }
        }

        /// <summary>
        /// Indicate whether just set today's date time for Signoff date time. This field is just used for
        /// service method to determine whether set today's date time to signoff date time. This field don't
        /// need persist into db.
        /// </summary>
        public bool SetTodaysSignOffDate { get; set; }

        /// <summary>
        /// Provide a mechanism to specify override to sign off.  This should be Utc date string.  Value will be ignored if blank.
        /// </summary>
        public string OverrideUtcSignOffDateString { get; set; }
        #endregion

        public bool IsCustomSignOff { get; set; }

        #region [Public Methods]

        public EngagementSignOff()
        {
            // Marks the default DateTime value as UTC so an unset sign-off date serializes with a
            // UTC kind.
            _signOffDateTime = DateTime.SpecifyKind(_signOffDateTime, DateTimeKind.Utc);
            _user = new HistoricalUser();
        }        

        /// <summary>
        /// TimeStamp and IsCustomSignOff are not copied; User is filled in place, so this object
        /// keeps its own user instance.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            EngagementSignOff source = (EngagementSignOff)sourceObject;            
            this.TypeId = source.TypeId;
            this.SignOffDateTime = source.SignOffDateTime;
            this.SetTodaysSignOffDate = source.SetTodaysSignOffDate;
            this.OverrideUtcSignOffDateString = source.OverrideUtcSignOffDateString;
            this.User.Copy(source.User);            
        }

        protected override void DefineBusinessRules()
        {
        }
        #endregion
    }
}
