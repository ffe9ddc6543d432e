using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;

namespace GarneBex.OfficeCommon.Services
{
    public static class PeriodsService
    {
        /// <summary>
        /// Builds the period end dates of one fiscal year, oldest first, ending on the year end
        /// date. Example: monthly with year end 31 Dec gives 31 Jan through 31 Dec, twelve dates.
        /// </summary>
        public static Collection<DateTime> FindPriorPeriodDates(PeriodFrequencyType periodFrequency, DateTime yearEndDate)
        {
            var dates = new Collection<DateTime>();
            var periodsPerYear = FindNumberOfPeriodsPerYear(periodFrequency);
            var yearEndPeriod = yearEndDate;

            // Always add year end date
            dates.Add(yearEndPeriod);

            // Starts at 1 because the year end date itself was already added, so the result always
            // holds exactly periodsPerYear dates.
            for (int i = 1; i < periodsPerYear; i++)
            {
                // Each step walks back from the previous result, but the original year end date is
                // still passed so day-of-month snapping follows the year end, not any drifted
                // date.
                yearEndPeriod = FindPriorPeriodDate(periodFrequency, yearEndPeriod, yearEndDate);
                // Inserting at the front keeps the collection in ascending date order.
                dates.Insert(0, yearEndPeriod);
            }

            return dates;
        }

        /// <summary>
        /// Returns the periods before the current one, newest first: the earlier periods of the
        /// current fiscal year, then every period of each of numberOfYears prior years. A null
        /// period or a year count of zero or less gives an empty collection.
        /// </summary>
        public static Collection<TrialBalancePeriod> FindPriorPeriods(PeriodFrequencyType periodFrequency, TrialBalancePeriod currentPeriod, int numberOfYears)
        {
            var periods = new Collection<TrialBalancePeriod>();

            if (currentPeriod != null && numberOfYears > 0)
            {
                var yearEndDate = currentPeriod.YearEndDate;
                var numberOfPeriodsPerYear = FindNumberOfPeriodsPerYear(periodFrequency);
                // The walk starts from the year end, not the current period end, so periods are
                // aligned to the fiscal calendar.
                var periodEndDate = currentPeriod.YearEndDate;

                //First add the remaining periods for the current year
                for (int i = 1; i < numberOfPeriodsPerYear; i++)
                {
                    periodEndDate = FindPriorPeriodDate(periodFrequency, periodEndDate, yearEndDate);
                    // A period starts the day after the end of the period before it.
                    var periodStartDate = FindPriorPeriodDate(periodFrequency, periodEndDate, yearEndDate).AddDays(1);

                    // Only periods that end before the current period are kept. Later ones in the
                    // same year are skipped but still walked, so periodEndDate reaches the first
                    // period of the year.
                    if (periodEndDate < currentPeriod.EndDate)
                        periods.Add(new TrialBalancePeriod { StartDate = periodStartDate, EndDate = periodEndDate, YearEndDate = yearEndDate });
                }

                //Now add the periods for the desired number of years
                for (int yearCount = 1; yearCount <= numberOfYears; yearCount++)
                {
                    // Stepping back one more period from the first period of the newer year lands
                    // on the year end of this prior year.
                    yearEndDate = periodFrequency == PeriodFrequencyType.ThirteenPeriods
                        ? yearEndDate.AddDays(-364) : yearEndDate.AddYears(-1);
                    periodEndDate = FindPriorPeriodDate(periodFrequency, periodEndDate, yearEndDate);
                    var periodStartDate = FindPriorPeriodDate(periodFrequency, periodEndDate, yearEndDate).AddDays(1);
                    // This first entry is the year end period of the prior year. The inner loop
                    // adds the remaining periodsPerYear - 1 periods.
                    periods.Add(new TrialBalancePeriod { StartDate = periodStartDate, EndDate = periodEndDate, YearEndDate = yearEndDate });

                    for (int i = 1; i < numberOfPeriodsPerYear; i++)
                    {
                        periodEndDate = FindPriorPeriodDate(periodFrequency, periodEndDate, yearEndDate);
                        periodStartDate = FindPriorPeriodDate(periodFrequency, periodEndDate, yearEndDate).AddDays(1);
                        periods.Add(new TrialBalancePeriod { StartDate = periodStartDate, EndDate = periodEndDate, YearEndDate = yearEndDate });
                    }
                }
            }

            return periods;
        }

