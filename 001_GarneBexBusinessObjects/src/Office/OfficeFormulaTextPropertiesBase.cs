/*
 * Shared parsing and summarising for property-lookup formulas, whose kind is fixed by FormulaType
 * and FormulaTypePrefix set in a subclass constructor. DeepParse reads period and year from the
 * detail clause. ConvertToFormulaSummary then builds a text-only summary named after the first
 * primary part and maps the formula type to a data source.
 */
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
	public class OfficeFormulaTextPropertiesBase:OfficeFormula
	{
		/// <summary>
		/// Suffixes stripped from the fourth detail part before it is used as the summary's date.
		/// </summary>
		public const string LowerCase = "Lower";
		public const string UpperCase = "Upper";
		public string ResultAmountType { get; set; }
		public string ResultBalanceType { get; set; }
		public string Period { get; set; }
		public string Year { get; set; }

		#region Public Methods

		public override void DeepParse()
		{
			ParsePrimaryClause();
			ParseDetailClause();
		}

		private void ParseDetailClause()
		{
			if (DetailClauseParts.Length < 1)
			{
				return;
			}

			if (DetailClauseParts.Length == 1)
			{
				return;
			}

			// Only a four-part detail clause sets Period and Year, from parts 1 and 2. Part 3 is
			// not stored here but read later as the date.
			if (DetailClauseParts.Length == 4)
			{
				Period = DetailClauseParts[1];
				Year = DetailClauseParts[2];
			}

		}

		public override OfficeFormulaSummary ConvertToFormulaSummary()
		{
			var result = new OfficeFormulaSummary
			{
							DataSourceInfo = GetDataSourceInfo(),
							BalanceType = string.Empty,
							IsAmountType = false,
							IsTextType = true,
							Name = PrimaryClauseParts[0],
							Period = Period,
							ResultType = "Description",
							Year = Year,
						};
			if (DetailClauseParts.Length > 3 && DetailClauseParts[3] != null)
			{
				var date = DetailClauseParts[3];
				// Replace removes every occurrence, not just the suffix, so "EndLower" becomes
				// "End". A value ending in neither suffix is copied unchanged.
				if (date.EndsWith(LowerCase))
				{
					result.Date = date.Replace(LowerCase, string.Empty);
				}
				else if (date.EndsWith(UpperCase))
				{
					result.Date = date.Replace(UpperCase, string.Empty);
				}
				else
				{
					result.Date = date;
				}
			}
			return result;
		}

		#endregion

		#region Private Methods

		private void ParsePrimaryClause()
		{
			if (PrimaryClauseParts.Length < 1)
			{
				return;
			}

		}

		#region [ GetDataSourceInfo ]

		private FormulaDataSourceInfo GetDataSourceInfo()
		{
			var result = new FormulaDataSourceInfo { FormulaPrefix = FormulaTypePrefix };
			// Formula types not listed keep the default DataSourceType and a null Description;
			// only the prefix is set.
			switch (FormulaType)
			{
				case OfficeFormulaType.WorkpaperProperties:
					result.DataSourceType = FormulaDataSourceTypes.Workpaper;
					result.Description = "Workpaper Properties";
					break;
				case OfficeFormulaType.FirmProperties:
					result.DataSourceType = FormulaDataSourceTypes.Firm;
					result.Description = "Firm Properties";
					break;
				case OfficeFormulaType.ClientProperties:
					result.DataSourceType = FormulaDataSourceTypes.Client;
					result.Description = "Client Properties";
					break;
				case OfficeFormulaType.BinderProperties:
					result.DataSourceType = FormulaDataSourceTypes.Binder;
					result.Description = "Engagement Properties";
					break;
				case OfficeFormulaType.ConsolidationProperties:
					result.DataSourceType = FormulaDataSourceTypes.ConsolidatedBinder;
					result.Description = "Consolidation Properties";
					break;
				case OfficeFormulaType.DivisionProperties:
					result.DataSourceType = FormulaDataSourceTypes.DivisionBinder;
					result.Description = "Division Properties";
					break;

			}
			return result;
		}

		#endregion

		#endregion
	}

	public class OfficeFormulaWpProperties : OfficeFormulaTextPropertiesBase
	{
		/// <summary>
		/// Fixing the type and prefix here is what makes GetDataSourceInfo report Workpaper
		/// properties with prefix "WP".
		/// </summary>
		public OfficeFormulaWpProperties()
		{
			FormulaType = OfficeFormulaType.WorkpaperProperties;
			FormulaTypePrefix = "WP";
		}

	}
}
