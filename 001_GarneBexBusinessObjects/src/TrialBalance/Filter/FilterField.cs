/*
 * Describes the column a filter applies to: its name, TbFieldType, database index and configured
 * column id, with helpers that classify the balance column types. FilterDetail uses the type
 * checks to choose numeric or text SQL, and its ToXml and FromXml save and restore all four
 * values.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.Filter
{
    public class FilterField : BusinessObjectBase
    {
        public string FieldName { get; set; }
        public TbFieldType ColType { get; set; }
        public int ColDbIndex { get; set; }
        public int ConfigColumnUniqueId { get; set; }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            if (!(sourceObject is FilterField source)) return;
            FieldName = source.FieldName;
            ColType = source.ColType;
            ColDbIndex = source.ColDbIndex;
            ConfigColumnUniqueId = source.ConfigColumnUniqueId;
        }

        protected override void DefineBusinessRules()
        {
        }

        /// <summary>
        /// True for all three balance types, BalanceCredit included, which is why FilterDetail
        /// tests IsBalanceCreditType first.
        /// </summary>
        public bool IsBalanceAnyType()
        {
            return
                ColType == TbFieldType.Balance ||
                ColType == TbFieldType.BalanceDebit ||
                ColType == TbFieldType.BalanceCredit;
        }

        public bool IsBalanceType()
        {
            return ColType == TbFieldType.Balance;
        }

        public bool IsBalanceCreditType()
        {
            return ColType == TbFieldType.BalanceCredit;
        }

        public bool IsBalanceDebitType()
        {
            return ColType == TbFieldType.BalanceDebit;
        }
    }

}
