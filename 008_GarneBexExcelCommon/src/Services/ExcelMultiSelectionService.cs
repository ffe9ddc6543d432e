/*
 * Applies formula parsing and bulk edits to a set of Excel cells, on top of the shared
 * multi-selection base. Cells must be set before either method is called. Parsing passes each
 * cell's formula text to the base class. Updating turns each cell's formula into a summary, lays
 * over it the fields the diff summary sets, and writes the rebuilt formula back. It then has
 * ExcelUtility apply the sign treatment and number format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using GarneBex.OfficeCommon.Services;
using GarneBex.Office.Services;
using GarneBex.BusinessObjects.Office;
using GarneBex.ExcelCommon.Utility;

namespace GarneBex.ExcelCommon.Services
{
    public class ExcelMultiSelectionService : MultiSelectionService
    {
        public IEnumerable<Range> Cells { get; set; }

        public override bool ParseMultipleFormulas(BusinessObjects.Enumerations.EngagementStructureType engagementStructureType = BusinessObjects.Enumerations.EngagementStructureType.None,
                                                   List<BusinessObjects.TrialBalance.Division> divisions = null)
        {
            // The cast needs each Range to be a single cell whose Formula is a string; a
            // multi-cell range yields an array, and the cast throws.
            var formulaRange = Cells.Select(c => (string)c.Formula).ToList();

            return base.ParseMultipleFormulas(formulaRange, engagementStructureType, divisions);
        }

        /// <summary>
        /// Cells are handled one at a time, and each keeps any field the diff leaves null or empty,
        /// so a diff with only Year set changes just the year on cells whose other settings differ.
        /// </summary>
        public override void UpdateFormulas(OfficeFormulaSummary diffSummary, BusinessObjects.Enumerations.EngagementStructureType engagementStructureType = BusinessObjects.Enumerations.EngagementStructureType.None,
                                            List<BusinessObjects.TrialBalance.Division> divisions = null)
        {
            OfficeFormulaSummary summaryModel;
            ExcelFormulaBuilder eBuilder;

            foreach (var cell in this.Cells)
            {
                summaryModel = ExcelFormulaBuilder.ConvertTextFormulaToSummary(cell.Formula, engagementStructureType, divisions);

                // A cell whose formula can't be turned into a summary is skipped and keeps its
                // formula.
                if (summaryModel != null)
                {
                    if (diffSummary.DataSourceInfo != null)
                    {
                        summaryModel.DataSourceInfo = diffSummary.DataSourceInfo;
                    }

                    if (!String.IsNullOrEmpty(diffSummary.Name))
                    {
                        summaryModel.Name = diffSummary.Name;
                    }

                    if (!String.IsNullOrEmpty(diffSummary.SelectedSignType))
                    {
                        summaryModel.SelectedSignType = diffSummary.SelectedSignType;
                    }

                    if (!String.IsNullOrEmpty(diffSummary.ResultType))
                    {
                        summaryModel.ResultType = diffSummary.ResultType;
                    }

                    if (!String.IsNullOrEmpty(diffSummary.Year))
                    {
                        summaryModel.Year = diffSummary.Year;
                    }

                    if (!String.IsNullOrEmpty(diffSummary.BalanceType))
                    {
                        summaryModel.BalanceType = diffSummary.BalanceType;
                    }

                    if (!String.IsNullOrEmpty(diffSummary.Period))
                    {
                        summaryModel.Period = diffSummary.Period;
                    }

                    // Division and fund fields are copied when diffSummary holds them, an empty
                    // value included, which clears them; the fund type goes with its fund name.
                    if (engagementStructureType == BusinessObjects.Enumerations.EngagementStructureType.Divisional && diffSummary.DivisionDisplayName != null)
                    {
                        summaryModel.DivisionDisplayName = diffSummary.DivisionDisplayName;
                    }

                    if (engagementStructureType == BusinessObjects.Enumerations.EngagementStructureType.FundGroup)
                    {
                        // The filter type is copied when it is set, or when the fund name is being
                        // cleared: a diff with None and FundName "" resets it, while None with
                        // FundName null keeps the cell's own type.
                        if (diffSummary.FundFilterType != BusinessObjects.TrialBalance.FundFilterType.None || diffSummary.FundName == string.Empty) summaryModel.FundFilterType = diffSummary.FundFilterType;
                        if (diffSummary.FundName != null) summaryModel.FundName = diffSummary.FundName;
                        if (diffSummary.FundDispName != null) summaryModel.FundDispName = diffSummary.FundDispName;
                        if (diffSummary.FundSetName != null) summaryModel.FundSetName = diffSummary.FundSetName;
                    }

                    eBuilder = new ExcelFormulaBuilder();

                    // The formula is written first because UpdateSelectionFormula reads it back
                    // from the cell to decide how to wrap it.
                    cell.Formula = eBuilder.BuildExcelFormula(summaryModel);

                    // The sign type may come from the cell's own formula when the diff left it
                    // empty; with none, the built formula stands and the number format is left as
                    // it was.
                    if (String.IsNullOrEmpty(summaryModel.SelectedSignType))
                    {
                        continue;
                    }

                    ExcelUtility.UpdateSelectionFormula(cell, summaryModel.SelectedSignType);
                }
            }
        }
    }
}