        /// <summary>
        /// Steps a period end date back by one period. Month-based frequencies snap the day to
        /// match the year end. Thirteen per year moves exactly 28 days with no snapping. An unknown
        /// frequency throws.
        /// </summary>
        public static DateTime FindPriorPeriodDate(PeriodFrequencyType type, DateTime currentPeriodDate, DateTime yearEndDate)
        {
            DateTime newDate;
            var isYearEndTheLastDayOfTheMonth = IsLastDayOfMonth(yearEndDate);
            
            switch (type)
            {
                case PeriodFrequencyType.Annual:
                    newDate = currentPeriodDate.AddYears(-1);
                    break;
                case PeriodFrequencyType.SemiAnnual:
                    newDate = currentPeriodDate.AddMonths(-6);
                    break;
                case PeriodFrequencyType.Quarterly:
                    newDate = currentPeriodDate.AddMonths(-3);
                    break;
                case PeriodFrequencyType.Monthly:
                    newDate = currentPeriodDate.AddMonths(-1);
                    break;
                case PeriodFrequencyType.ThirteenPeriods:
                    newDate = currentPeriodDate.AddDays(-28);
                    break;
                default:
                    throw new Exception("Invalid period frequency type specified!");
            }

            // Four-weekly dates drift against calendar months by design, so only month-based
            // frequencies are snapped.
            if(type != PeriodFrequencyType.ThirteenPeriods)
            {
                // A month-end year end keeps every period on a month end. Example: 30 Jun minus
                // one month is 30 May, which becomes 31 May.
                if(isYearEndTheLastDayOfTheMonth)
                    newDate = FindLastDayOfMonth(newDate);
                // We calculate the prior date by moving x months freward/backwards but in doing so these may change the day
                // This should never happen, newDate should always have the same day as the year end date.
                // In this case we attempt to recreate the date using the day from period end date.
                // If it fails because the calculating value would exceed the number of days in the relative month (for example setting 30 in February) we just get the last day of the month
                else if(newDate.Day != yearEndDate.Day)
                {
                    // AddMonths clamps the day to the month length, so a year end on the 30th
                    // gives 28 Feb. The next step back would then give 28 Jan, and this branch
                    // restores it to 30 Jan.
                    DateTime tmpNewDate;

                    try
                    {
                        // If this fails
                        tmpNewDate = new DateTime(newDate.Year, newDate.Month, yearEndDate.Day);
                    }
                    catch
                    {
                        // We recreate the day as last date of month
                        tmpNewDate = FindLastDayOfMonth(newDate);
                    }

                    newDate = tmpNewDate;
                    
                }
            }

            return newDate;
        }

        public static bool IsLastDayOfMonth(DateTime date)
        {
            return date.Day == DateTime.DaysInMonth(date.Year, date.Month);
        }

        public static DateTime FindLastDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        /// <summary>
        /// Periods per fiscal year for each frequency. Thirteen four-weekly periods cover 364 days.
        /// An unknown frequency throws.
        /// </summary>
        public static int FindNumberOfPeriodsPerYear(PeriodFrequencyType type)
        {
            int numberPeriodsPerYear;

            switch (type)
            {
                case PeriodFrequencyType.Annual:
                    numberPeriodsPerYear = 1;
                    break;
                case PeriodFrequencyType.SemiAnnual:
                    numberPeriodsPerYear = 2;
                    break;
                case PeriodFrequencyType.Quarterly:
                    numberPeriodsPerYear = 4;
                    break;
                case PeriodFrequencyType.Monthly:
                    numberPeriodsPerYear = 12;
                    break;
                case PeriodFrequencyType.ThirteenPeriods:
                    numberPeriodsPerYear = 13;
                    break;
                default:
                    throw new Exception("Invalid period frequency type specified!");
            }

            return numberPeriodsPerYear;
        }

        /// <summary>
        /// Determines number of prior years based off list of periods and current year
        /// INFO: Be careful with arguments passed. To get correct number of priorYears, set currentYear and priorPeriods accordingly
        /// </summary>
        /// <param name="type">the period frequency of the current client binder</param>
        /// <param name="currentYearEndDate">the year on which the current year TB starts. By default set as charts year</param>
        /// <param name="priorPeriods">the list of periods to be skipped from the calculation. By default set as charts priorPeriods</param>
        /// <returns>number of prior years</returns>
        public static int FindNumberOfPriorYears(PeriodFrequencyType type, DateTime currentYearEndDate, 
            Collection<TrialBalancePeriod> priorPeriods)
        {
            // Periods whose year end falls in a different calendar year from the current year
            // count as prior. The count is rounded up, so a partly filled prior year still counts.
            // Example: 14 monthly prior periods give 2.
            return (int) Math.Ceiling((double) priorPeriods.Where(period => period.YearEndDate.Year != currentYearEndDate.Year).Count()
                    / FindNumberOfPeriodsPerYear(type));
        }

