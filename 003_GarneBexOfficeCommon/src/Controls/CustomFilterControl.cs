/*
 * Edits one trial-balance column filter held in a FilterDetail. When the control loads, it fills a
 * comparison list chosen by the field's column type, then restores the saved comparison and
 * criteria text. GetCurrentFilter writes the user's choices back into the same object. Selecting a
 * comparison decides which criteria boxes, the "to" label and the wildcard legends are visible,
 * then focuses the first visible box. SetCurrentFilter must be called before the control loads,
 * because loading is what fills the fields. OK, Cancel and Clear clicks are passed on through
 * settable handler properties with an empty GenericEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.Translations;

namespace GarneBex.OfficeCommon.Controls
{
	public partial class CustomFilterControl : UserControl
	{
		/// <summary>
		/// Read by almost every method. SetCurrentFilter replaces it, and GetCurrentFilter changes
		/// it in place.
		/// </summary>
		private FilterDetail _currentFilter;
		/// <summary>
		/// The comparison list last bound to _listComparisons, kept so a saved comparison can be
		/// matched by its ComparisonText.
		/// </summary>
		private List<FilterFieldComparison> _ffcCollection;

		#region Construction

		public CustomFilterControl()
		{
			InitializeComponent();
			// Criteria boxes and legends stay hidden until a comparison is selected.
			HideAllCriteriaControls();
			HideWildcardLegends();

			// This default has no Field, so PopulateFilterFields returns at once unless
			// SetCurrentFilter supplies a filter first.
			_currentFilter = new FilterDetail();
		}

		#endregion


		#region Events

		/// <summary>
		/// These are plain properties, not events, so assigning one replaces any earlier handler.
		/// Each click handler checks for null before calling it.
		/// </summary>
		public EventHandler OkClicked { get; set; }
		public EventHandler CancelClicked { get; set; }
		public EventHandler ClearClicked { get; set; }

		private void OkClick(object sender, RoutedEventArgs e)
		{
			if (OkClicked != null)
				OkClicked(this, new GenericEventArgs<object>());
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			if (CancelClicked != null)
				CancelClicked(this, new GenericEventArgs<object>());
		}

		private void ClearClick(object sender, RoutedEventArgs e)
		{
			if (ClearClicked != null)
				ClearClicked(this, new GenericEventArgs<object>());
		}

		#endregion

		private void UserControlLoaded(object sender, RoutedEventArgs e)
		{
			if (_listComparisons == null)
				return;

			// Focusing is put off until the list itself has loaded.
			_listComparisons.Loaded += ListComparisonsLoaded;

			PopulateFilterFields();
		}

		private void ListComparisonsLoaded(object sender, RoutedEventArgs e)
		{
			Focus();

			MoveToFirstUnhiddenCriteriaControl();
		}

		private void ListComparisonsSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Setting ItemsSource to null in PopulateComparisons clears the selection and raises
			// this handler with no item, hence the guard.
			if (_listComparisons.SelectedItem == null)
				return;

			HideAllCriteriaControls();
			HideWildcardLegends();

			var filterFieldComparison = (FilterFieldComparison)_listComparisons.SelectedItem;
			// Text-matching comparisons also show the wildcard legends. IsBetween shows the range
			// controls. Any index not listed leaves every criteria control hidden.
			switch (filterFieldComparison.Index)
			{
				case FilterFieldComparisonIndex.StartsWith:
				case FilterFieldComparisonIndex.Contains:
				case FilterFieldComparisonIndex.MatchesPattern:
					ShowBaseCriteriaControls();
					ShowWildcardLegends();
					break;
				case FilterFieldComparisonIndex.Is:
				case FilterFieldComparisonIndex.IsGreaterThan:
				case FilterFieldComparisonIndex.IsGreaterThanOrEqual:
				case FilterFieldComparisonIndex.IsLessThan:
				case FilterFieldComparisonIndex.IsLessThanOrEqual:
				case FilterFieldComparisonIndex.IsNot:
				case FilterFieldComparisonIndex.IsBlank:
					ShowBaseCriteriaControls();
					break;
				case FilterFieldComparisonIndex.IsBetween:
					ShowRangeCriteriaControls();
					break;
			}

			MoveToFirstUnhiddenCriteriaControl();
		}

		private void PopulateFilterFields()
		{
			if (_currentFilter == null || _currentFilter.Field == null)
				return;

			FieldName.Header = _currentFilter.Field.FieldName;

			// The list must be bound first, because the saved comparison is looked up in the new
			// _ffcCollection.
			PopulateComparisons(_currentFilter.Field.ColType);
			if (_listComparisons.Items.Count > 0)
			{
				// If no item has the same ComparisonText, FirstOrDefault gives null and the list
				// is left with no selection.
				if (_currentFilter.Comparison != null)
					_listComparisons.SelectedItem =
						_ffcCollection.FirstOrDefault(ffc => ffc.ComparisonText == _currentFilter.Comparison.ComparisonText);
				else
					_listComparisons.SelectedIndex = 0;
			}

			// Balance fields show no criteria boxes, so no text is restored into them.
			if (_currentFilter.Field.IsBalanceAnyType())
			{
				double amount;
				double.TryParse(_currentFilter.BaseComparisonValue, out amount);

				if (!string.IsNullOrEmpty(_currentFilter.LimitComparisonValue))
				{
					double amount2;
					double.TryParse(_currentFilter.LimitComparisonValue, out amount2);
				}
			}
			else
			{
				// Empty saved values leave whatever text is already in the boxes.
				if (!string.IsNullOrEmpty(_currentFilter.BaseComparisonValue))
					_textCriteriaBase.Text = _currentFilter.BaseComparisonValue;
				if (!string.IsNullOrEmpty(_currentFilter.LimitComparisonValue))
					_textCriteriaLimit.Text = _currentFilter.LimitComparisonValue;
			}
		}

		#region Criteria Control Visibility

		private void HideAllCriteriaControls()
		{
			_textCriteriaBase.Visibility = Visibility.Collapsed;
			_textCriteriaLimit.Visibility = Visibility.Collapsed;
			_labelTo.Visibility = Visibility.Collapsed;
		}

		private void ShowBaseCriteriaControls()
		{
			_textCriteriaLimit.Visibility = Visibility.Collapsed;

			// Balance fields never show the base box. For example, Balance with Is leaves every
			// box collapsed.
			_textCriteriaBase.Visibility = _currentFilter.Field.IsBalanceAnyType() ? Visibility.Collapsed : Visibility.Visible;
			
			_labelTo.Visibility = Visibility.Collapsed;
		}

		private void ShowRangeCriteriaControls()
		{
			if (_currentFilter.Field.IsBalanceAnyType())
			{
				_textCriteriaBase.Visibility = Visibility.Collapsed;
				_textCriteriaLimit.Visibility = Visibility.Collapsed;
			}
			else
			{
				_textCriteriaBase.Visibility = Visibility.Visible;
				_textCriteriaLimit.Visibility = Visibility.Visible;
			}

			// The "to" label is shown even for balance fields, where both boxes stay collapsed.
			_labelTo.Visibility = Visibility.Visible;
		}

		#endregion

		private void PopulateComparisons(TbFieldType fieldIndex)
		{
			_listComparisons.ItemsSource = null;
			// A TbFieldType not listed here leaves _ffcCollection unchanged. The previous list is
			// bound again, or null on the first call.
			switch (fieldIndex)
			{
				case TbFieldType.AccountNumber:
					_ffcCollection = new FilterFieldComparisonCollection().AccountFilterFields;
					break;
				case TbFieldType.AccountDescription:
					_ffcCollection = new FilterFieldComparisonCollection().AccountDescriptionFields;
					break;
				case TbFieldType.GroupingCode:
					_ffcCollection = new FilterFieldComparisonCollection().GroupingCodeFilterFields;
					break;
				case TbFieldType.GroupingSubcode:
					_ffcCollection = new FilterFieldComparisonCollection().GroupingSubcodeFilterFields;
					break;
				case TbFieldType.AccountType:
					_ffcCollection = new FilterFieldComparisonCollection().AccountTypeFilterFields;
					break;
				case TbFieldType.TaxCode:
					_ffcCollection = new FilterFieldComparisonCollection().TaxCodeFilterFields;
					break;
				case TbFieldType.TaxSubcode:
					_ffcCollection = new FilterFieldComparisonCollection().TaxSubcodeFilterFields;
					break;
				case TbFieldType.M3TaxCode:
				case TbFieldType.M3TaxSubcode:
					_ffcCollection = new FilterFieldComparisonCollection().M3FilterFields;
					break;
				case TbFieldType.Balance:
				case TbFieldType.BalanceDebit:
				case TbFieldType.BalanceCredit:
					_ffcCollection = new FilterFieldComparisonCollection().BalanceFields;
					break;
			}
			_listComparisons.ItemsSource = _ffcCollection;
			_listComparisons.DisplayMemberPath = "ComparisonText";
		}

		private void MoveToFirstUnhiddenCriteriaControl()
		{
			// The base box is tried before the limit box, so for a range the focus lands on the
			// lower bound.
			foreach (var control in new[] { _textCriteriaBase, _textCriteriaLimit })
			{
				if (control.Visibility != Visibility.Visible)
					continue;

				control.Focus();
				break;
			}
		}

		#region Wildcard Legends

		private void HideWildcardLegends()
		{
			ShowWildcardLegends(Visibility.Collapsed);
		}

		/// <summary>
		/// With no argument this shows the legends. HideWildcardLegends reuses it with Collapsed.
		/// </summary>
		private void ShowWildcardLegends(Visibility vis = Visibility.Visible)
		{
			_txtWildcardLegend1.Visibility = vis;
			_txtWildcardLegend2.Visibility = vis;
			_txtWildcardLegend3.Visibility = vis;
		}

		#endregion

		public void SetCurrentFilter(FilterDetail filterDetail)
		{
			// The list and boxes reflect the new filter only when the control next loads, since
			// nothing is repopulated here.
			_currentFilter = filterDetail;
		}

		public FilterDetail GetCurrentFilter(FilterDetailAction filterDetailAction)
		{
			// This becomes null when no comparison is selected.
			_currentFilter.Comparison = (FilterFieldComparison)_listComparisons.SelectedItem;
			// For balance fields the stored criteria values are returned unchanged.
			if (!_currentFilter.Field.IsBalanceAnyType())
			{
				// ClearFilter empties the boxes first, so the returned filter carries empty
				// criteria strings.
				if (filterDetailAction == FilterDetailAction.ClearFilter)
				{
					_textCriteriaBase.Text = string.Empty;
					_textCriteriaLimit.Text = string.Empty;
				}
				_currentFilter.BaseComparisonValue = _textCriteriaBase.Text;
				_currentFilter.LimitComparisonValue = _textCriteriaLimit.Text;
			}

			return _currentFilter;
		}

		public void SetSelectedIndexAtFirstRow()
		{
			_listComparisons.SelectedIndex = 0;
		}
	}
}
