/*
 * Models a trial balance period as a key plus three dates tied together by cross-field rules. Each
 * date setter stamps the value as UTC, raises change notification through the base class, then
 * revalidates the neighbouring dates, because an ordering such as start <= end can flip when
 * either side moves. DefineBusinessRules supplies the required-date and ordering checks.
 */
using System;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TrialBalancePeriod : BusinessObjectBase
    {
        private int _id;
        private DateTime _startDate;
        private DateTime _endDate;
        private DateTime _yearEndDate;


        /// <summary>
        /// Gets and Sets the trial balance key.
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }

        /// <summary>
        /// Gets and Sets the start date.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }

            set
            {
				if (_startDate != value)
				{
					// SpecifyKind relabels the value as UTC without shifting its clock time.
					// DateTime equality ignores Kind, so assigning the same time with a different
					// Kind is skipped by the check above.
					_startDate = DateTime.SpecifyKind(value, DateTimeKind.Utc);
					ValidateAndNotifyPropertyChanged("StartDate", _startDate);
					ValidateProperty("EndDate", _endDate);
				}
            }
        }

        /// <summary>
        /// Gets and Sets the ending date.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }

            set
            {
				if (_endDate != value)
				{
					_endDate = DateTime.SpecifyKind(value, DateTimeKind.Utc);
					ValidateAndNotifyPropertyChanged("EndDate", _endDate);
					// An end-date change affects both ordering rules, so both neighbours are
					// rechecked. For example, start day 10, end day 5 and year end day 20 fails
					// only start <= end.
					ValidateProperty("StartDate", _startDate);
					ValidateProperty("YearEndDate", _yearEndDate);
				}
            }
        }

        /// <summary>
        /// Gets and Sets the year end date.
        /// </summary>
        public DateTime YearEndDate
        {
            get
            {
                return _yearEndDate;
            }

            set
            {
				if (_yearEndDate != value)
				{
					_yearEndDate = DateTime.SpecifyKind(value, DateTimeKind.Utc);
					ValidateAndNotifyPropertyChanged("YearEndDate", _yearEndDate);
					ValidateProperty("EndDate", _endDate);
				}
            }
        }



        /// <summary>
        /// Copy this trial balance form object to another.
        /// </summary>
        /// <param name="sourceObject">Trial balance to copy from.</param>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            // The cast throws if sourceObject is a different BusinessObjectBase type. Copying goes
            // through the setters, so ordering rules can fail briefly between assignments.
            TrialBalancePeriod source = (TrialBalancePeriod)sourceObject;

            this.Id = source.Id;
            this.StartDate = source.StartDate;
            this.EndDate = source.EndDate;
            this.YearEndDate = source.YearEndDate;
        }



        /// <summary>
        /// Defines business rules.
        /// </summary>
        protected override void DefineBusinessRules()
        {
            // A default DateTime equals DateTime.MinValue, which the required rules test for. The
            // two ordering rules span fields, so they sit under the Error key.
            AddBusinessRule("StartDate", BusinessRule.CreateRequiredRule("Period Start Date", () => _startDate != DateTime.MinValue));
            AddBusinessRule("EndDate", BusinessRule.CreateRequiredRule("Current Period", () => _endDate != DateTime.MinValue));

            AddBusinessRule("YearEndDate", BusinessRule.CreateRequiredRule("Year End Date", () => _yearEndDate != DateTime.MinValue));

            AddBusinessRule("Error", new BusinessRule("The period starting date must be before or equal to the ending date", () => _startDate <= _endDate));
            AddBusinessRule("Error", new BusinessRule("The period end date must be before or equal to the year end date", () => _endDate <= _yearEndDate));
        }
    }
}
