/*
 * A WPF user control that keeps an ordered list of formula pieces in Formulas, shows them in
 * _gridFormulas and joins them into one Excel formula string. The Add button raises OnAddVariable,
 * and AddFormula appends a piece. Double-clicking a row copies it into FormulaToEdit and raises
 * OnEditVariable, and EditFormula writes changes back into the selected row. Delete and the up and
 * down buttons change the collection, rebind the grid and restore a selection. EnableControls
 * recomputes which buttons work from the selection and ProcessingMultipleCells.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Office;
using GarneBex.Office.Services;
using GarneBex.Office.Converters;

#endregion

namespace GarneBex.OfficeCommon.Controls
{
	public partial class FormulaSourceControl : UserControl
	{
		#region Properties

		/// <summary>
		/// Supplies the period, year, balance type and filter values that GetCompleteFormulaText
		/// stamps onto every piece. It is read without a null check, so it must be set before that
		/// call.
		/// </summary>
		public OfficeFormulaSummary CurrentFormula { get; set; }

		/// <summary>
		/// Holds the result of Copy() on the double-clicked row at the moment OnEditVariable is
		/// raised.
		/// </summary>
		public OfficeFormulaSummary FormulaToEdit { get; set; }

		public ObservableCollection<OfficeFormulaSummary> Formulas { get; set; }

		public ObservableCollection<OfficeFormulaOperator> FormulaOperators { get; set; }

		public EngagementStructureType EngagementStructure { get; set; }

		/// <summary>
		/// Used to control whether the grid is updated or not.
		/// </summary>
		public bool ProcessingMultipleCells { get; set; }
		#endregion

		#region Events / Delegates

		public event EventHandler OnAddVariable;
		public event EventHandler OnEditVariable;

		#endregion

		#region Constructors / Destructors

		public FormulaSourceControl()
		{
			// OfficeFormulaOperator.None is not offered here, so the grid can only pick one of
			// these four operators.
			FormulaOperators = new ObservableCollection<OfficeFormulaOperator>
			{
				OfficeFormulaOperator.Add,
				OfficeFormulaOperator.Subtract,
				OfficeFormulaOperator.Divide,
				OfficeFormulaOperator.Multiply
			};
			InitializeComponent();

			// Created after InitializeComponent, and bound to the grid by Refresh when the control
			// loads.
			Formulas = new ObservableCollection<OfficeFormulaSummary>();

			// Each row gets the double-click handler when it loads and loses it again when it
			// unloads.
			_gridFormulas.LoadingRow += GridFormulas_LoadingRow;

			_gridFormulas.UnloadingRow += GridFormulas_UnloadingRow;
		}

		#endregion

		#region Methods / Functions

		private void UserControlLoaded(object sender, RoutedEventArgs e)
		{
			// Divisional shows only the division column, and FundGroup shows the fund and fund set
			// columns. Any other structure leaves all three columns as the markup declares them.
			if (EngagementStructure == EngagementStructureType.Divisional)
			{
				DivisionTemplateColumn.Visibility = Visibility.Visible;
			}

			if (EngagementStructure == EngagementStructureType.FundGroup)
			{
				FundTemplateColumn.Visibility = Visibility.Visible;
				FundSetTemplateColumn.Visibility = Visibility.Visible;
			}

			Refresh();
		}

		#region Button Handlers

		private void BtnAddClick(object sender, RoutedEventArgs e)
		{
			if (OnAddVariable != null)
			{
				OnAddVariable(this, EventArgs.Empty);
			}
		}

		private void BtnDownClick(object sender, RoutedEventArgs e)
		{
			MoveCurrentItem(1);
		}

		private void BtnUpClick(object sender, RoutedEventArgs e)
		{
			MoveCurrentItem(-1);
		}

		private void BtnDeleteClick(object sender, RoutedEventArgs e)
		{
			if (!(_gridFormulas.SelectedItem is OfficeFormulaSummary item))
			{
				return;
			}

			// Chooses which row to select after removal. If the only row is deleted, index -1
			// selects nothing. With three rows, deleting index 2 selects index 1. Deleting index 1
			// keeps index 1, which is then the following item.
			var selectedIndex = _gridFormulas.SelectedIndex;

			if (selectedIndex == 0 && Formulas.Count == 1)
			{
				selectedIndex = -1;
			}

			if (Formulas.Count > 1 && selectedIndex == Formulas.Count - 1)
			{
				selectedIndex = Formulas.Count - 2;
			}

			Formulas.Remove(item);
			ResetFormulasAfterOperation(selectedIndex);
		}

		#endregion

		/// <summary>
		/// Prevent showing the "overflow" button at the end of the toolbar.
		/// </summary>
		private void ToolBarLoaded(object sender, RoutedEventArgs e)
		{
			if (!(sender is ToolBar toolBar))
			{
				return;
			}

			// Collapses the template part named OverflowGrid if the toolbar's template has one.
			if (toolBar.Template.FindName("OverflowGrid", toolBar) is FrameworkElement overflowGrid)
			{
				overflowGrid.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Only the period and filter fields come from periodSpecifiers; every other field stays as
		/// currentFormula carries it. A None operator becomes Add.
		/// </summary>
		public void AddFormula(OfficeFormulaSummary currentFormula, OfficeFormulaSummary periodSpecifiers)
		{
			currentFormula.Period = periodSpecifiers.Period;
			currentFormula.Year = periodSpecifiers.Year;
			currentFormula.BalanceType = periodSpecifiers.BalanceType;
			currentFormula.FilterType = periodSpecifiers.FilterType;
			currentFormula.FilterCondition = periodSpecifiers.FilterCondition;
			currentFormula.FilterToCondition = periodSpecifiers.FilterToCondition;

			if (currentFormula.FormulaOperator == OfficeFormulaOperator.None)
			{
				currentFormula.FormulaOperator = OfficeFormulaOperator.Add;
			}
			Formulas.Add(currentFormula);
		}

		public string GetCompleteFormulaText()
		{
			var fullText = new StringBuilder();
			var formulaBuilder = new ExcelFormulaBuilder();
			var converter = new OperatorSymbolConverter();

			// Each piece's own operator is written after its text. With pieces A, B and C the
			// result is A, op(A), B, op(B), C. The last piece's operator is never used.
			for (var i = 0; i < Formulas.Count; i++)
			{
				var currentFormulaSummary = Formulas[i];

				// This writes into the items held in Formulas, so calling this method also changes
				// the stored pieces.
				currentFormulaSummary.Period = CurrentFormula.Period;
				currentFormulaSummary.Year = CurrentFormula.Year;
				currentFormulaSummary.BalanceType = CurrentFormula.BalanceType;

				if (CanApplyFilter(currentFormulaSummary))
				{
					currentFormulaSummary.FilterType = CurrentFormula.FilterType;
					currentFormulaSummary.FilterCondition = CurrentFormula.FilterCondition;
					currentFormulaSummary.FilterToCondition = CurrentFormula.FilterToCondition;
				}

				var formulaText = formulaBuilder.BuildExcelFormula(currentFormulaSummary);

				// Only the first piece keeps its "=", so the joined text reads as a single
				// formula. A later piece loses only its leading "=", so any in its body stay.
				if (i != 0)
				{
					formulaText = formulaText.TrimStart('=');
				}

				fullText.Append(formulaText);

				if (i != Formulas.Count - 1)
				{
					var operatorString = converter.Convert(currentFormulaSummary.FormulaOperator, typeof(string), null, null).ToString();

					// When the converter yields "(none)", no separator is appended, and the next
					// piece's text follows directly.
					if (operatorString != "(none)")
					{
						fullText.Append($" {operatorString} ");
					}
				}
			}

			return fullText.ToString();
		}

		/// <summary>
		/// Filters are only applied to account period values and not to other types of calculations. 
		/// </summary>
		public bool CanApplyFilter(OfficeFormulaSummary formula)
		{
			// A formula-type piece qualifies if any piece in Formulas, itself included, uses one
			// of the five listed source types. It returns false when Formulas is null. Any other
			// piece qualifies only by its own source type, and a null DataSourceInfo gives false.
			if (formula.IsFormulaType)
			{
				// return true if any of the sources is a valid source for filterting.
				if (Formulas != null)
					return Formulas.Any(item => item.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountGrouping
										   || item.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.TaxCode
										   || item.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.M3TaxCode
										   || item.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountType
								|| item.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.NetIncome);
			}
			else if (formula.DataSourceInfo != null)
			{
				if (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountGrouping
								|| formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.TaxCode
								|| formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.M3TaxCode
								|| formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountType
								|| formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.NetIncome)
				{
					return true;
				}
			}

			return false;
		}

		public void EditFormula(OfficeFormulaSummary currentFormula, OfficeFormulaSummary periodSpecifiers)
		{
			// The selected index is used to index Formulas directly, which works because Formulas
			// is the grid's ItemsSource.
			if (!(_gridFormulas.SelectedItem is OfficeFormulaSummary))
			{
				return;
			}

			var itemToUpdate = Formulas[_gridFormulas.SelectedIndex];

			// Identity and source fields come from currentFormula. Period, filter and
			// DivisionBinder come from periodSpecifiers. The existing operator is kept unless it
			// is None.
			itemToUpdate.DataSourceInfo = currentFormula.DataSourceInfo;
			itemToUpdate.Name = currentFormula.Name;
			itemToUpdate.ResultType = currentFormula.ResultType;
			itemToUpdate.DivisionDisplayName = currentFormula.DivisionDisplayName;
			itemToUpdate.FundFilterType = currentFormula.FundFilterType;
			itemToUpdate.FundName = currentFormula.FundName;
			itemToUpdate.FundDispName = currentFormula.FundDispName;
			itemToUpdate.FundSetName = currentFormula.FundSetName;
			itemToUpdate.DivisionBinder = periodSpecifiers.DivisionBinder;
			itemToUpdate.Period = periodSpecifiers.Period;
			itemToUpdate.Year = periodSpecifiers.Year;
			itemToUpdate.BalanceType = periodSpecifiers.BalanceType;
			itemToUpdate.FilterType = periodSpecifiers.FilterType;
			itemToUpdate.FilterCondition = periodSpecifiers.FilterCondition;
			itemToUpdate.FilterToCondition = periodSpecifiers.FilterToCondition;
			if (itemToUpdate.FormulaOperator == OfficeFormulaOperator.None)
			{
				itemToUpdate.FormulaOperator = OfficeFormulaOperator.Add;
			}
		}

		internal void Refresh()
		{
			// Clearing ItemsSource before setting it again makes the grid rebuild its rows from
			// the current Formulas.
			_gridFormulas.ItemsSource = null;
			_gridFormulas.ItemsSource = Formulas;
		}

		private void MoveCurrentItem(int numPositionsToMove)
		{
			var currentSelectedIndex = _gridFormulas.SelectedIndex;
			var postitionOfNewLocation = currentSelectedIndex + numPositionsToMove;

			// Moving outside the list does nothing. For example, with three items and index 2
			// selected, a move of +1 targets index 3, which is greater than 2, so the method
			// returns.
			if (currentSelectedIndex < 0 || postitionOfNewLocation < 0
				|| currentSelectedIndex > _gridFormulas.Items.Count - 1
				|| postitionOfNewLocation > _gridFormulas.Items.Count - 1)
			{
				return;
			}

			// Swaps the two entries and then selects the moved item at its new index, so repeated
			// clicks keep moving the same item.
			var itemToKeep = Formulas[postitionOfNewLocation];
			Formulas[postitionOfNewLocation] = Formulas[currentSelectedIndex];
			Formulas[currentSelectedIndex] = itemToKeep;

			ResetFormulasAfterOperation(postitionOfNewLocation);
			EnableControls();
		}

		private void ResetFormulasAfterOperation(int targetPosition)
		{
			_gridFormulas.ItemsSource = null;
			_gridFormulas.ItemsSource = Formulas;
			// The selection is cleared first, so a targetPosition of -1 leaves no row selected.
			_gridFormulas.SelectedIndex = -1;
			if (targetPosition != -1)
			{
				_gridFormulas.SelectedItem = Formulas[targetPosition];
			}

		}

		private void GridFormulasSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			EnableControls();
		}

		private void EnableControls()
		{
			var selectedIndex = _gridFormulas.SelectedIndex;
			var gridCount = _gridFormulas.Items.Count;
			// While ProcessingMultipleCells is true, every button and the grid are disabled.
			// Otherwise Down needs a selection that is not the last row, and Up needs a selection
			// that is not the first. For example, with two rows and index 1 selected, Down is off
			// and Up is on.
			_btnAdd.IsEnabled = !ProcessingMultipleCells;
			_btnDelete.IsEnabled = selectedIndex != -1 && !ProcessingMultipleCells;
			_btnDown.IsEnabled = selectedIndex > -1 && gridCount > 1 &&
				selectedIndex != _gridFormulas.Items.Count - 1 && !ProcessingMultipleCells;
			_btnUp.IsEnabled = selectedIndex > 0 && gridCount > 1 && !ProcessingMultipleCells;
			_gridFormulas.IsEnabled = !ProcessingMultipleCells;
		}

		private void GridFormulas_UnloadingRow(object sender, DataGridRowEventArgs e)
		{
			e.Row.MouseLeftButtonDown -= GridFormulasRow_MouseLeftButtonDown;
		}

		private void GridFormulas_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			e.Row.MouseLeftButtonDown += GridFormulasRow_MouseLeftButtonDown;
		}

		private void GridFormulasRow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Single clicks fall through to the grid's normal selection handling, and only a
			// double click starts an edit.
			if (e.ClickCount != 2)
			{
				return;
			}

			if (!(_gridFormulas.SelectedItem is OfficeFormulaSummary item))
			{
				return;
			}

			FormulaToEdit = item.Copy();

			// If no handler is attached, the copy is still stored in FormulaToEdit but nothing
			// else happens.
			if (OnEditVariable != null)
			{
				OnEditVariable(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
