/*
 * Turns a tax-code formula's split clause parts into typed properties, then describes it as a
 * summary for display. DeepParse must run before ConvertToFormulaSummary, because the summary is
 * built from the parsed TaxCode, TaxSubcode, FormulaValueType, balance type, period, year and
 * division. GetBalanceIndex maps the parsed balance description, plus a consolidated flag, to a
 * position in the balance definitions.
 */
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;

namespace GarneBex.BusinessObjects.Office
{
	public class OfficeFormulaTaxCode:OfficeFormula
	{

		#region Public Properties

		public string TaxCode { get; set; }
		public string TaxSubcode { get; set; }
		public bool NoSubcode { get; set; }
		public string FormulaValueType { get; set; }
		public string ResultAmountType { get; set; }
		public string ResultBalanceType { get; set; }
		public string Period { get; set; }
		public string Year { get; set; }

		public bool IsAmountFormula
		{
			get { return IsAmountResultType(FormulaValueType); }
		}
		public string DivisionDisplayName { get; set; }
		#endregion

		#region Public Methods

		#region [ DeepParse ]

		public override void DeepParse()
		{
			ParsePrimaryClause();
			ParseDetailClause();
			
		}

		/// <summary>
		/// Text versus amount is decided once from FormulaValueType, so IsAmountType and IsTextType
		/// are always opposite.
		/// </summary>
		public override OfficeFormulaSummary ConvertToFormulaSummary()
		{
			var isAmount = IsAmountResultType(FormulaValueType);

			var result = new OfficeFormulaSummary
			{
							DataSourceInfo = new FormulaDataSourceInfo
							{
								DataSourceType = FormulaDataSourceTypes.TaxCode,
								Description = "Tax Code",
								FormulaPrefix = "TC",
							},
							BalanceType = ResultBalanceType,
							IsAmountType = isAmount,
							IsTextType = !isAmount,
							Name = GetCodeSubcodeName(),
							Period = Period,
							ResultType = FormulaValueType,
							Year = Year,
				DivisionDisplayName = DivisionDisplayName
						};

			SetAccountFilter(result);
			SetFundFilter(result);

			return result;
		}

		/// <summary>
		/// Returns 0 when no definition matches both the description and the consolidated flag, so
		/// callers cannot tell a miss from a real index of 0.
		/// </summary>
		public override int GetBalanceIndex(System.Collections.ObjectModel.Collection<BalanceDefinition> balanceDefinitions, bool consolidatedType)
		{
			var balance = balanceDefinitions.FirstOrDefault(b => b.Description == ResultBalanceType && b.ConsolidatedType == consolidatedType);
			if (balance == null)
			{
				return 0;
			}
			return balance.AccountBalanceMapIndex;
		}

		#endregion

		#region [ GetCodeSubcodeName ]

		/// <summary>
		/// With TaxCode "A" and TaxSubcode "B" this gives "A, B"; with NoSubcode set it gives only
		/// "A".
		/// </summary>
		protected string GetCodeSubcodeName()
		{
			if (NoSubcode)
			{
				return TaxCode;
			}
			return string.Format("{0}, {1}", TaxCode, TaxSubcode);
		}

		#endregion

		#endregion

		#region Private Methods

		private void ParsePrimaryClause()
		{
			// Fewer than two parts leaves every property unset.
			if (PrimaryClauseParts.Length < 2)
			{
				return;
			}

			TaxCode = PrimaryClauseParts[0];
			// Outside divisional engagements, exactly three parts means code, subcode, value type.
			// Any other count of two or more means no subcode, with the value type taken from the
			// last part.
			if (EngagementStructure != EngagementStructureType.Divisional)
			{
				if (PrimaryClauseParts.Length == 3)
				{
					TaxSubcode = PrimaryClauseParts[1];
				}
				else
				{
					NoSubcode = true;
				}

				FormulaValueType = PrimaryClauseParts[PrimaryClauseParts.Length - 1];

				return;
			}

			// In a divisional engagement, four parts are read as code, subcode, value type,
			// division.
			if (PrimaryClauseParts.Length == 4)
			{
				TaxSubcode = PrimaryClauseParts[1];
				FormulaValueType = PrimaryClauseParts[PrimaryClauseParts.Length - 2];
				DivisionDisplayName = PrimaryClauseParts[PrimaryClauseParts.Length - 1];
			}
			else if (PrimaryClauseParts.Length == 3)
			{
				// Three divisional parts are ambiguous. When the last part is not a division, they
				// are code, subcode and value type. When it is, an amount-type middle part means
				// code, value type, division. Otherwise they fall back to code, subcode, value
				// type.
				if (!HasDivisionInFormula(PrimaryClauseParts[PrimaryClauseParts.Length - 1]))
				{
					TaxSubcode = PrimaryClauseParts[1];
					FormulaValueType = PrimaryClauseParts[PrimaryClauseParts.Length - 1];
				}
				else
				{

					if (IsAmountResultType(PrimaryClauseParts[PrimaryClauseParts.Length - 2]))
					{
						NoSubcode = true;
						FormulaValueType = PrimaryClauseParts[PrimaryClauseParts.Length - 2];
						DivisionDisplayName = PrimaryClauseParts[PrimaryClauseParts.Length - 1];
					}
					else
					{
						TaxSubcode = PrimaryClauseParts[1];
						FormulaValueType = PrimaryClauseParts[PrimaryClauseParts.Length - 1];
					}

				}
			}
			else
			{
				// Two parts, or five or more, are read as no subcode, with the value type in the
				// last part.
				NoSubcode = true;
				FormulaValueType = PrimaryClauseParts[PrimaryClauseParts.Length - 1];
			}


		}

		private void ParseDetailClause()
		{
			// The first detail part is always the amount type. Balance type, period and year are
			// filled only when there are exactly four parts, so two or three parts leave them
			// null.
			if (DetailClauseParts.Length < 1)
			{
				return;
			}
			ResultAmountType = DetailClauseParts[0];
			if (DetailClauseParts.Length == 1)
			{
				return;
			}

			if (DetailClauseParts.Length == 4)
			{
				ResultBalanceType = DetailClauseParts[1];
				Period = DetailClauseParts[2];
				Year = DetailClauseParts[3];
			}

		}

		#endregion

	}
}
