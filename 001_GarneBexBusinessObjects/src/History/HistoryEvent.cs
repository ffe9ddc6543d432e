using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.History
{
    /// <summary>
    /// History events
    /// </summary>
    public class HistoryEvent
    {
        #region Structs

        /// <summary>
        /// A value type, so copies are independent. Changing a pair taken from EventDetails does
        /// not change the event, so use UpdateDetailProperty instead.
        /// </summary>
        public struct NameValuePair<N, V>
        {
            #region Fields

            public N Name;
            public V Value;

            #endregion

            #region Constructors

            public NameValuePair(N name, V value)
            {
                Name = name;
                Value = value;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Formats the pair as "[name, value]". A null part is left empty, so a pair with both
            /// parts null gives "[, ]".
            /// </summary>
            public override string ToString()
            {
                var s = new StringBuilder();
                s.Append('[');
                if (Name != null)
                    s.Append(Name.ToString());
                s.Append(", ");
                if (Value != null)
                    s.Append(Value.ToString());
                s.Append(']');
                return s.ToString();
            }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Internal list of event detail properties
        /// </summary>
        private readonly List<NameValuePair<string, string>> _eventDetails;

        #endregion

        #region Properties

        /// <summary>
        /// Unique key for the HistoryEvent
        /// </summary>
        public int HistoryKey { set; get; }

        /// <summary>
        /// Timestamp on the HistoryEvent
        /// </summary>
        public DateTime Timestamp { set; get; }

        /// <summary>
        /// What this event did
        /// </summary>
        public HistoryAction ActionKey { set; get; }

        /// <summary>
        /// Full description of the event
        /// </summary>
        public string Description { set; get; }

        /// <summary>
        /// What part of GarneBex recorded this event
        /// </summary>
        public HistoryModule ModuleKey { set; get; }

        /// <summary>
        /// For which engagement is this event being logged
        /// </summary>
        public int EntityKey { get; set; }

        /// <summary>
        /// User key of the user generating the event
        /// </summary>
        public int UserKey { set; get; }

        /// <summary>
        /// Login of the user generating the event
        /// </summary>
        public string UserLogin { set; get; }

        /// <summary>
        /// Name of the user generating the event. If not populated this will default to "Unknown User".
        /// </summary>
        public string UserName { set; get; }

        /// <summary>
        /// User's name and login combined, as: "UserName (UserLogin)". If either the name or the login are not
        /// populated they will default to "Unknown User" and "unknown login" respectively.
        /// </summary>
        public string UserDisplayName => GetDisplayName(UserName, UserLogin);

        /// <summary>
        /// Only for Smart Engagement, holds the id of the binder related to this event
        /// </summary>
        public string SmartEngagementBinderId { get; set; }

        /// <summary>
        /// Type of the engagement
        /// </summary>
        public WorkpaperType WorkpaperType { get; set; }

        /// <summary>
        /// List of details about this event
        /// </summary>
        public List<NameValuePair<string, string>> EventDetails
        {
            // Returns a copy, so adding to or removing from the returned list has no effect on the
            // event.
            get { return _eventDetails.ToList(); }
            // Assigning a list adds to the existing details rather than replacing them. Only null
            // clears them. Each item goes through AddDetailProperty, so pairs with blank names are
            // dropped and names and values are trimmed.
            set
            {
                if (value == null)
                    ClearDetailProperties();
                else
                    foreach (var nvp in value)
                        AddDetailProperty(nvp.Name, nvp.Value);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Construct default HistoryEvent
        /// </summary>
        public HistoryEvent()
        {
            _eventDetails = new List<NameValuePair<string, string>>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new name/value pair
        /// </summary>
        /// <param name="name">Name of the details property</param>
        /// <param name="value">Value of the details property</param>
        public void AddDetailProperty(string name, string value)
        {
            // A blank name would make the pair impossible to find later, so the pair is dropped
            // without any error.
            if (string.IsNullOrWhiteSpace(name))
                return;
            // Null or whitespace values are stored as an empty string, so a stored value is never
            // null.
            if (string.IsNullOrWhiteSpace(value))
                value = string.Empty;

            // Duplicate names are allowed. UpdateDetailProperty and RemoveDetailProperty treat the
            // first match as the one to act on.
            _eventDetails.Add(new NameValuePair<string, string>(name.Trim(), value.Trim()));
        }

        /// <summary>
        /// Updates an existing name/value pair
        /// </summary>
        /// <param name="name">Name of the details property</param>
        /// <param name="value">Value of the details property</param>
        public void UpdateDetailProperty(string name, string value)
        {
            // Works the same as AddDetailProperty: a blank name is ignored and a blank value
            // becomes empty.
            if (string.IsNullOrWhiteSpace(name))
                return;
            if (string.IsNullOrWhiteSpace(value))
                value = string.Empty;

            var newNameValuePair = new NameValuePair<string, string>(name.Trim(), value.Trim());

            // find the index of the pair to update
            var index = _eventDetails.IndexOf(_eventDetails.FirstOrDefault(x => x.Name == name.Trim()));
            // Only the first pair with this name is replaced, so any later duplicates are kept. If
            // no pair has the name, FirstOrDefault returns a default pair with a null name. That
            // default pair is not found in the list, so the index is -1 and the pair is added.
            if (index >= 0)
            {
                // found, update it by replacing it with a new pair
                _eventDetails[index] = newNameValuePair;
            }
            else
            {
                // was not found, add it as a new property
                _eventDetails.Add(newNameValuePair);
            }
        }

        /// <summary>
        /// Removes an existing name/value pair
        /// </summary>
        /// <param name="name">Name of the details property</param>
        /// <param name="removeAll">Whether to remove all matching (duplicate) name/value pairs in this history event.
        /// Defaults to true.</param>
        public void RemoveDetailProperty(string name, bool removeAll = true)
        {
            // A blank name is ignored and nothing is removed.
            if (string.IsNullOrWhiteSpace(name))
                return;

            // When removeAll is false, the loop runs once and removes only the first match. The
            // search uses the trimmed name, so a name passed with spaces still matches.
            do
            {
                var index = _eventDetails.IndexOf(_eventDetails.FirstOrDefault(x => x.Name == name.Trim()));
                if (index < 0)
                    break;
                _eventDetails.RemoveAt(index);
            } while (removeAll);
        }

        /// <summary>
        /// Clears all detail properties
        /// </summary>
        public void ClearDetailProperties()
        {
            _eventDetails.Clear();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns a user's name and login combined, as: "UserName (UserLogin)".
        /// If either the name or the login are not specified they will default to "Unknown User" and
        /// "unknown login" respectively.
        /// </summary>
        /// <param name="userName">User's name; will be replaced by "Unknown User" if unattached, null or empty</param>
        /// <param name="userLogin">User's login; will be replaced by "unknown login" if unattached, null or empty</param>
        /// <returns>User's name and login combined, as: "UserName (UserLogin)"</returns>
        private static string GetDisplayName(string userName, string userLogin)
        {
            // Null, empty or whitespace-only values are replaced with the placeholder. Other
            // values are used as given, without trimming. For example, a null name and login
            // "jdoe" give "Unknown User (jdoe)".
            var name = string.IsNullOrWhiteSpace(userName) ? "Unknown User" : userName;
            var login = string.IsNullOrWhiteSpace(userLogin) ? "unknown login" : userLogin;
            return $"{name} ({login})";
        }

        #endregion
    }
}