        /// <summary>
        /// Compares by position using start, end and year end dates only. Id and any other fields
        /// are ignored, and order matters.
        /// </summary>
        public static bool AreCollectionsEqual(Collection<TrialBalancePeriod> first, Collection<TrialBalancePeriod> second)
        {
            var areEqual = true;

            if (first.Count == second.Count)
            {
                //Ensure each period is equal for the length of the collection
                if (first.Where((t, i) => t.StartDate != second[i].StartDate || t.EndDate != second[i].EndDate || t.YearEndDate != second[i].YearEndDate).Any())
                {
                    areEqual = false;
                }
            }
            else
            {
                areEqual = false;
            }

            return areEqual;
        }

        /// <summary>
        /// Returns one period per distinct year end date, the one with the latest end date, in
        /// order of first appearance in the input.
        /// </summary>
        public static Collection<TrialBalancePeriod> FindYearEndPeriods(Collection<TrialBalancePeriod> periods)
        {
            var yearEnds = periods.Select(per => per.YearEndDate).Distinct().ToList();

            var yePeriods = new Collection<TrialBalancePeriod>();

            foreach (var dt in yearEnds) {
                var dt1 = dt;
                var yePeriod = periods.Where(bp => bp.YearEndDate == dt1).ToList();
                // The group always holds at least the period the date came from, so this exit is
                // never taken.
                if (!yePeriod.Any()) {
                    break;
                }
                yePeriods.Add(yePeriod.OrderByDescending(bp => bp.EndDate).First());
            }

            return yePeriods;
        }

        public static bool PeriodInSameFiscalYearAs(int tbPeriodKeyCandidate, int tbPeriodKeyBaseline, Collection<TrialBalancePeriod> periods)
        {
            var candidate = periods.FirstOrDefault(bp => bp.Id == tbPeriodKeyCandidate);
            var baseline = periods.FirstOrDefault(bp => bp.Id == tbPeriodKeyBaseline);

            if (candidate == null || baseline == null)
                return false;

            return (candidate.YearEndDate == baseline.YearEndDate);
        }

        public static List<int> FindPeriodsInGivenYear(TrialBalancePeriod yePeriod, Collection<TrialBalancePeriod> periods) {
            return periods.Where(per => per.YearEndDate == yePeriod.YearEndDate)
                .Select(per => per.Id).ToList();
        }

        public static TrialBalancePeriod FindPeriodForTbGridConfig(TrialBalanceGridConfigDetail detail, int numPeriodsPerYear,
            Collection<KeyValuePair<DateTime, List<TrialBalancePeriod>>> yearPeriodCollections, TrialBalancePeriod curPeriod)
        {
            return FindPriorPeriod(detail.TbPeriodOffset, detail.FiscalYearOffset, numPeriodsPerYear, yearPeriodCollections, curPeriod);
        }

        /// <summary>
        /// Picks a period within the fiscal year at index fiscalYearOffset. An offset of 0 gives
        /// the current period's position. Any other offset is a one-based position in that year. An
        /// out-of-range position falls back to the earliest period. Returns null when the year does
        /// not exist.
        /// </summary>
        public static TrialBalancePeriod FindPriorPeriod(int tbPeriodOffset, int fiscalYearOffset, int numPeriodsPerYear,
            Collection<KeyValuePair<DateTime, List<TrialBalancePeriod>>> yearPeriodCollections, TrialBalancePeriod curPeriod) {

            if (fiscalYearOffset >= yearPeriodCollections.Count) {
                return null;
            }

            var yearPeriods = yearPeriodCollections[fiscalYearOffset].Value;
            var curPeriodOffset = GetCurPeriodOffset(yearPeriodCollections, curPeriod);

            if (tbPeriodOffset == 0 && curPeriodOffset < yearPeriods.Count) {
                // This index is taken from whichever year holds the current period. A shorter
                // target year falls back to its earliest period below.
                return yearPeriods[curPeriodOffset];
            }

            var toFind = tbPeriodOffset - 1; //Find the position of the toFind'ed element
            if (toFind > -1 && toFind <= yearPeriods.Count - 1) {
                return yearPeriods[toFind];
            }

            // If the desired prior period doesn't exist, return the earliest period in that year
            return yearPeriods[0];
        }

