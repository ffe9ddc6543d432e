/*
 * Hosts a WPF FormulaDetailsControl inside a Windows Forms ElementHost, so a WPF formula editor
 * can be placed in a WinForms pane. Callers set DataProvider, FormulaText, CurrentFormula,
 * EditingMultipleFormulas and MultiSelService before the Load event, because the Load handler
 * copies them into the child and subscribes to its OK event. When the child reports OK, the
 * container works in one of two modes. With a MultiSelService, it compares the edited summary
 * against the service's common summary and passes only the changed fields to UpdateFormulas.
 * Without one, it stores the resulting formula text and raises OnInsertVariable.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Services;
using GarneBex.Office.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace GarneBex.OfficeCommon.Controls
{
    public class FormulaPaneContainerControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The single WPF editor instance, created with the container and made the ElementHost
        /// child in the constructor; it is public, so outside code can reach its named parts
        /// directly.
        /// </summary>
        public readonly FormulaDetailsControl _detailsControl = new FormulaDetailsControl();
        /// <summary>
        /// Backing field for EditingMultipleFormulas, kept so the setter can tell whether the value
        /// really changed.
        /// </summary>
        private bool _editingMultipleFormulas;
        private IContainer components;
        private ElementHost elementHost1;

        /// <summary>
        /// Read by the Load handler to seed the editor's initial text, then overwritten with the
        /// finished formula after OK in single mode.
        /// </summary>
        public string FormulaText { get; set; }

        public OfficeDataProvider DataProvider { get; set; }

        public bool HasMultipleFormulas { get; set; }

        public OfficeFormulaSummary CurrentFormula { get; set; }
        /// <summary>
        /// When non-null, OK is treated as an edit of several selected formulas instead of one.
        /// </summary>
        public MultiSelectionService MultiSelService { get; set; }

        public bool EditingMultipleFormulas
        {
            get { return _editingMultipleFormulas; }
            set
            {
                // Forwards to the child only on a real change, so setting the same value again
                // leaves the editor untouched.
                if (value != _editingMultipleFormulas)
                {
                    _editingMultipleFormulas = value;
                    _detailsControl.EditingMultipleFormulas = _editingMultipleFormulas;
                }
            }
        }

        /// <summary>
        /// Raised only in single mode, after FormulaText and HasMultipleFormulas are updated; the
        /// payload is the editor's selected date format, not the formula, so handlers read
        /// FormulaText from the sender.
        /// </summary>
        public event EventHandler<GenericEventArgs<string>> OnInsertVariable;

        public FormulaPaneContainerControl()
        {
            InitializeComponent();
            // Assigned after InitializeComponent because the designer code sets Child to null.
            elementHost1.Child = _detailsControl;
        }

        public void FormulaPaneContainerControl_Load(object sender, EventArgs e)
        {
            // The OK subscription happens here, so a container that never loads never reacts to
            // the editor's OK button.
            _detailsControl.OnOkButton += CtrlOnOkButton;

            // An empty or null FormulaText leaves the editor's own initial text in place.
            if (!string.IsNullOrEmpty(FormulaText)) _detailsControl.InitialFormulaText = FormulaText;

            _detailsControl.DataProvider = DataProvider;
            _detailsControl.EditingMultipleFormulas = EditingMultipleFormulas;
            
            if(MultiSelService != null)
            {
                _detailsControl.CombinedProperties = MultiSelService.CombinedProperties;
            }


            //Hide the format properties when the formula belongs to the Excel add-in.
            if (CurrentFormula != null && CurrentFormula.IsExcelAddIn)
            {
                // Collapses every format label, combo and required marker so that Excel add-in
                // formulas show no number formatting options.
                _detailsControl._labelFormatType.Visibility = Visibility.Collapsed;
                _detailsControl._labelDecimalPlaces.Visibility = Visibility.Collapsed;
                _detailsControl._labelNegSign.Visibility = Visibility.Collapsed;
                _detailsControl._labelZeroAmounts.Visibility = Visibility.Collapsed;
                _detailsControl._comboFormatType.Visibility = Visibility.Collapsed;
                _detailsControl._comboNegSign.Visibility = Visibility.Collapsed;
                _detailsControl._comboZeroAmounts.Visibility = Visibility.Collapsed;
                _detailsControl._comboDecimalPlaces.Visibility = Visibility.Collapsed;
                _detailsControl._requiredDecimalPlaces.Visibility = Visibility.Collapsed;
                _detailsControl._requiredFormatType.Visibility = Visibility.Collapsed;
                _detailsControl._requiredNegSign.Visibility = Visibility.Collapsed;
                _detailsControl._requiredZeroAmounts.Visibility = Visibility.Collapsed;
                // Moves the date label and combo to Grid row 13 and the button stack to row 14;
                // these numbers assume the child's grid layout and must follow any change to it.
                _detailsControl._labelDate.SetValue(System.Windows.Controls.Grid.RowProperty, 13);
                _detailsControl._comboDate.SetValue(System.Windows.Controls.Grid.RowProperty, 13);
                _detailsControl._stackBtn.SetValue(System.Windows.Controls.Grid.RowProperty, 14);
            }

        }

       

        private void CtrlOnOkButton(object sender, EventArgs e)
        {
            // Events from any sender other than a FormulaDetailsControl are ignored.
            FormulaDetailsControl ctrl = sender as FormulaDetailsControl;

            if (ctrl == null) return;

            if(MultiSelService != null)
            {
                ProcessMultipleVariables(ctrl.CurrentFormula);
            }
            else
            {
                // Passes CompleteFormulaText, the HasMultipleFormulas flag and the edited summary
                // from the editor that raised OK.
                UpdateSingleVariable(ctrl.CompleteFormulaText, ctrl.CurrentFormula, ctrl.HasMultipleFormulas);
            }
            
        }

        private void UpdateSingleVariable(string formulaText, OfficeFormulaSummary formula, bool hasMultipleFormulas)
        {
            FormulaText = formulaText;
            HasMultipleFormulas = hasMultipleFormulas;
            // When the editor produced no text, the formula is rebuilt from the summary by
            // ExcelFormulaBuilder.
            if (string.IsNullOrEmpty(formulaText))
            {
                var builder = new ExcelFormulaBuilder();
                FormulaText = builder.BuildExcelFormula(formula);
            }
            if (OnInsertVariable != null)
                OnInsertVariable.Invoke(this, new GenericEventArgs<string>(_detailsControl.SelectedDateFormat));
        }

        /// <summary>
        /// Builds a fresh summary that holds only fields that differ from
        /// MultiSelService.CommonSummary; fields not copied keep the defaults of a new
        /// OfficeFormulaSummary. Most branches also write the new value into CommonSummary, so a
        /// later OK compares against the latest edit.
        /// </summary>
        private void ProcessMultipleVariables(OfficeFormulaSummary formula)
        {
            // Create a new formula summary with the differences
            OfficeFormulaSummary newFormulaInfo = new OfficeFormulaSummary();
            
            // DataSource
            if (MultiSelService.CommonSummary.DataSourceInfo.DataSourceType != formula.DataSourceInfo.DataSourceType)
            {
                // Only the type and description are copied, into a new FormulaDataSourceInfo.
                newFormulaInfo.DataSourceInfo = new FormulaDataSourceInfo()
                {
                    DataSourceType = formula.DataSourceInfo.DataSourceType,
                    Description = formula.DataSourceInfo.Description,
                };
            }

            // Variable Name
            if (MultiSelService.CommonSummary.Name != formula.Name)
            {
                newFormulaInfo.Name = formula.Name;
                MultiSelService.CommonSummary.Name = formula.Name;
            }

            // Sign Type
            if (MultiSelService.CommonSummary.SelectedSignType != formula.SelectedSignType)
            {
                // The chained assignment writes the sign type to both the common summary and the
                // difference summary.
                MultiSelService.CommonSummary.SelectedSignType = newFormulaInfo.SelectedSignType = formula.SelectedSignType;
            }


            // ResultType (change can come from both Amounts/Props Tab)
            if (MultiSelService.CommonSummary.ResultType != formula.ResultType)
            {
                newFormulaInfo.ResultType = formula.ResultType;
                MultiSelService.CommonSummary.ResultType = formula.ResultType;
            }
            

            // Year - we need to check if it contains [XXXX] version of Year, no common year in formula
            if (formula.Year != null && !formula.Year.Contains(string.Format("[{0}]",MultiSelService.CommonSummary.Year)))
            {
                // Year uses containment, not equality: with a common Year of 2023, a formula Year
                // containing "[2023]" counts as unchanged, but a plain "2023" or "2024" does not
                // contain it and is copied. A null Year is never copied.
                newFormulaInfo.Year = formula.Year;
                MultiSelService.CommonSummary.Year = formula.Year;
            }

            // Period - we need to check if it contains [MonthCode] version of Period, no common year and period in formula
            if (formula.Period != null && !formula.Period.Contains(string.Format("[{0}]", MultiSelService.CommonSummary.Period)))
            {
                // Period follows the same bracket containment rule as Year, and a null Period is
                // never copied.
                newFormulaInfo.Period = formula.Period;
                MultiSelService.CommonSummary.Period = formula.Period;
            }
            // BalanceType
            if (MultiSelService.CommonSummary.BalanceType != formula.BalanceType)
            {
                newFormulaInfo.BalanceType = formula.BalanceType;
                MultiSelService.CommonSummary.BalanceType = formula.BalanceType;
            }



            // For Division Display Name and FundFilterType/FundName, FundSetName to change, we need to check 
            // the common engagement structure type of the target binder
            EngagementStructureType commonEngagementStructureType = EngagementStructureType.None;
            // Stays null, and the structure type stays None, unless the target binder is
            // divisional; both are passed to UpdateFormulas.
            List<Division> commonDivisions = null;

            // A null TargetBinderInfo skips both the divisional and the fund group blocks, so
            // division and fund fields are never reported as changed.
            if (DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional)
            {
                // MultiDivisions
                commonEngagementStructureType = EngagementStructureType.Divisional;
                commonDivisions = DataProvider.TargetBinderInfo.ActiveDivisions;
                if (MultiSelService.CommonSummary.DivisionDisplayName != formula.DivisionDisplayName)
                {
                    // A null display name is sent as an empty string in the difference summary,
                    // while the common summary stores the null itself.
                    newFormulaInfo.DivisionDisplayName = formula.DivisionDisplayName ?? string.Empty;
                    MultiSelService.CommonSummary.DivisionDisplayName = formula.DivisionDisplayName;
                }

            }

            //EngagementType EntityType
            if (DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.FundGroup)
            {
                // FundFilterType
                if (MultiSelService.CommonSummary.FundFilterType != formula.FundFilterType)
                {
                    // The fund fields are compared only for fund group binders; other structures
                    // ignore them.
                    newFormulaInfo.FundFilterType = formula.FundFilterType;
                    MultiSelService.CommonSummary.FundFilterType = formula.FundFilterType;
                }

                // FundName
                if (MultiSelService.CommonSummary.FundName != formula.FundName)
                {
                    // As with divisions, a null fund value becomes an empty string in the
                    // difference summary and stays null in the common summary.
                    newFormulaInfo.FundName = formula.FundName ?? string.Empty;
                    MultiSelService.CommonSummary.FundName = formula.FundName;
                }

                // FundDispName
                if (MultiSelService.CommonSummary.FundDispName != formula.FundDispName)
                {
                    newFormulaInfo.FundDispName = formula.FundDispName ?? string.Empty;
                    MultiSelService.CommonSummary.FundDispName = formula.FundDispName;
                }

                // FundSetName
                if (MultiSelService.CommonSummary.FundSetName != formula.FundSetName)
                {
                    newFormulaInfo.FundSetName = formula.FundSetName ?? string.Empty;
                    MultiSelService.CommonSummary.FundSetName = formula.FundSetName;
                }
            }


            // Update all variables based on what has been changed
            MultiSelService.UpdateFormulas(newFormulaInfo, commonEngagementStructureType, commonDivisions);
        }

        /// <summary>
        /// Pushes the current multi-edit flag and combined properties to the editor again before
        /// loading the formula, since they may have changed after Load.
        /// </summary>
        public void SetFormula(string formula, string rangeNumberformat = null, string fontColor = null)
        {
            _detailsControl.EditingMultipleFormulas = EditingMultipleFormulas;
            if (MultiSelService != null)
            {
                _detailsControl.CombinedProperties = MultiSelService.CombinedProperties;
            }
            _detailsControl.TrySetCurrentFormula(formula, rangeNumberformat, fontColor);
        }

        public void SetFormatInfo(string formula, string rangeNumberformat = null, string fontColor = null)
        {
            // Forwards only the format details to the editor and does not change multi-edit state
            // or combined properties.
            _detailsControl.SetFormatInfo(formula, rangeNumberformat, fontColor);
        }

        /// <summary>
        /// Controls that are out of views but are part of wpf doesn't get initialized properly
        /// we need to force them to update when the control is getting visible
        /// </summary>
        public void RefreshControls()
        {
            _detailsControl.RefreshUiControls();
        }

        /// <summary>
        /// Disposes the designer container, then the base control, which also disposes child
        /// controls such as the ElementHost.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the host fills the control, and AutoScrollMinSize gives a horizontal
        /// scroll bar once the pane is narrower than 490 pixels. The Load handler is also wired
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(500, 379);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // FormulaPaneContainerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(490, 0);
            this.Controls.Add(this.elementHost1);
            this.Name = "FormulaPaneContainerControl";
            this.Size = new System.Drawing.Size(500, 379);
            this.Load += new System.EventHandler(this.FormulaPaneContainerControl_Load);
            this.ResumeLayout(false);

        }
    }
}
