/*
 * Shows a document's properties as a two-column WPF grid of name and value text blocks, rebuilt
 * whenever a non-null document is assigned. RenderPropertyRows clears the grid and then calls
 * AddGridRow once per row. AddGridRow shortens long text and puts the full text in a tooltip. A
 * cancel button click is passed on to the owner as an event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class DocumentPropertiesControl : UserControl
    {
        private GarneBex.BusinessObjects.DocumentManagement.FileSystemDocument _fileSystemDocument;

        public GarneBex.BusinessObjects.DocumentManagement.FileSystemDocument Document
        {
            get
            {
                return _fileSystemDocument;
            }
            set
            {
                // Assigning null stores it but leaves the previous rows on screen.
                _fileSystemDocument = value;

                if (_fileSystemDocument != null)
                    RenderPropertyRows();
            }
        }

        public DocumentPropertiesControl()
        {
            InitializeComponent();
        }

        private void RenderPropertyRows()
        {
            // Both children and row definitions are cleared so row indexes restart at zero;
            // otherwise each assignment would append below the old rows.
            DocumentPropertiesGrid.Children.Clear();
            DocumentPropertiesGrid.RowDefinitions.Clear();

            AddGridRow("Document ID", _fileSystemDocument.Id);

            foreach (GarneBex.BusinessObjects.DocumentManagement.FileSystemDocumentProperty property in _fileSystemDocument.DocumentProperties)
            {
                AddGridRow(property.Name, property.Value);
            }

            // The file size row appears only when the document has at least one property.
            if (_fileSystemDocument.DocumentProperties.Count > 0)
            {
                AddGridRow("File size", _fileSystemDocument.FileSizeKb);
            }
        }

        private void AddGridRow(string fieldName, string fieldValue)
        {
            RowDefinition row = new RowDefinition();

            row.Height = new GridLength(30, GridUnitType.Pixel);

            DocumentPropertiesGrid.RowDefinitions.Add(row);

            //Add the document property name
            TextBlock propertyNameTextBlock = new TextBlock();

            // Count - 1 is the index of the row just added, so both text blocks of a call share
            // that row.
            propertyNameTextBlock.SetValue(Grid.RowProperty, DocumentPropertiesGrid.RowDefinitions.Count - 1);
            propertyNameTextBlock.SetValue(Grid.ColumnProperty, 0);
            propertyNameTextBlock.Style = (Style)Resources["PropertyNameTextBlockStyle"];
            propertyNameTextBlock.Margin = new Thickness(0, 0, 15, 0);

            // A 20-character name shows its first 12 characters plus "..." with no colon, and the
            // full name goes in the tooltip; names of 15 characters or fewer get a trailing colon
            // instead.
            if (fieldName.Length > 15)
            {
                propertyNameTextBlock.Text = fieldName.Substring(0, 12) + "...";
                propertyNameTextBlock.SetValue(ToolTipService.ToolTipProperty, fieldName);
            }
            else
            {
                propertyNameTextBlock.Text = fieldName + ":";
            }

            DocumentPropertiesGrid.Children.Add(propertyNameTextBlock);

            //Add the document property value
            TextBlock propertyValueTextBlock = new TextBlock();

            propertyValueTextBlock.SetValue(Grid.RowProperty, DocumentPropertiesGrid.RowDefinitions.Count - 1);
            propertyValueTextBlock.SetValue(Grid.ColumnProperty, 1);
            propertyValueTextBlock.Style = (Style)Resources["PropertyValueTextBlockStyle"];

            // A 50-character value shows its first 45 characters plus "...", with the full value
            // in the tooltip; a null value leaves the text empty.
            if (fieldValue != null && fieldValue.Length >= 45)
            {
                propertyValueTextBlock.Text = fieldValue.Substring(0, 45) + "...";
                propertyValueTextBlock.SetValue(ToolTipService.ToolTipProperty, fieldValue);
            }
            else
            {
                propertyValueTextBlock.Text = fieldValue;
            }

            DocumentPropertiesGrid.Children.Add(propertyValueTextBlock);
        }

        public event EventHandler CancelClicked;

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Raised only when there is at least one subscriber, with a GenericEventArgs<object>
            // as the arguments.
            if (CancelClicked != null)
                CancelClicked(this, new GarneBex.BusinessObjects.Events.GenericEventArgs<object>());
        }
    }
}
