/*
 * A user's saved note search: a key, an owner key, a name limited by attributes to 75 characters,
 * a collection of column filters and a reply-display flag. Only IsSelected raises change
 * notifications; the rest are auto-properties.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class NoteSavedSearch : BusinessObjectBase
    {
        private bool _isSelected;

        #region [Public Methods]

        protected override void DefineBusinessRules()
        {
        }

        /// <summary>
        /// Copy is empty, so copying into a NoteSavedSearch changes nothing and takes no field from
        /// the source, SearchCriteria included.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
        }

        public NoteSavedSearch()
        {
        }
        #endregion

        #region [Public Properties]

        public int SavedSearchKey { get; set; }

        public int UserKey { get; set; }

        [Display(Name = "Name")]
        [Required]
        [StringLength(75)]
        public string Name { get; set; }

        public Collection<FilterRequest<NoteGridColumn>> SearchCriteria { get; set; }

        public bool DisplayReply { get; set; }

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    ValidateAndNotifyPropertyChanged("IsSelected", _isSelected);
                }
            }
        }
        #endregion
    }
}
