/*
 * A plain client record whose SortByNumber flag drives both its display text and its ordering:
 * DisplayName and CompareTo each put Number first when the flag is set and Name first otherwise.
 * Most properties are auto-implemented and raise no change notification; only SmartType goes
 * through ValidateAndNotifyPropertyChanged. DisplayName and SortByNumber are excluded from data
 * contract serialization, so the flag must be set again after deserializing.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class EngagementClient : BusinessObjectBase, System.IComparable<EngagementClient>
    {
        #region [Public Properties]

        //Client Id:
        public int Id { get; set; }

        //Display Name
        [IgnoreDataMember]
        public string DisplayName
        {
            // For example, Number "100" and Name "Acme" yield "100 | Acme" when SortByNumber is
            // true and "Acme | 100" otherwise; a null part prints as empty text.
            get
            {
                if (this.SortByNumber)
                {
                    return string.Format("{0} | {1}", this.Number, this.Name);
                }

                return string.Format("{0} | {1}", this.Name, this.Number);
            }
        }

        //Client Name/Display name sort order indicator
        [IgnoreDataMember]
        public bool SortByNumber { get; set; }

        //Client Name:
        [Display(Name = "Client")]
        [Required]
        public string Name { get; set; }

        //Client Number:
        public string Number { get; set; }

        //OnvioClientId:
        public string OnvioClientId { get; set; }

        //OnvioFolderDataId:
        public string OnvioFolderDataId { get; set; }

        //Engagement Name:
        public string EngagementName { get; set; }

        //Year End Date:
        public DateTime YearEndDate { get; set; }

        //SmartBinderId:
        public string SmartBinderId { get; set; }

        //SmartToken:
        public string SmartToken { get; set; }

        //SmartView/SmartLink:
        private SmartType _smartType;
        public SmartType SmartType
        {
            get
            {
                return this._smartType;
            }
            set
            {
                if (this._smartType != value)
                {
                    this._smartType = value;
                    ValidateAndNotifyPropertyChanged("SmartType", _smartType);
                }
            }
        }

        #endregion

        #region [Public Methods]

        public EngagementClient()
        {

        }

        public EngagementClient(int id, string name, string number)
        {
            Id = id;
            Name = name;
            Number = number;
        }

        

        /// <summary>
        /// Copies only Id, Name and Number, leaving this object's Onvio, engagement, year-end,
        /// smart and sort fields as they were.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            EngagementClient source = (EngagementClient)sourceObject;
            Id = source.Id;
            Name = source.Name;
            Number = source.Number;
        }

        protected override void DefineBusinessRules()
        {
            // There are no business rules at present.
        }

        #endregion

        #region [IComparable<EngagementClient> Interface Implementation]

        /// <summary>
        /// Uses this object's SortByNumber flag, not other's, to pick the primary key, then breaks
        /// ties on the other field with culture-sensitive string comparison. A null Name or Number
        /// on this object throws, while a null on other sorts before this one.
        /// </summary>
        public int CompareTo(EngagementClient other)
        {
            int diffVal;

            if (this.SortByNumber)
            {
                diffVal = this.Number.CompareTo(other.Number);
                if (diffVal == 0)
                {
                    diffVal = this.Name.CompareTo(other.Name);
                }
            }
            else
            {
                diffVal = this.Name.CompareTo(other.Name);
                if (diffVal == 0)
                {
                    diffVal = this.Number.CompareTo(other.Number);
                }
            }

            return diffVal;
        }

        #endregion
    }
}
