/*
 * Merges parsed summaries of several selected spreadsheet formulas into one CommonSummary, plus
 * CombinedProperties flags that record which fields differ and which value kinds occur. A subclass
 * implements the public ParseMultipleFormulas and passes formula text to the protected overload.
 * That overload converts each text with ExcelFormulaBuilder and appends the non-null results to a
 * private list. GatherCommon is then called to compare the gathered summaries against the first
 * one. The list is never cleared and the flags are only ever set true here, so repeated parses on
 * one instance accumulate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.Office.Services;
using GarneBex.OfficeCommon.BusinessObjects;

namespace GarneBex.OfficeCommon.Services
{
    public abstract class MultiSelectionService
    {
        /// <summary>
        /// Appended to by the protected ParseMultipleFormulas and read by GatherCommon.
        /// </summary>
        private readonly ObservableCollection<OfficeFormulaSummary> _formulas = new ObservableCollection<OfficeFormulaSummary>();

        #region Public Properties 

        public abstract bool ParseMultipleFormulas(EngagementStructureType engagementStructureType = EngagementStructureType.None, List<Division> divisions = null);
        public abstract void UpdateFormulas(OfficeFormulaSummary diffSummary, EngagementStructureType engagementStructureType = EngagementStructureType.None, List<Division> divisions = null);
        public OfficeFormulaSummary CommonSummary { get; set; }
        public MultiFormulaProperties CombinedProperties { get;set; }
        #endregion

        #region Public Methods

        protected MultiSelectionService()
        {
            CommonSummary = new OfficeFormulaSummary();
            CombinedProperties = new MultiFormulaProperties();
        }

        public void GatherCommon()
        {
            // With nothing parsed, CommonSummary and the flags are left as they are.
            if (_formulas.Count == 0) return;

            // CommonSummary becomes the first summary object itself, not a copy, so the flags set
            // below also change that entry in the list.
            CommonSummary = _formulas[0];
            CommonSummary.RepresentsMultipleFormulas = true;

            //  Determine if any of the formulas have differing information for
            //  Data Source, Name, Type, or BalanceType, Period, and Year
            for (int i = 1; i < _formulas.Count; ++i)
            {
                var formula = _formulas[i];
                // Each check is skipped once its flag is set, and a different data source also
                // marks the name as different.
                if (!CombinedProperties.SourceDifferent && (formula.DataSourceInfo.Description != CommonSummary.DataSourceInfo.Description))
                {
                    CombinedProperties.SourceDifferent = true;
                    CombinedProperties.NameDifferent = true;
                }

                if (!CombinedProperties.NameDifferent && (formula.Name != CommonSummary.Name))
                {
                    CombinedProperties.NameDifferent = true;
                }

                if (!CombinedProperties.ResultTypeDifferent && (formula.ResultType != CommonSummary.ResultType))
                {
                    CombinedProperties.ResultTypeDifferent = true;
                }

                if (!CombinedProperties.BalanceTypeDifferent && (formula.BalanceType != CommonSummary.BalanceType))
                {
                    CombinedProperties.BalanceTypeDifferent = true;
                }

                if (!CombinedProperties.PeriodDifferent && (formula.Period != CommonSummary.Period))
                {
                    CombinedProperties.PeriodDifferent = true;
                }

                if (!CombinedProperties.YearDifferent && (formula.Year != CommonSummary.Year))
                {
                    CombinedProperties.YearDifferent = true;
                }
            }

            AdjustCommonSummaryVariableType();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Classification order matters: a composite formula sets only HasFormulaType, and amount
        /// or text is recorded only for non-composite formulas.
        /// </summary>
        protected virtual bool ParseMultipleFormulas(IEnumerable<string> formulas, EngagementStructureType engagementStructureType = EngagementStructureType.None, List<Division> divisions = null)
        {
            foreach (var textFormula in formulas)
            {
                var summary = ExcelFormulaBuilder.ConvertTextFormulaToSummary(textFormula, engagementStructureType, divisions);
                // Texts that do not convert are dropped silently and affect no flag.
                if (summary != null)
                {
                    if (ExcelFormulaBuilder.IsCompositeFormula(textFormula))
                    {
                        CombinedProperties.HasFormulaType = true;
                    }
                    else if (summary.IsAmountType)
                    {
                        CombinedProperties.HasAmountType = true;
                    }
                    else if (summary.IsTextType)
                    {
                        CombinedProperties.HasTextType = true;
                    }

                    _formulas.Add(summary);
                }
            }

            //  If a composite formula is present we won't ever allow multiple edits
            return (!CombinedProperties.HasFormulaType);
        }

        #endregion

        #region Private Methods

        private void AdjustCommonSummaryVariableType()
        {
            // Clearing all three first means at most one type flag is true afterwards.
            CommonSummary.IsAmountType = false;
            CommonSummary.IsTextType = false;
            CommonSummary.IsFormulaType = false;

            // Mixed amount and text resolves to amount and takes priority over the formula type;
            // for example, amount plus text plus a composite still gives IsAmountType.
            if (CombinedProperties.HasAmountType && CombinedProperties.HasTextType)
            {
                CommonSummary.IsAmountType = true;
            }
            else if (CombinedProperties.HasTextType)
            {
                CommonSummary.IsTextType = true;
            }
            else if (CombinedProperties.HasFormulaType)
            {
                CommonSummary.IsFormulaType = true;
            }
            else if (CombinedProperties.HasAmountType)
            {
                CommonSummary.IsAmountType = true;
            }

            // Runs after the type is chosen; with amount and composite formulas but no text,
            // IsFormulaType is true and HasAmountType ends up false.
            if (CombinedProperties.HasFormulaType)
            {
                CombinedProperties.HasAmountType = false;
            }
        }

        #endregion
    }
}
