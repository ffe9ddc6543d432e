/*
 * Builds a WPF form of workpaper search fields, turns what the user types into filter requests,
 * and raises OK and Cancel events for its host. SetupCriteriaFields rebuilds the grid one row per
 * field and pre-fills each text box from CurrentCriteria. Two dictionaries, sharing the same
 * field-name keys, link each column to its input control. GetSearchCriteria reads those controls
 * back behind a leading binder filter, and the Clear button blanks them. Set BinderId and
 * CurrentCriteria before calling SetupCriteriaFields, then call GetSearchCriteria once OkClicked
 * fires.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.UserInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for SearchWorkpapersCriteriaControl.xaml
    /// </summary>
    public partial class SearchWorkpapersCriteriaControl : UserControl
    {
        /// <summary>
        /// Earlier criteria, read only by AddGridRow to pre-fill text boxes; nothing in this
        /// control writes entered values back here.
        /// </summary>
        private List<FilterRequest<WorkpaperGridColumn>> _currentCriteria;
        /// <summary>
        /// Keyed by GetStaticColumnName; Dictionary.Add throws on a repeated key, so each column
        /// type (and each sign-off id) can appear once per setup.
        /// </summary>
        private readonly Dictionary<string, WorkpaperGridColumn> _inputFields;
        /// <summary>
        /// Uses the same keys as _inputFields; a field missing from here is skipped when criteria
        /// are read or cleared.
        /// </summary>
        private readonly Dictionary<string, Control> _inputControls;

        public event EventHandler OkClicked;
        public event EventHandler CancelClicked;

        public bool ShowStaffAssignmentField { get; set; }

        /// <summary>
        /// Always becomes the first filter with an Is comparison, even when left at its default of
        /// 0.
        /// </summary>
        public int BinderId { get; set; }

        public List<FilterRequest<WorkpaperGridColumn>> CurrentCriteria
        {
            get => _currentCriteria;
            set
            {
                // A null assignment is ignored, so AddGridRow can search the list without a null
                // check.
                if (value != null)
                    _currentCriteria = value;
            }
        }

        public SearchWorkpapersCriteriaControl()
        {
            InitializeComponent();
            _inputFields = new Dictionary<string, WorkpaperGridColumn>();
            _inputControls = new Dictionary<string, Control>();
            // Starts empty so AddGridRow works even if CurrentCriteria is never assigned.
            _currentCriteria = new List<FilterRequest<WorkpaperGridColumn>>();
        }

        public void SetupCriteriaFields()
        {
            // Everything is cleared first so setup can run repeatedly; stale dictionary keys would
            // make the Add calls in AddGridRow throw on a second run.
            _inputFields.Clear();
            _inputControls.Clear();
            WorkpaperPropertiesGrid.Children.Clear();
            WorkpaperPropertiesGrid.RowDefinitions.Clear();

            // Add editable Associated workpaper processing field criteria.
            AddGridRow(new WorkpaperGridColumn(WorkpaperColumnType.Reference));
            // Only these two rows are built, so GetSearchCriteria returns at most three requests.
            AddGridRow(new WorkpaperGridColumn(WorkpaperColumnType.Description));

            WorkpaperPropertiesScroller.ScrollToTop();
            // Forcing layout now updates ScrollableHeight for the new rows before the padding
            // check below reads it.
            WorkpaperPropertiesGrid.UpdateLayout();
            WorkpaperPropertiesScroller.UpdateLayout();

            // Adjust padding when scrollbar is not visible.
            WorkpaperPropertiesScroller.Padding = WorkpaperPropertiesScroller.ScrollableHeight > 0 ?
                new Thickness(0, 0, 5, 0) : new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Example: BinderId 12, Reference "A1" and a blank Description give two requests: BinderId
        /// Is "12", then Reference "A1".
        /// </summary>
        public List<FilterRequest<WorkpaperGridColumn>> GetSearchCriteria()
        {
            List<FilterRequest<WorkpaperGridColumn>> filterRequests = new List<FilterRequest<WorkpaperGridColumn>>();

            // Add the Engagement ID search criteria.
            filterRequests.Add(new FilterRequest<WorkpaperGridColumn>(
                new WorkpaperGridColumn(WorkpaperColumnType.BinderId),
                BinderId.ToString(), FilterFieldComparisonIndex.Is));

            // Add any other search criteria.
            foreach (KeyValuePair<string, WorkpaperGridColumn> keyValue in _inputFields)
            {
                var name = keyValue.Key;
                var column = keyValue.Value;

                if (_inputControls.TryGetValue(name, out Control inputFieldControl))
                {
                    FilterRequest<WorkpaperGridColumn> request = new FilterRequest<WorkpaperGridColumn>
                    {
                        Column = column
                    };

                    if (inputFieldControl is ComboBox)
                    {
                        ComboBox comboBox = (ComboBox)inputFieldControl;
                        if (comboBox.SelectedIndex > -1)
                        {
                            request.Value = comboBox.SelectedValue.ToString();
                        }
                    }
                    else if (inputFieldControl is TextBox)
                    {
                        TextBox textBox = (TextBox)inputFieldControl;
                        request.Value = textBox.Text;
                    }

                    // Empty or whitespace-only entries are dropped, so blank boxes add no filter.
                    if (!string.IsNullOrWhiteSpace((request).Value))
                    {
                        filterRequests.Add(request);
                    }
                }
            }

            return filterRequests;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The event args carry no criteria; the handler has to call GetSearchCriteria itself.
            OkClicked?.Invoke(this, new GenericEventArgs<object>());
        }

        /// <summary>
        /// Blanks only the on-screen controls; _currentCriteria is untouched, so a later
        /// SetupCriteriaFields pre-fills the old values unless the host replaces CurrentCriteria.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<string, WorkpaperGridColumn> keyValue in _inputFields)
            {
                var name = keyValue.Key;

                if (_inputControls.TryGetValue(name, out Control inputFieldControl))
                {
                    if (inputFieldControl is ComboBox)
                    {
                        ComboBox comboBox = (ComboBox)inputFieldControl;
                        comboBox.SelectedItem = null;
                    }
                    else if (inputFieldControl is TextBox)
                    {
                        TextBox textBox = (TextBox)inputFieldControl;
                        textBox.Text = string.Empty;
                    }
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, new GenericEventArgs<object>());
        }

        /// <summary>
        /// Appends one row: a caption in column 0, and in column 1 a nested grid whose star column
        /// holds the TextBox beside an auto-sized column.
        /// </summary>
        private void AddGridRow(WorkpaperGridColumn field)
        {
            // The same name becomes the dictionary key and the TextBox Tag.
            var fieldName = GetStaticColumnName(field);
            var fieldCaption = $"{GetStaticColumnCaption(field)}:";
            _inputFields.Add(fieldName, field);

            // The cast to object makes the SignOffType test a reference comparison, so a sign-off
            // object with an equal Id but a different instance does not match; two null
            // SignOffTypes do match.
            var prevCriteria = _currentCriteria.FirstOrDefault(
                x => x.Column.ColumnType == field.ColumnType && (object)x.Column.SignOffType == (object)field.SignOffType
            );

            // Create grid row
            RowDefinition rowDef = new RowDefinition
            {
                Height = new GridLength(30, GridUnitType.Pixel)
            };
            WorkpaperPropertiesGrid.RowDefinitions.Add(rowDef);

            // Create the workpaper property name text block
            TextBlock nameTextBlock = new TextBlock();
            // Count - 1 is the index of the row just added, so caption and value sit on the same
            // row.
            nameTextBlock.SetValue(Grid.RowProperty, WorkpaperPropertiesGrid.RowDefinitions.Count - 1);
            nameTextBlock.SetValue(Grid.ColumnProperty, 0);
            nameTextBlock.Style = (Style)Resources["PropertyNameTextBlockStyle"];
            nameTextBlock.Text = fieldCaption;
            WorkpaperPropertiesGrid.Children.Add(nameTextBlock);

            // Create the workpaper property value Grid
            Grid propertyValueGrid = new Grid();
            propertyValueGrid.SetValue(Grid.RowProperty, WorkpaperPropertiesGrid.RowDefinitions.Count - 1);
            propertyValueGrid.SetValue(Grid.ColumnProperty, 1);

            // Add a ColumnDefinition to the Name/Value Grid.
            ColumnDefinition columnDef1 = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            };
            propertyValueGrid.ColumnDefinitions.Add(columnDef1);

            // Add a second, auto-sized ColumnDefinition to the Name/Value Grid.
            ColumnDefinition columnDef2 = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Auto),
            };
            propertyValueGrid.ColumnDefinitions.Add(columnDef2);

            // Create the workpaper property TextBox.
            TextBox textBox = new TextBox
            {
                Style = (Style)Resources["PropertyValueTextBoxStyle"],
            };
            textBox.SetValue(Grid.RowProperty, 0);
            textBox.SetValue(Grid.ColumnProperty, 0);
            // Trims and upper-cases the text when focus leaves the box.
            textBox.LostFocus += PropertyTextBox_LostFocus;
            propertyValueGrid.Children.Add(textBox);

            // A matching criterion with a null Value leaves the box empty.
            if (prevCriteria != null && prevCriteria.Value != null)
            {
                textBox.Text = prevCriteria.Value;
            }

            textBox.Tag = fieldName;
            _inputControls.Add(fieldName, textBox);

            // Add the Name/Value Grid to the parent Grid.
            WorkpaperPropertiesGrid.Children.Add(propertyValueGrid);
        }

        /// <summary>
        /// SignOff keys include the type's Id, for example Id 3 gives "SignOff3", so each sign-off
        /// type gets its own key. Unknown column types all map to "", so adding two of them would
        /// collide in the dictionaries.
        /// </summary>
        private static string GetStaticColumnName(WorkpaperGridColumn workpaperColumn)
        {
            switch (workpaperColumn.ColumnType)
            {
                case WorkpaperColumnType.Id:
                    return "WorkpaperId";
                case WorkpaperColumnType.BinderId:
                    return "BinderId";
                case WorkpaperColumnType.Reference:
                    return "Reference";
                case WorkpaperColumnType.Description:
                    return "Description";
                case WorkpaperColumnType.DocumentId:
                    return "DocumentId";
                case WorkpaperColumnType.FileType:
                    return "FileType";
                case WorkpaperColumnType.UserAssignment:
                    return "UserAssignment";
                case WorkpaperColumnType.Notes:
                    return "Notes";
                case WorkpaperColumnType.FolderPath:
                    return "FolderPath";
                case WorkpaperColumnType.SignOff:
                    return string.Format("SignOff{0}", workpaperColumn.SignOffType.Id);
                case WorkpaperColumnType.RollForward:
                    return "RollForward";
                default:
                    return "";
            }
        }

        /// <summary>
        /// AddGridRow appends a colon, for example "Description:"; SignOff uses the sign-off type's
        /// own Name, and unknown types give just ":".
        /// </summary>
        private static string GetStaticColumnCaption(WorkpaperGridColumn workpaperColumn)
        {
            switch (workpaperColumn.ColumnType)
            {
                case WorkpaperColumnType.Id:
                    return "Workpaper ID";
                case WorkpaperColumnType.BinderId:
                    return "Engagement ID";
                case WorkpaperColumnType.Reference:
                    return "Reference";
                case WorkpaperColumnType.Description:
                    return "Description";
                case WorkpaperColumnType.DocumentId:
                    return "Document ID";
                case WorkpaperColumnType.FileType:
                    return "File Type";
                case WorkpaperColumnType.UserAssignment:
                    return "User Assignment";
                case WorkpaperColumnType.Notes:
                    return "Notes";
                case WorkpaperColumnType.FolderPath:
                    return "Folder Path";
                case WorkpaperColumnType.SignOff:
                    return workpaperColumn.SignOffType.Name;
                case WorkpaperColumnType.RollForward:
                    return "Roll Forward";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Static because it works only on the sender, for example " ab1 " becomes "AB1"; other
        /// sender types are ignored.
        /// </summary>
        private static void PropertyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = (TextBox)sender;
                textBox.Text = textBox.Text.Trim().ToUpper();
            }
        }
    }
}
