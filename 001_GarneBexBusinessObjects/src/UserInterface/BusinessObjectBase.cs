/*
 * Gives data-bound objects change notification, per-column error reporting and edit transactions.
 * Errors come from two sources: data-annotation attributes checked through Validator, and
 * per-property rules that the subclass registers in DefineBusinessRules, which runs once, lazily,
 * before the first validation. Child objects assigned through ValidateAndNotifyPropertyChanged are
 * tracked by property name. Their validation, dirty and edit-mode flags are pushed down to them,
 * and their IsDirty and HasErrors notifications bubble up to the parent. BeginEdit snapshots state
 * into a fresh instance through the subclass's Copy, and CancelEdit copies that snapshot back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.UserInterface
{
    public abstract class BusinessObjectBase : INotifyPropertyChanged, IDataErrorInfo, IEditableObject
    {
        private const string ErrorsInObjectText = "There are errors in this business object.";
        /// <summary>
        /// Rules keyed by property name, filled only through AddBusinessRule.
        /// </summary>
        private readonly Dictionary<string, Collection<BusinessRule>> _rules;
        /// <summary>
        /// Messages keyed by member name. Errors returns this same dictionary, so outside code can
        /// change it directly.
        /// </summary>
        private readonly Dictionary<string, Collection<String>> _errors;
        /// <summary>
        /// At most one tracked child per property name; each new assignment replaces the entry.
        /// </summary>
        private readonly Dictionary<string, BusinessObjectBase> _childrenObjects;
        private bool _validationIsEnabled;
        private bool _rulesHaveBeenDefined;
        private bool _isDirty;
        private bool _isInEditMode;
        /// <summary>
        /// Snapshot that exists only between BeginEdit and EndEdit or CancelEdit.
        /// </summary>
        private BusinessObjectBase _historicalCopy;

        protected BusinessObjectBase()
        {
            _rules = new Dictionary<string, Collection<BusinessRule>>();
            _errors = new Dictionary<string, Collection<string>>();
            _childrenObjects = new Dictionary<string, BusinessObjectBase>();

            // Validation starts off, so an object can be filled in without recording errors until
            // ValidationIsEnabled is set to true.
            this._validationIsEnabled = false;
            this._rulesHaveBeenDefined = false;
            this._isInEditMode = false;
            this._isDirty = false;
        }

        [IgnoreDataMember]
        public bool ValidationIsEnabled
        {
            get => _validationIsEnabled;
            set
            {
                // Returning early here also skips pushing the value down to the children.
                if (_validationIsEnabled == value) return;
                _validationIsEnabled = value;
                RaisePropertyChangedEvent("ValidationIsEnabled");
                if (_validationIsEnabled)
                {
                    // Enabling runs a full validation, while disabling just discards every
                    // recorded error.
                    Validate();
                }
                else
                {
                    _errors.Clear();
                }

                foreach (var childObject in _childrenObjects.Values)
                {
                    // Each child then validates or clears itself in turn, recursively down the
                    // tree.
                    childObject.ValidationIsEnabled = _validationIsEnabled;
                }
            }
        }

        [IgnoreDataMember]
        public bool IsDirty
        {
            // Reports dirty if this object's own flag is set or any tracked child, at any depth,
            // is dirty.
            get => _isDirty || _childrenObjects.Values.Any(c => c.IsDirty);
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    RaisePropertyChangedEvent("IsDirty");
                }

                // Runs even when this object's own flag was unchanged, so assigning false always
                // resets the whole child tree.
                foreach (var childObject in _childrenObjects.Values)
                {
                    childObject.IsDirty = _isDirty;
                }
            }
        }

        [IgnoreDataMember]
        public bool IsInEditMode
        {
            get => _isInEditMode;
            private set
            {
                if (_isInEditMode != value)
                {
                    _isInEditMode = value;
                    RaisePropertyChangedEvent("IsInEditMode");
                }

                // Children follow the parent's edit mode so that their own property changes mark
                // them dirty.
                foreach (var childObject in _childrenObjects.Values)
                {
                    childObject.IsInEditMode = _isInEditMode;
                }
            }
        }

        [IgnoreDataMember]
        public bool HasErrors => _errors.Count > 0 || _childrenObjects.Values.Any(c => c.HasErrors);

        [IgnoreDataMember]
        public string Error => HasErrors ? ErrorsInObjectText : null;

        [IgnoreDataMember]
        public Dictionary<string, Collection<String>> Errors => _errors;

        /// <summary>
        /// Returns only the first message for the column, and null when the column has no errors.
        /// Errors held by children are not consulted.
        /// </summary>
        [IgnoreDataMember] public string this[string columnName]
        {
            get
            {
                string columnError = null;
                if (_errors.TryGetValue(columnName, out var columnErrorCollection))
                {
                    if (columnErrorCollection.Count > 0)
                    {
                        columnError = columnErrorCollection[0];
                    }
                }

                return columnError;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Must transfer the full state, because it is used in both directions: into the snapshot
        /// and back from it.
        /// </summary>
        public abstract void Copy(BusinessObjectBase sourceObject);

        public void BeginEdit()
        {
            // Needs a public parameterless constructor on the concrete type, otherwise
            // CreateInstance throws.
            _historicalCopy = (BusinessObjectBase) Activator.CreateInstance(GetType());
            _historicalCopy.Copy(this);
            IsInEditMode = true;
            // Set after entering edit mode so that the whole child tree starts the edit clean.
            IsDirty = false; // each object will set its own state
        }

        public void CancelEdit()
        {
            // Without a prior BeginEdit there is nothing to restore, so the call does nothing.
            if (_historicalCopy != null)
            {
                Copy(_historicalCopy);
                _historicalCopy = null;
                IsInEditMode = false;
                // Property notifications raised by Copy while still in edit mode would have set
                // IsDirty, so it is cleared once the object has left edit mode.
                IsDirty = false; // each object will set its own state
            }
        }

        public void EndEdit()
        {
            // Leaves IsDirty as it is, so committed changes stay flagged.
            _historicalCopy = null;
            IsInEditMode = false;
        }

        public void Validate()
        {
            // Rules are defined on the first call to either Validate or ValidateProperty, and
            // never again.
            if (!_rulesHaveBeenDefined)
            {
                DefineBusinessRules();
                _rulesHaveBeenDefined = true;
            }

            if (_validationIsEnabled)
            {
                _errors.Clear();
                var validationResults = new Collection<ValidationResult>();
                // Passing true checks every validation attribute, not only Required. A result with
                // no member names is not recorded anywhere.
                if (!Validator.TryValidateObject(this,
                        new ValidationContext(this, null, null),
                        validationResults,
                        true))
                {
                    foreach (var validationResult in validationResults)
                    {
                        foreach (var memberName in validationResult.MemberNames)
                        {
                            if (!_errors.TryGetValue(memberName, out var memberErrors))
                            {
                                memberErrors = new Collection<string>();
                                _errors.Add(memberName, memberErrors);
                            }

                            memberErrors.Add(validationResult.ErrorMessage);
                        }
                    }
                }

                // iterate for each property
                foreach (var propertyName in _rules.Keys)
                {
                    // Rule messages go after attribute messages. For example, if Name fails
                    // [Required] and also a rule, the entry is [required message, rule message]
                    // and this["Name"] returns the required message.
                    foreach (var businessRule in _rules[propertyName].Where(rule => !rule.IsValid))
                    {
                        if (!_errors.TryGetValue(propertyName, out var propertyErrorCollection))
                        {
                            propertyErrorCollection = new Collection<string>();
                            _errors.Add(propertyName, propertyErrorCollection);
                        }

                        propertyErrorCollection.Add(businessRule.ErrorMessage);
                    }
                }

                RaisePropertyChangedEvent("HasErrors");
                RaisePropertyChangedEvent("Error");
            }
        }

        /// <summary>
        /// Works whether or not validation is enabled and raises no notifications. Duplicate
        /// messages are ignored, and the next Validate, or a ValidateProperty on that property,
        /// wipes the message.
        /// </summary>
        public void AddValidationError(string propertyName, string errorMessage)
        {
            if (!_errors.TryGetValue(propertyName, out var propertyErrorCollection))
            {
                propertyErrorCollection = new Collection<string>();
                _errors.Add(propertyName, propertyErrorCollection);
            }

            if (!propertyErrorCollection.Contains(errorMessage))
            {
                propertyErrorCollection.Add(errorMessage);
            }
        }

        protected void ValidateAndNotifyPropertyChanged(string propertyName, object newValue)
        {
            // Validation runs before the notification, so bindings that react to it read
            // up-to-date errors.
            ValidateProperty(propertyName, newValue);
            RaisePropertyChangedEvent(propertyName);
            // Udpate the children list of objects
            if (_childrenObjects.ContainsKey(propertyName))
            {
                // Unsubscribing stops a replaced child from still bubbling events into this
                // parent.
                _childrenObjects[propertyName].PropertyChanged -= ChildObject_PropertyChanged;
                _childrenObjects.Remove(propertyName);
            }

            // Only business objects are tracked, so a null or other value simply leaves no child
            // for this property.
            if (newValue is BusinessObjectBase businessObjectBase)
            {
                _childrenObjects[propertyName] = businessObjectBase;
                _childrenObjects[propertyName].PropertyChanged += ChildObject_PropertyChanged;
            }
        }

        protected void ValidateProperty(string propertyName, object newValue)
        {
            if (!_rulesHaveBeenDefined)
            {
                DefineBusinessRules();
                _rulesHaveBeenDefined = true;
            }

            if (_validationIsEnabled)
            {
                // Delete previous errors on the current property (if any)
                Collection<string> propertyErrorCollection = null;
                // The collection is then created lazily, so a property that passes leaves no key
                // behind and HasErrors, which counts keys, stays accurate.
                _errors.Remove(propertyName);
                // Check validation attributes (required, etc) over the property
                var validationAttributeResults = new Collection<ValidationResult>();
                // Checks newValue against the attributes declared on propertyName, so it can run
                // before the backing field is assigned.
                if (!Validator.TryValidateProperty(newValue,
                        new ValidationContext(this, null, null) {MemberName = propertyName},
                        validationAttributeResults))
                {
                    foreach (var validationResult in validationAttributeResults)
                    {
                        if (propertyErrorCollection == null)
                        {
                            propertyErrorCollection = new Collection<string>();
                            _errors.Add(propertyName, propertyErrorCollection);
                        }

                        propertyErrorCollection.Add(validationResult.ErrorMessage);
                    }
                }

                // Check business rules over the current property (if any)
                if (_rules.TryGetValue(propertyName, out var businessRules))
                {
                    foreach (var businessRule in businessRules.Where(rule => !rule.IsValid))
                    {
                        if (propertyErrorCollection == null)
                        {
                            propertyErrorCollection = new Collection<string>();
                            _errors.Add(propertyName, propertyErrorCollection);
                        }

                        propertyErrorCollection.Add(businessRule.ErrorMessage);
                    }
                }

                RaisePropertyChangedEvent("HasErrors");
                RaisePropertyChangedEvent("Error");
            }
        }

        protected void AddBusinessRule(string propertyName, string errorMessage,
            BusinessRuleDelegate businessRuleDelegate)
        {
            AddBusinessRule(propertyName, new BusinessRule(errorMessage, businessRuleDelegate));
        }

        /// <summary>
        /// Rules accumulate without a duplicate check, and each failing rule adds its own message.
        /// </summary>
        protected void AddBusinessRule(string propertyName, BusinessRule rule)
        {
            if (!_rules.TryGetValue(propertyName, out _))
            {
                _rules.Add(propertyName, new Collection<BusinessRule>());
            }

            _rules[propertyName].Add(rule);
        }

        protected abstract void DefineBusinessRules();

        private void RaisePropertyChangedEvent(string propertyName)
        {
            // When a property changes the object is now dirty, but validation isn't allowing these property notifications
            // This double checks the property that has changed and sets dirty manually
            if (_isInEditMode && propertyName != "ValidationIsEnabled" && propertyName != "IsDirty" &&
                propertyName != "HasErrors" && propertyName != "Error" && propertyName != "IsInEditMode")
            {
                IsDirty = true;
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ChildObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsDirty and HasErrors are forwarded, under the same name. Since both names are
            // excluded from dirtying, forwarding never sets the parent's own flag, yet the IsDirty
            // getter still reports the child.
            if (e.PropertyName != "IsDirty" && e.PropertyName != "HasErrors") return;
            // Notify that the child object is dirty
            RaisePropertyChangedEvent(e.PropertyName);
        }
    }
}
