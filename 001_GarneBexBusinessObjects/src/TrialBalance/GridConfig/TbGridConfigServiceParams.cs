/*
 * Carries the inputs for building a trial balance grid configuration: trial balance and binder
 * keys, grouping schedules, balance definitions, periods, divisions and the fund-group choice.
 * Each is a plain settable property with no logic of its own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;

namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    public class TbGridConfigServiceParams
    {
        public int TrialBalanceKey { get; set; }

        public int BinderId { get; set; }

        public bool IsDivision { get; set; }

        public ObservableCollection<GroupingSchedule> GroupingSchedules { get; set; }

        public Collection<BalanceDefinition> BalanceDefinitions { get; set; }

        public Collection<TrialBalancePeriod> Periods { get; set; }

        public List<Division> Divisions { get; set; }

        public bool IsFundGroup { get; set; }

        public FundGroupGrouping FundGroupGrouping { get; set; }

        public int FundGroupGroupingKey { get; set; }
    }
}