        /**
         * This function computes the position of the given current period in its corresponding year period collection
         */
        public static int GetCurPeriodOffset(Collection<KeyValuePair<DateTime, List<TrialBalancePeriod>>> yearPeriodCollections, TrialBalancePeriod curPeriod) {
            // Searches all years, so the index returned is the position within the current
            // period's own year.
            foreach (var collection in yearPeriodCollections) {
                for (int i = 0; i < collection.Value.Count; i++) {
                    if (collection.Value[i].Id == curPeriod.Id)
                        return i;
                }
            }

            // If the current period doesn't exist, return the end of the first year
            return yearPeriodCollections[0].Value.Count - 1;
        }

        /**
         * This function gets the year based period collections from the full binder period list.
         */
        public static Collection<KeyValuePair<DateTime, List<TrialBalancePeriod>>> GetYearPeriodCollections(Collection<TrialBalancePeriod> binderPeriods) {

            // The year order follows the first appearance of each year end in binderPeriods. Year
            // offsets used by FindPriorPeriod index into this order.
            var yePeriods = FindYearEndPeriods(binderPeriods);
            var retVal = new Collection<KeyValuePair<DateTime, List<TrialBalancePeriod>>>();

            foreach (var yePeriod in yePeriods)
            {
                var yearTbPeriodKeys = FindPeriodsInGivenYear(yePeriod, binderPeriods);
                // Sorting by end date makes index 0 the earliest period of each year, as
                // FindPriorPeriod expects.
                var periodCollection = binderPeriods.Where(bp => yearTbPeriodKeys.Contains(bp.Id)).
                    OrderBy(bp => bp.EndDate).ToList();
                retVal.Add(new KeyValuePair<DateTime, List<TrialBalancePeriod>>(yePeriod.YearEndDate, periodCollection));
            }

            return retVal;
        }

        /// <summary>
        /// Mirror of FindPriorPeriodDate going forward. It uses the same month-end and day-of-month
        /// snapping to the year end, and moves 28 days for four-weekly periods.
        /// </summary>
        public static DateTime FindNextPeriodDate(PeriodFrequencyType type, DateTime currentPeriodDate, DateTime yearEndDate)
        {
            DateTime newDate;
            var isYearEndTheLastDayOfTheMonth = IsLastDayOfMonth(yearEndDate);

            switch (type)
            {
                case PeriodFrequencyType.Annual:
                    newDate = currentPeriodDate.AddYears(1);
                    break;
                case PeriodFrequencyType.SemiAnnual:
                    newDate = currentPeriodDate.AddMonths(6);
                    break;
                case PeriodFrequencyType.Quarterly:
                    newDate = currentPeriodDate.AddMonths(3);
                    break;
                case PeriodFrequencyType.Monthly:
                    newDate = currentPeriodDate.AddMonths(1);
                    break;
                case PeriodFrequencyType.ThirteenPeriods:
                    newDate = currentPeriodDate.AddDays(28);
                    break;
                default:
                    throw new Exception("Invalid period frequency type specified!");
            }

            if (type != PeriodFrequencyType.ThirteenPeriods)
            {
                if (isYearEndTheLastDayOfTheMonth)
                    newDate = FindLastDayOfMonth(newDate);
                else if (newDate.Day != yearEndDate.Day)
                {
                    DateTime tmpNewDate;

                    try
                    {
                        tmpNewDate = new DateTime(newDate.Year, newDate.Month, yearEndDate.Day);
                    }
                    catch
                    {
                        tmpNewDate = FindLastDayOfMonth(newDate);
                    }

                    newDate = tmpNewDate;

                }
            }

            return newDate;
        }

        public static TrialBalancePeriod RollForwardPeriod(PeriodFrequencyType periodFrequency, TrialBalancePeriod period)
        {
            // Update end date
            TrialBalancePeriod newPeriod = new TrialBalancePeriod();
            newPeriod.Copy(period);

            // Only the end date moves forward. The year end date is then adjusted to contain it.
            newPeriod.EndDate = FindNextPeriodDate(periodFrequency, newPeriod.EndDate, newPeriod.YearEndDate);

            // Sync year end date if necessary
            if (newPeriod.YearEndDate < newPeriod.EndDate)
            {
                // A four-weekly year is 13 × 28 = 364 days, so the year end moves by that amount
                // and not by a calendar year.
                newPeriod.YearEndDate = periodFrequency == PeriodFrequencyType.ThirteenPeriods
                    ? newPeriod.YearEndDate.AddDays(364) : newPeriod.YearEndDate.AddYears(1);
            }

            // Derive start date
            newPeriod.StartDate = newPeriod.EndDate == DateTime.MinValue
                ? DateTime.MinValue
                : FindPriorPeriodDate(periodFrequency, newPeriod.EndDate, newPeriod.YearEndDate).AddDays(1);

            return newPeriod;
        }
    }
}
