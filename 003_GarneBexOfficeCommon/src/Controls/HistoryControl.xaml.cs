/*
 * Shows a history list in a data grid and, for the selected row, a two-column name/value details
 * grid. Load asks the data provider for the history of a module and key, optionally loads a
 * document's history, then raises LoadingComplete. When a document history is loaded, its entries
 * are merged into the list as Document rows, re-sorted newest first. Selecting a row rebuilds the
 * details: plain events list their own name/value pairs, while document events find their index
 * field values by matching the row's timestamp against the document history. DataProvider must be
 * set before Load, and Document is read only when details are shown for history key 0.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.DocumentManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.History;
using GarneBex.OfficeCommon.Services;

#endregion

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for HistoryControl.xaml
    /// </summary>
    public partial class HistoryControl
    {

		#region Properties
		
        #region DataProvider

        /// <summary>
        /// Load and LoadDocumentHistory call this without a null check, so it has to be assigned
        /// before either is used.
        /// </summary>
        public OfficeDataProvider DataProvider { get; set; }
        
        #endregion
        
        #region Binder

        public int BinderId { set { _binderId = value; } }

        private int _binderId;
        
        #endregion

		#region History Events
		
		/// <summary>
		/// Returns the same observable instance that is the grid's ItemsSource, so items a caller
		/// adds or removes appear in the grid.
		/// </summary>
		public Collection<HistoryEvent> HistoryEvents { get { return _historyEvents; } }

		readonly ObservableCollection<HistoryEvent> _historyEvents;
		#endregion

        #region MELBETIX Documents History

        /// <summary>
        /// Static, so every HistoryControl shares this value; each Load call either overwrites it
        /// or sets it to null. HandleDataLoaded decides whether to merge based on this, not on the
        /// instance field.
        /// </summary>
        public static MelbetixDocumentHistory MelbetixDocumentsHistory { get; set; }

        /// <summary>
        /// Instance copy of the last document history this control loaded;
        /// LoadDocumentHistoryDetails reads this rather than the shared static.
        /// </summary>
        private MelbetixDocumentHistory _documentHistory;

        #endregion

        #region FileSystemDocument

        /// <summary>
        /// Its property names label the detail rows when the matched history key is 0, and its own
        /// values are shown when no stored values exist for that key.
        /// </summary>
        public FileSystemDocument Document { get; set; }
        #endregion
		#endregion

		#region Constructors

		public HistoryControl()
		{
			InitializeComponent();
			// Created once and only cleared and refilled afterwards, so the ItemsSource binding
			// set below stays valid for the life of the control.
			_historyEvents = new ObservableCollection<HistoryEvent>();
			HistoryDataGrid.ItemsSource = _historyEvents;
		}

        /// <summary>
        /// Order matters: the event list is filled first, the document history is then loaded or
        /// both references cleared, and only then does HandleDataLoaded merge. Passing no document
        /// id nulls the static history for every instance.
        /// </summary>
        public void Load(HistoryModule historyModule, int entitykey, string fileSystemDocumentId = null)
        {
            LoadHistory(historyModule, entitykey);
            if (fileSystemDocumentId != null)
            {
                LoadDocumentHistory(fileSystemDocumentId);
            }
            else
            {
                MelbetixDocumentsHistory = null;
                _documentHistory = null;
            }

            HandleDataLoaded();
        }

		/// <summary>
		/// Only fetches and stores the history; it neither merges entries into the grid nor raises
		/// LoadingComplete, which happen only through Load.
		/// </summary>
		public void LoadDocumentHistory(string fileSystemDocumentId, bool bypassGarneBexHistory = false)
        {
            LoadFileDocumentHistory(fileSystemDocumentId);
        }

		#endregion

		#region GenericEventArgs

		public event EventHandler LoadingComplete;

		private void RaiseLoadingCompleteEvent()
		{
			// The handler is copied to a local first so an unsubscribe between the null check and
			// the call cannot cause a null invocation.
			EventHandler handler = LoadingComplete;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}
		#endregion

		#region LoadHistory

		private void LoadHistory(HistoryModule historyModule, int entityKey)
		{
            Collection<HistoryEvent> historyItems = DataProvider.LoadHistory(historyModule, entityKey);

			// A null result leaves the previous rows in place instead of emptying the list.
			if (historyItems != null)
			{
				_historyEvents.Clear();
				foreach (HistoryEvent historyItem in historyItems)
				{
					_historyEvents.Add(historyItem);
				}
			}

			//Select the first grid row
			HistoryDataGrid.SelectedIndex = 0;
		}
		
        #endregion

        private void LoadFileDocumentHistory(string fileSystemDocumentId)
        {      
            MelbetixDocumentsHistory = DataProvider.LoadFileDocumentHistory(fileSystemDocumentId);
            _documentHistory = MelbetixDocumentsHistory;
        }

		#region HistoryDataGrid_SelectionChanged Event

		private void HistoryDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectedItem is null when the selection is cleared, for example while the list is
			// being refilled; returning early then leaves the previous detail rows on screen.
			HistoryEvent item = (HistoryEvent)HistoryDataGrid.SelectedItem;
			if (item == null)
			{
				return;
			}
			EventPropertiesGrid.Children.Clear();
			EventPropertiesGrid.RowDefinitions.Clear();
			// For any WorkpaperType other than None or Document the details grid is cleared and
			// left empty.
			switch (item.WorkpaperType)
			{
				case WorkpaperType.None:
					foreach (HistoryEvent.NameValuePair<string, string> entry in item.EventDetails)
					{
						AddGridRow(entry.Name, entry.Value);
					}
					break;

				case WorkpaperType.Document:
					LoadDocumentHistoryDetails();
					break;
			}
			DetailsScroller.ScrollToTop();
		}
		#endregion

		#region AddGridRow

		/// <summary>
		/// Each call appends a 20-pixel row and places the name in column 0 and the value in column
		/// 1 of that new last row. Both arguments must be non-null, since their Length is read.
		/// </summary>
		private void AddGridRow(string fieldName, string fieldValue)
		{
			RowDefinition rowDefinition = new RowDefinition { Height = new GridLength(20, GridUnitType.Pixel) };
			EventPropertiesGrid.RowDefinitions.Add(rowDefinition);

			TextBlock propertyNameBlock = new TextBlock();
			propertyNameBlock.SetValue(Grid.RowProperty, EventPropertiesGrid.RowDefinitions.Count - 1);
			propertyNameBlock.SetValue(Grid.ColumnProperty, 0);
			propertyNameBlock.Style = (Style)Resources["PropertyNameTextBlockStyle"];
			propertyNameBlock.Margin = new Thickness(0, 0, 22, 0);
			// A name over 20 characters, for example 25, is cut to its first 19 plus "..." with
			// the full name as a tooltip and gets no colon; shorter names end with ":".
			if (fieldName.Length > 20)
			{
				propertyNameBlock.Text = fieldName.Substring(0, 19) + "...";
				propertyNameBlock.SetValue(ToolTipService.ToolTipProperty, fieldName);
			}
			else
			{
				propertyNameBlock.Text = fieldName + ":";
			}
			EventPropertiesGrid.Children.Add(propertyNameBlock);

			TextBlock propertyValueBlock = new TextBlock();
			propertyValueBlock.SetValue(Grid.RowProperty, EventPropertiesGrid.RowDefinitions.Count - 1);
			propertyValueBlock.SetValue(Grid.ColumnProperty, 1);
			propertyValueBlock.Style = (Style)Resources["PropertyValueTextBlockStyle"];
			// Values of 45 characters or more keep their first 45 characters plus "...", so a
			// value of exactly 45 still gets the ellipsis and a tooltip.
			if (fieldValue.Length >= 45)
			{
				propertyValueBlock.Text = fieldValue.Substring(0, 45) + "...";
				propertyValueBlock.SetValue(ToolTipService.ToolTipProperty, fieldValue);
			}
			else
			{
				propertyValueBlock.Text = fieldValue;
			}

			EventPropertiesGrid.Children.Add(propertyValueBlock);
		}
		#endregion

        private void HandleDataLoaded()
        {
            // Raised before the merge, so handlers see the list without the document entries.
            RaiseLoadingCompleteEvent();
            if (MelbetixDocumentsHistory == null)
            {
                return;
            }
            MergeMelbetixHistory();

            //Select the first grid row
            HistoryDataGrid.SelectedIndex = 0;
        }

        private void MergeMelbetixHistory()
        {
            List<MelbetixDocumentHistoryEntry> historyEntries = new List<MelbetixDocumentHistoryEntry>();
            // Flattens entries under every key into one list, copying each entry and its user
            // identifier into new objects; the key itself is dropped.
            foreach (KeyValuePair<int, ICollection<MelbetixDocumentHistoryEntry>> valuePair in MelbetixDocumentsHistory.DocumentHistoryEntries)
            {
                historyEntries.AddRange(valuePair.Value.Select(melbetixDocumentHistoryEntry => new MelbetixDocumentHistoryEntry
                {
                    UserIdentifier = new MelbetixUserIdentifier
                    {
                        Id = melbetixDocumentHistoryEntry.UserIdentifier.Id,
                        Name = melbetixDocumentHistoryEntry.UserIdentifier.Name,
                        LoginName = melbetixDocumentHistoryEntry.UserIdentifier.LoginName
                    },
                    StatusType = melbetixDocumentHistoryEntry.StatusType,
                    StatusValue = melbetixDocumentHistoryEntry.StatusValue,
                    DateEntered = melbetixDocumentHistoryEntry.DateEntered
                }));
            }

            // Entries whose status text is "Modified Indexes" are shown with the description
            // "Modified Properties".
            const string reIndexed = "Modified Indexes";
            const string modifiedProperties = "Modified Properties";
            foreach (MelbetixDocumentHistoryEntry entry in historyEntries)
            {
                // Entries with status type Indexed are not added as rows.
                if (entry.StatusType == MelbetixDocumentStatusType.Indexed)
                {
                    continue;
                }
                HistoryEvent item = new HistoryEvent
                    {
                        Description = entry.StatusValue == reIndexed ? modifiedProperties : entry.StatusValue,
                        Timestamp = Convert.ToDateTime(entry.DateEntered),
                        UserName = entry.UserIdentifier.Name,
                        WorkpaperType = WorkpaperType.Document
                    };

                _historyEvents.Add(item);
            }
            
            // The combined list is sorted newest first and copied back into the same collection,
            // keeping the grid binding. Clear can leave the grid without a selection, which the
            // null check in the selection handler covers.
            List<HistoryEvent> sortedHistory = _historyEvents.OrderByDescending(item => item.Timestamp).ToList();

            _historyEvents.Clear();
            foreach (var historyEvent in sortedHistory)
            {
                _historyEvents.Add(historyEvent); 
            }
        }

        private void LoadDocumentHistoryDetails()
        {
            // Stays -1 when no entry's time matches the selected row; the lookup below then
            // searches for key -1.
            int documenthistorykey = -1;

            HistoryEvent item = (HistoryEvent)HistoryDataGrid.SelectedItem;

            MelbetixDocumentHistory documentsHistory = _documentHistory;
            if (documentsHistory == null)
            {
                return;
            }

            // Every key is scanned and a later match overwrites an earlier one. For example, if
            // entries under keys 0 and 3 share the selected timestamp and key 3 is visited last,
            // key 3 is used.
            foreach (var valuePair in documentsHistory.DocumentHistoryEntries)
            {
                foreach (var historyEntry in valuePair.Value)
                {
                    switch (historyEntry.StatusType)
                    {
                        case MelbetixDocumentStatusType.Saved:
                        case MelbetixDocumentStatusType.Published:
                        case MelbetixDocumentStatusType.ReIndexed:
                            if (Convert.ToDateTime(historyEntry.DateEntered) == item.Timestamp)
                            {
                                documenthistorykey = valuePair.Key;
                            }
                            break;
                    }
                }
            }

            // Takes the first index-field group stored under the matched key and copies its values
            // into a new list; the result is null when no group has that key.
            List<MelbetixIndexFieldValue> currentDocVersion = documentsHistory.IndexFieldValues.Where(valuePair => valuePair.Key == documenthistorykey)
                                                                        .Select(valuePair => valuePair.Value.Select(melbetixIndexFieldValue => new MelbetixIndexFieldValue
                                                                        {
                                                                            Id = melbetixIndexFieldValue.Id,
                                                                            Name = melbetixIndexFieldValue.Name,
                                                                            Value = melbetixIndexFieldValue.Value
                                                                        }).ToList()).FirstOrDefault();

            if (currentDocVersion != null)
            {
                // Key 0 pairs the document's own property names with the stored values by
                // position, so only as many rows as both lists hold are shown.
                if (documenthistorykey == 0)
                {
                    if (Document != null)
                    {
                        for (int i = 0; i < Math.Min(Document.DocumentProperties.Count, currentDocVersion.Count); i++)
                        {
                            AddGridRow(Document.DocumentProperties[i].Name, currentDocVersion[i].Value);
                        }
                    }
                }
                else
                {
                   // Values with a null Name are skipped.
                   foreach (var melbetixIndexFieldValue in currentDocVersion)
                    {
                        if (melbetixIndexFieldValue.Name != null )
                        {
                        AddGridRow(melbetixIndexFieldValue.Name, melbetixIndexFieldValue.Value);
                        }
                    }
                }
            }
            else if (documenthistorykey == 0)
            {
                if (Document != null)
                {
                    foreach (FileSystemDocumentProperty documentProperty in Document.DocumentProperties)
                    {
                        AddGridRow(documentProperty.Name, documentProperty.Value);
                    }
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Raised with a GenericEventArgs<object> instead of plain EventArgs; subscribers get
            // no data beyond the sender.
            EventHandler handler = CancelClicked;
            if (handler != null)
                handler(this, new GenericEventArgs<object>());
        }

        public event EventHandler CancelClicked;
    }
}
