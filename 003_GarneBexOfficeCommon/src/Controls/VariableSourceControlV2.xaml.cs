/*
 * Hosts the editor in which a user defines one formula variable: a data source, a name within that
 * source and a result type, with optional division, subsidiary, fund or fund set filters. All
 * choices are written onto an OfficeFormulaSummary, which is the control's DataContext and the
 * only shared state that the bindings, event handlers and Update read. SetCurrentFormula must run
 * before PopulateSources and Update, because it stamps the binder flags (consolidated, divisional,
 * fund group) from DataProvider.TargetBinderInfo onto the formula, and those methods branch on the
 * flags. Update is the central refresh: it fills the Name and value type combo boxes for the
 * selected source type, then shows or hides rows through SetNameComboVisibility and the
 * Visible/Collapse helpers. Two flags and repeated detach/attach of SelectionChanged handlers keep
 * code-driven combo changes from being treated as user edits. Save and Cancel clicks are passed to
 * the host only as the OnSave and OnCancel events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.OfficeCommon.BusinessObjects;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;
using GarneBex.Office.Services;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for VariableSourceControlV2.xaml
    /// </summary>
    public partial class VariableSourceControlV2 : UserControl, INotifyPropertyChanged
    {
        #region Data members
        /// <summary>
        /// Account-grouping sources plus the Account option, filled by RetrieveGroupings. While it
        /// is null, PopulateSources adds no amount sources and no tax code, M-3, account type, net
        /// income or fund entries, even for amount variables.
        /// </summary>
        private ObservableCollection<FormulaDataSourceInfo> _amountDataSources;
        private OfficeDataProvider _dataProvider;
        /// <summary>
        /// True while code, not the user, changes the Source combo (ClearComboItemsSources,
        /// SetSourceAndName), so that _comboSource_SelectionChanged returns at once and does not
        /// clear the formula name or rerun Update.
        /// </summary>
        private bool _initializingSourceInfo = false;
        /// <summary>
        /// True only while Update runs from a user change of the Source combo. Update then skips
        /// writing _comboSource.SelectedValue back, so it does not overwrite the selection the user
        /// just made.
        /// </summary>
        private bool _handlingSourceSelectionChange = false;
        /// <summary>
        /// Suffix for the extra entry that stands for a code with none of its subcodes, e.g. code
        /// "100" gives "100, No subcode". Both the account grouping list and the tax code list use
        /// it.
        /// </summary>
        private const string NoSubcode = ", No subcode";

        /// <summary>
        /// Row indexes into _layoutGrid. FundgridRowIndex and ConsolidationBindergridRowIndex are
        /// both 4, so the subsidiary row and the division/fund header row are the same grid row,
        /// and whichever helper sets that height last decides it.
        /// </summary>
        private const int FundgridRowIndex = 4;
        private const int ConsolidationBindergridRowIndex = 4;
        private const int FundTypegridRowIndex = 5;
        private const int FundValuegridRowIndex = 6;
        private const int FundResultArgTypegridRowIndex = 7;

        /// <summary>
        /// The master list of Engagement Sign Off Types
        /// </summary>
        private List<EngagementSignOffType> _engagementSignOffTypes;

        /// <summary>
        /// The data sources offered in the Source combo box.
        /// </summary>
        private ObservableCollection<FormulaDataSourceInfo> _sourceDataInfo;

        /// <summary>
        /// The current formula being defined for a variable.
        /// </summary>
        private OfficeFormulaSummary _currentFormula;

        /// <summary>
        /// Data Source for Acct Grp. 
        /// </summary>
        private readonly ObservableCollection<string> _acctGrpTextTypeDataSources = new ObservableCollection<string>
        {
            "Code",
            "Description"
        };

        /// <summary>
        /// Data Source for Workpaper.
        /// </summary>
        private readonly List<ComboBoxItemSource> _wpPropertyNames = new List<ComboBoxItemSource>
                                                                         {
                                                                             new ComboBoxItemSource
                                                                                 {
                                                                                     // Starts with exactly two fixed entries. Update
                                                                                     // appends the engagement sign-off type names to this
                                                                                     // same list and uses Count == 2 as its "not yet
                                                                                     // appended" test, so adding a fixed entry here also
                                                                                     // requires changing that test or the names will
                                                                                     // never be added.
                                                                                     Description = "Workpaper Reference"
                                                                                 },
                                                                             new ComboBoxItemSource
                                                                                 {
                                                                                     Description = "Workpaper Name"
                                                                                 },
                                                                         };

        /// <summary>
        /// Name choices offered when the source is Engagement Properties (Binder). The Description
        /// text is what the Name combo shows and what ends up in the formula's Name.
        /// </summary>
        private readonly List<ComboBoxItemSource> _binderPropertyNames = new List<ComboBoxItemSource>
                                                                             {
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description =
                                                                                             "Engagement Name"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description =
                                                                                             "Engagement Type"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description =
                                                                                             "Engagement Status"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description =
                                                                                             "Beginning Date"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description = "Ending Date"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description =
                                                                                             "Current Period Date"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description = "Completion Date"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description = "Deletion Date"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description = "Entity"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                     {
                                                                                         Description =
                                                                                             "Report Release Date"
                                                                                     },
                                                                                 new ComboBoxItemSource
                                                                                 {
                                                                                     Description = "Year End Date"
                                                                                 },

                                                                             };

        /// <summary>
        /// Single Name choice for the Firm Properties source.
        /// </summary>
        private readonly List<ComboBoxItemSource> _firmPropertyNames = new List<ComboBoxItemSource>
                                                                            {
                                                                                new ComboBoxItemSource
                                                                                    {
                                                                                        Description = "Firm Name"
                                                                                    }
                                                                            };

        /// <summary>
        /// Name choices for the Client Properties source.
        /// </summary>
        private readonly List<ComboBoxItemSource> _clientPropertyNames = new List<ComboBoxItemSource>
                                                                            {
                                                                                new ComboBoxItemSource
                                                                                    {
                                                                                        Description = "Client Name"
                                                                                    },
                                                                                 new ComboBoxItemSource
                                                                                    {
                                                                                        Description = "Client Number"
                                                                                    }
                                                                            };

        /// <summary>
        /// Name choices for the Consolidation Properties source. Update also forces the value type
        /// to its first (and only) text type when this list is shown.
        /// </summary>
        private readonly List<ComboBoxItemSource> _consolidationPropertyNames = new List<ComboBoxItemSource>
                                                                                   {
                                                                                       new ComboBoxItemSource
                                                                                           {
                                                                                               Description =
                                                                                                   "Client Name"
                                                                                           },
                                                                                           new ComboBoxItemSource
                                                                                           {
                                                                                               Description =
                                                                                                   "Client Number"
                                                                                           },
                                                                                           new ComboBoxItemSource
                                                                                           {
                                                                                               Description =
                                                                                                   "Engagement Name"
                                                                                           },
                                                                                             new ComboBoxItemSource
                                                                                           {
                                                                                               Description =
                                                                                                   "Label"
                                                                                           }
                                                                                   };

        /// <summary>
        /// The only Name choice for the Net Income source. The source has no codes to pick from.
        /// </summary>
        private readonly List<ComboBoxItemSource> _netIncomeNames = new List<ComboBoxItemSource>
                                                                        {
                                                                            new ComboBoxItemSource
                                                                                {
                                                                                    Description = "Calculation"
                                                                                }
                                                                        };

        /// <summary>
        /// The master list of divisions.
        /// </summary>
        private List<Division> _divisions;

        /// <summary>
        /// Whether the binder has sub fund type.
        /// </summary>
        private bool _hasSubFund;

        /// <summary>
        /// List for fund code and subcode combinations.
        /// </summary>
        private List<FundCodeSubcodeCombination> _allFundCodeSubcodeCombinations;

        /// <summary>
        /// List for fund code combinations.
        /// </summary>
        private List<FundCodeSubcodeCombination> _allFundCodeCombinations;

        /// <summary>
        /// List for fund Type combinations.
        /// </summary>
        private List<FundCodeSubcodeCombination> _allFundCategoryTypeCombinations;

        /// <summary>
        /// List for fund  categories combinations.
        /// </summary>
        private List<FundCodeSubcodeCombination> _allFundCategoryCombinations;

        /// <summary>
        /// Dictionary for fund group sets.
        /// </summary>
        private Dictionary<string, string> _fundGroupSets;

        /// <summary>
        /// Options for Amount types
        /// </summary>
        private readonly ObservableCollection<string> _amountTypeDataSources = new ObservableCollection<string>
                                                                                   {
                                                                                       "Balance",
                                                                                        "Debit",
                                                                                        "Credit"
                                                                                   };

        /// <summary>
        /// Options for text variable types
        /// </summary>
        private readonly ObservableCollection<string> _textVariableTextTypeDataSources = new ObservableCollection<string>
                                                                                             {
                                                                                                 "Description"
                                                                                             };

        /// <summary>
        /// Options for account text types
        /// </summary>
        private readonly ObservableCollection<string> _accountTextTypeDataSources = new ObservableCollection<string>
                                                                                        {
                                                                                            "Account Number",
                                                                                            "Description",
                                                                                            "Type"
                                                                                        };

        /// <summary>
        /// Default formula data sources for amount variables.
        /// </summary>
        private readonly ObservableCollection<FormulaDataSourceInfo> _amountDataSourcesDefault =
            new ObservableCollection<FormulaDataSourceInfo>
                {
                    new FormulaDataSourceInfo
                    {
                        // Fallback amount sources that RetrieveGroupings uses when GetDataSources
                        // returns no entries. Both are account groupings with the "AG" prefix and
                        // differ only by Description, which is how the rest of the control tells
                        // groupings apart.
                        Description = "Account Classification",
                        FormulaPrefix = "AG",
                        DataSourceType = FormulaDataSourceTypes.AccountGrouping
                    },
                    new FormulaDataSourceInfo
                         {
                             Description = "Leadsheet Codes",
                             FormulaPrefix = "AG",
                             DataSourceType = FormulaDataSourceTypes.AccountGrouping
                         }

                };

        /// <summary>
        /// Data sources for text properties.
        /// </summary>
        private readonly ObservableCollection<FormulaDataSourceInfo> _textDataSources =
            new ObservableCollection<FormulaDataSourceInfo>
                {
                    new FormulaDataSourceInfo
                    {
                        // Order matters: PopulateSources removes entries by position, taking
                        // Consolidation Properties as the second-to-last item and Division
                        // Properties as the last. Inserting a new text source after either of them
                        // would make the wrong entry disappear.
                        Description = "Workpaper Properties",
                        FormulaPrefix = "WP",
                        DataSourceType = FormulaDataSourceTypes.Workpaper
                    },
                    new FormulaDataSourceInfo
                         {
                             Description = "Engagement Properties",
                             FormulaPrefix = "BP",
                             DataSourceType = FormulaDataSourceTypes.Binder
                         },
                    new FormulaDataSourceInfo
                         {
                             Description = "Client Properties",
                             FormulaPrefix = "CP",
                             DataSourceType = FormulaDataSourceTypes.Client
                         },
                    new FormulaDataSourceInfo
                         {
                             Description = "Firm Properties",
                             FormulaPrefix = "FP",
                             DataSourceType = FormulaDataSourceTypes.Firm
                         },
                    new FormulaDataSourceInfo
                         {
                            Description = "Consolidation Properties",
                            FormulaPrefix = "SP",
                            DataSourceType = FormulaDataSourceTypes.ConsolidatedBinder
                         },
                    new FormulaDataSourceInfo
                        {
                            Description = "Division Properties",
                            FormulaPrefix = "DP",
                            DataSourceType = FormulaDataSourceTypes.DivisionBinder
                        }
                };

        /// <summary>
        /// Name choices for the Division Properties source.
        /// </summary>
        private readonly List<ComboBoxItemSource> _divisionPropertyNames = new List<ComboBoxItemSource>
        {
             new ComboBoxItemSource
                                                                                 {
                                                                                     Description = "Description"
                                                                                 },

             new ComboBoxItemSource
                                                                                 {
                                                                                     Description = "Division"
                                                                                 }
        };

        #endregion Data members

        #region Properties

        /// <summary>
        /// Supplies TargetBinderInfo, which decides the binder flags, groupings, tax codes,
        /// subsidiaries and divisions. Many paths null-check it. GetAccountGroupCodeSubcodeNames
        /// and GetTaxCodeSubcodeNames read TargetBinderInfo directly, so it must be set before
        /// Update runs for account grouping or tax code sources.
        /// </summary>
        public OfficeDataProvider DataProvider
        {
            get { return _dataProvider; }
            set { _dataProvider = value; }
        }

        /// <summary>
        /// The current formula being defined for a variable.
        /// </summary>
        private OfficeFormulaSummary CurrentFormula
        {
            // Plain field-backed property. Replacing the formula through it does not rebind
            // anything; SetCurrentFormula is the method that also refreshes bindings and
            // DataContext.
            get { return _currentFormula; }
            set { _currentFormula = value; }
        }

        /// <summary>
        /// When true, UserControl_Loaded calls SetHeight to size the grid rows for the binder's
        /// engagement structure before the binder-specific helpers adjust them.
        /// </summary>
        public bool ShowFullDialogControls { get; set; }

        /// <summary>
        /// Whether the current formula has a source, a name and a result type.
        /// Setting it only raises the change notification.
        /// </summary>
        public bool IsCurrentFormulaValid
        {
            // The assigned value is ignored. Setting the property only raises PropertyChanged so
            // that bindings (the Save button's DataContext is this control) re-read the getter,
            // which recomputes validity from the formula.
            set
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsCurrentFormulaValid"));
                }
            }

            // Example: source "Client Properties", Name "Client Name" and ResultType "Description"
            // give true. An empty Name, such as right after the Source selection changes, gives
            // false.
            get
            {
                // Quick sanity check.
                if (CurrentFormula == null ||
                    CurrentFormula.DataSourceInfo == null)
                {
                    return false;
                }

                return !string.IsNullOrEmpty(CurrentFormula.DataSourceInfo.Description) &&
                       !string.IsNullOrEmpty(CurrentFormula.Name) &&
                       !string.IsNullOrEmpty(CurrentFormula.ResultType);
            }
        }

        /// <summary>
        /// When it reports both amount and text types, Update disables the value type combo. When
        /// it is null the combo stays enabled.
        /// </summary>
        public MultiFormulaProperties CombinedProperties { get; set; }

        /// <summary>
        /// Gates EnableDisableDivisonField and EnableDisableFundField. Division and fund combos are
        /// enabled or disabled per source type only while this is true.
        /// </summary>
        public bool IsFormulaCheckboxChecked { get; set; }

        #endregion Properties

        #region Public Events

        /// <summary>
        /// Raised with EventArgs.Empty from the Save and Cancel buttons. The control itself neither
        /// saves nor discards the formula.
        /// </summary>
        public event EventHandler OnSave;
        public event EventHandler OnCancel;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Public Methods

        public VariableSourceControlV2()
        {
            // Builds the XAML tree. The named controls used below (_comboSource, _layoutGrid and
            // so on) exist only after this call.
            this.InitializeComponent();
            _engagementSignOffTypes = new List<EngagementSignOffType>();
            ShowFullDialogControls = false;
            // After this line the division handler runs only once SetDivisionBinderBindings
            // attaches it, so selection changes made while the division list is being filled
            // cannot write DivisionDisplayName.
            _comboDivisions.SelectionChanged -= _comboDivisions_SelectionChanged;
        }

        private void CurrentFormulaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change on the formula goes through the setter to raise the validity
            // notification. Together with the Loaded hook, this keeps the Save button binding
            // current after every edit.
            IsCurrentFormulaValid = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //if we're in design mode then we don't need to do any of this processing
            if (DesignerProperties.GetIsInDesignMode(this) || this.Visibility == System.Windows.Visibility.Collapsed)
            {
                // Nothing below runs in the designer or while the control is collapsed, so
                // CurrentFormula must be set (through SetCurrentFormula) before the control is
                // loaded visible, because the steps after this dereference it.
                return;
            }

            if (ShowFullDialogControls)
            {
                // SetHeight runs first. The binding helpers at the end of this method may change
                // the same row heights again, and their values win.
                SetHeight();
            }

            // Prevent double subscription.
            CurrentFormula.PropertyChanged -= CurrentFormulaPropertyChanged;

            //This is all we have to do to databind the user control to the BO. It sets the dataContext
            //for this control and all its children are automatically connected through binding
            this.DataContext = CurrentFormula;

            // Force the formula to have its validity re-evaluated automatically.
            CurrentFormula.PropertyChanged += CurrentFormulaPropertyChanged;

            // Check for whether the user should either select an account code or an account
            // group description first as this will affect what else needs to be displayed
            if (CurrentFormula.DataSourceInfo != null &&
                CurrentFormula.DataSourceInfo.Description == "Account")
            {
                // A plain Account source picks its name through the lookup dialog instead of the
                // Name combo.
                _btnAccountLookup.Visibility = Visibility.Visible;
                _comboName.Visibility = Visibility.Collapsed;
            }

            // Fund-group binders get extra fund filter rows. The same test is repeated in
            // SetFundBinderBindings, which rewrites the flag again.
            CurrentFormula.FundBinder = DataProvider != null &&
                        DataProvider.TargetBinderInfo != null && (DataProvider.TargetBinderInfo.EngagementStructure == GarneBex.BusinessObjects.Enumerations.EngagementStructureType.FundGroup);

            if (CurrentFormula.FundBinder)
            {
                // The grouping is loaded with whatever key the binder holds. The fund lists are
                // built only when that key is positive; otherwise they keep their previous values,
                // null on first load.
                FundGroupGrouping fundGrouping = DataProvider.LoadFundGroupingByKey(DataProvider.TargetBinderInfo.FundGroupGroupingKey);
                if (DataProvider.TargetBinderInfo.FundGroupGroupingKey > 0)
                {
                    List<FundGroupCode> fundGroupCodes = GarneBex.Services.TrialBalance.FundValidationService.GetFundGroupCodes(fundGrouping);
                    // The grouping's mask decides whether sub funds exist. Only then is the
                    // code-plus-subcode list built, and the "Sub Fund" filter offered by
                    // SetFundBinderBindings depends on that list being non-empty.
                    _hasSubFund = GarneBex.Services.TrialBalance.FundValidationService.HasGSequence(fundGrouping.Mask);
                    // Set names serve as both key and value, so the same dictionary feeds the fund
                    // set combo (Key/Value paths) and the FundSet filter list. A duplicate set
                    // name would make Add throw.
                    _fundGroupSets = new Dictionary<string, string>();
                    if (fundGrouping.Sets != null)
                    {
                        foreach (FundGroupSet groupSet in fundGrouping.Sets)
                        {
                            _fundGroupSets.Add(groupSet.Name, groupSet.Name);
                        }
                    }
                    if (_hasSubFund)
                    {
                        // The boolean asks for code and subcode combinations. The call below with
                        // false yields code-only combinations for the "Fund" filter.
                        _allFundCodeSubcodeCombinations = GarneBex.Services.TrialBalance.FundValidationService.GetAllFundCodeSubCode(fundGroupCodes, true);
                    }
                    //Fund Code
                    _allFundCodeCombinations = GarneBex.Services.TrialBalance.FundValidationService.GetAllFundCodeSubCode(fundGroupCodes, false);
                    //Fund Type
                    _allFundCategoryTypeCombinations = GarneBex.Services.TrialBalance.FundValidationService.GetAllFundTypes(fundGrouping);
                    //Fund Category
                    _allFundCategoryCombinations = GarneBex.Services.TrialBalance.FundValidationService.GetAllCategories(fundGrouping);

                }

            }

            // Each helper recomputes its binder flag on the formula and shows or hides its rows.
            // They run after the fund lists are built because SetFundBinderBindings offers filter
            // types only for non-empty lists.
            SetConsolidatedBinderBindings();
            SetDivisionBinderBindings();
            SetFundBinderBindings();
        }

        private void _btnAccountLookup_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal search seeded with the current account number as the selection.
            AccountSearchDialog accountSearchDialog = new AccountSearchDialog();
            accountSearchDialog.DataProvider = DataProvider;
            accountSearchDialog.CurrentSelection = CurrentFormula.Name;
            accountSearchDialog.TopMost = true;

            accountSearchDialog.ShowDialog();

            //check to see if a different account was selected and bind that to the user control
            if (accountSearchDialog.CurrentAccount != null)
            {
                // Only a chosen account replaces the name, so closing the dialog without a
                // selection leaves the formula's Name unchanged.
                CurrentFormula.Name = accountSearchDialog.CurrentAccount.AccountNumber;
            }
        }

        private void _btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A save does not check IsCurrentFormulaValid here; any validity gate lies with the
            // host or the button binding.
            if (OnSave != null)
            {
                OnSave(this, EventArgs.Empty);
            }
        }

        private void _btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (OnCancel != null)
            {
                OnCancel(this, EventArgs.Empty);
            }
        }

        private void _comboSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Code-driven changes (clearing ItemsSource, restoring a saved source) must not wipe
            // the name or repopulate the lists.
            if (_initializingSourceInfo)
            {
                return;
            }


            // The flag stops Update from writing _comboSource.SelectedValue while the user's own
            // selection is being handled. It is cleared again right after Update returns.
            _handlingSourceSelectionChange = true;
            // A name chosen for the previous source does not belong to the new one, so it is
            // cleared before Update refills the Name combo. Update works from
            // CurrentFormula.DataSourceInfo, not from the combo.
            CurrentFormula.Name = string.Empty;
            
            // If the change event is happening because the user changed the selection to a different
            // type of formula variable then the formula value is no longer valid.
            Update(false);

            _handlingSourceSelectionChange = false;
        }
        private void _comboSubsidiary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns while the subsidiary list is not bound, i.e. before
            // SetConsolidatedBinderBindings has filled it.
            if (CurrentFormula == null || _comboSubsidiary.ItemsSource == null)
            {
                return;
            }

            SubsidiaryBinder binder = _comboSubsidiary.SelectedValue as SubsidiaryBinder;

            //Set the sub label
            if (binder == null)
            {
                return;
            }

            // Only the subsidiary's Label is stored on the formula. The "All" entry inserted by
            // SetConsolidatedBinderBindings gives "All".
            CurrentFormula.SubsidiaryName = binder.Label;
        }

        /// <summary>
        /// Clear the item sources for the combo boxes.
        /// </summary>
        public void ClearComboItemsSources()
        {
            // Setting ItemsSource to null raises SelectionChanged; the flag makes the source
            // handler ignore those events.
            _initializingSourceInfo = true;

            // Toggle the name visibility. This action is called by other dialogs than the editor.
            SetNameComboVisibility(FormulaDataSourceTypes.AccountGrouping);

            _comboSource.ItemsSource = null;
            _comboSourceValueType.ItemsSource = null;
            _comboName.ItemsSource = null;

            _initializingSourceInfo = false;
        }

        public void PopulateSources(bool textType)
        {
            // Rebuilt from scratch on each call, so a repeated call does not duplicate entries.
            // SetSourceAndName matches against this list.
            _sourceDataInfo = new ObservableCollection<FormulaDataSourceInfo>();

            {

                if (textType)
                {
                    //Port all Text types
                    foreach (FormulaDataSourceInfo item in _textDataSources)
                    {
                        _sourceDataInfo.Add(item);
                    }

                    //Remove the Subaccounts item
                    //Assuming that the list is already populated
                    if (!CurrentFormula.ConsolidatedBinder)
                    {
                        // With all six text sources present, Count - 2 is Consolidation
                        // Properties. For a binder that is neither consolidated nor divisional,
                        // the list first drops Consolidation (leaving Workpaper, Engagement,
                        // Client, Firm, Division) and then, below, drops the new last item,
                        // Division. Swapping the two removals would take out the wrong entries.
                        _sourceDataInfo.RemoveAt(_sourceDataInfo.Count - 2);
                    }
                    //Remove Divsision if not division properties
                    if(!CurrentFormula.DivisionBinder)
                        _sourceDataInfo.RemoveAt(_sourceDataInfo.Count - 1);
                }

                // Amount sources are appended for text variables too, so a text variable can also
                // use account groupings, the Account option and tax codes.
                if (_amountDataSources != null)
                {
                    foreach (FormulaDataSourceInfo item in _amountDataSources)
                    {
                        _sourceDataInfo.Add(item);
                    }
                    // Tax Code and M-3 Tax Code are added on every call that has amount sources,
                    // after the account groupings and the Account option.
                    _sourceDataInfo.Add(new FormulaDataSourceInfo { DataSourceType = FormulaDataSourceTypes.TaxCode, Description = "Tax Code", FormulaPrefix = "TC" });
                    _sourceDataInfo.Add(new FormulaDataSourceInfo { DataSourceType = FormulaDataSourceTypes.M3TaxCode, Description = "M-3 Tax Code", FormulaPrefix = "M3" });

                    // Account Type, Net Income, Fund and Fund Set are offered only for non-text
                    // variables.
                    if (!textType)
                    {
                        _sourceDataInfo.Add(new FormulaDataSourceInfo { DataSourceType = FormulaDataSourceTypes.AccountType, Description = "Account Type", FormulaPrefix = "AT" });
                        _sourceDataInfo.Add(new FormulaDataSourceInfo { DataSourceType = FormulaDataSourceTypes.NetIncome, Description = "Net Income", FormulaPrefix = "NI" });
                        // Either the formula's flag or the binder's structure qualifies the
                        // binder, so Fund and Fund Set appear even if the flag on the formula has
                        // not been stamped yet.
                        if ((CurrentFormula != null && CurrentFormula.FundBinder) ||
                            (DataProvider != null && DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == GarneBex.BusinessObjects.Enumerations.EngagementStructureType.FundGroup))
                        {
                            _sourceDataInfo.Add(new FormulaDataSourceInfo { DataSourceType = FormulaDataSourceTypes.Fund, Description = "Fund", FormulaPrefix = "FN" });
                            _sourceDataInfo.Add(new FormulaDataSourceInfo { DataSourceType = FormulaDataSourceTypes.FundSet, Description = "Fund Set", FormulaPrefix = "FS" });
                        }
                    }

                }

                // Replacing ItemsSource can raise SelectionChanged on the Source combo. That path
                // runs _comboSource_SelectionChanged unless _initializingSourceInfo is set.
                _comboSource.ItemsSource = _sourceDataInfo;
            }
        }
      
        public void SetSourceAndName(string name)
        {
            // Returns before PopulateSources has run, because there is no list to select from.
            if (_sourceDataInfo == null)
            {
                return;
            }

            _initializingSourceInfo = true;

            // Set the selected value based on the text that was saved in the database.
            _comboSource.SelectedItem =
                _sourceDataInfo.FirstOrDefault(d => d.Description == CurrentFormula.DataSourceInfo.Description);

            // The Name combo is selected by value, so the saved name must equal the SelectedValue
            // of an item in whatever list Update last put into _comboName.
            _comboName.SelectedValue = name;

            _initializingSourceInfo = false;
        }
        
        /// <summary>
        /// populatingFromExistingFormula only affects the Account case: it keeps a loaded account
        /// number, while a fresh Account selection clears the name.
        /// </summary>
        public void Update(bool populatingFromExistingFormula)
        {
            // Amount variables get the Balance/Debit/Credit choices first. Later cases overwrite
            // the value type list only for sources that have text types.
            if (CurrentFormula.IsAmountType)
            {
                // Source. Populate with the text types.
                _comboSourceValueType.ItemsSource = _amountTypeDataSources;
                
            }
            else if (!CurrentFormula.IsTextType)
            {
                // A variable that is neither amount nor text carries no period, balance type or
                // year, so those are blanked.
                CurrentFormula.Period = string.Empty;
                CurrentFormula.BalanceType = string.Empty;
                CurrentFormula.Year = string.Empty;
            }

            //This is for anything that needs to be refreshed whenever something in the dialog changes...
            switch (CurrentFormula.DataSourceInfo.DataSourceType)
            {

                case FormulaDataSourceTypes.AccountGrouping:
                {
                    // Name. Populate with the account group codes and subcodes.
                    _comboName.ItemsSource = null;
                    // Resetting ItemsSource to null first makes the combo drop the old items and
                    // selection before the codes of the newly chosen grouping are bound.
                    _comboName.ItemsSource = GetAccountGroupCodeSubcodeNames(CurrentFormula.DataSourceInfo.Description);


                    // Text variables pick Code or Description from the grouping. Amount variables
                    // instead get the fund filter rows when the binder is a fund group.
                    if (CurrentFormula.IsTextType)
                    {
                        // Source. Populate with the text types.
                        _comboSourceValueType.ItemsSource = _acctGrpTextTypeDataSources;
                    }
                    else
                    {
                        // Set fund binder bindings.
                        SetFundBinderBindings();
                    }
                    
                    break;
                }

                case FormulaDataSourceTypes.Account:

                    // Source. Populate with the account text types.
                    if (!CurrentFormula.IsAmountType)
                    {
                        _comboSourceValueType.ItemsSource = _accountTextTypeDataSources;
                    }
                    // Only a user change of source clears the account number. A formula being
                    // restored keeps its saved account.
                    if (!populatingFromExistingFormula)
                    {
                        CurrentFormula.Name = string.Empty;
                    }
                    break;

                case FormulaDataSourceTypes.Workpaper:
                    // Get the master list of Engagement Sign-off types.
                    _engagementSignOffTypes = VariableDefinitionDataProvider.LoadSignoffTypes();

                    // If there were no sign-off types then the signoff workpaper version of this list
                    // was previously filled out.
                    _comboName.ItemsSource = null;
                    // Two entries means only the fixed properties are present; afterwards the
                    // sign-off names are already in the list, so they are added only once for this
                    // control instance.
                    if (_wpPropertyNames.Count == 2)
                    {
                        foreach (EngagementSignOffType signoff in _engagementSignOffTypes)
                        {
                            ComboBoxItemSource serviceProperty = new ComboBoxItemSource
                            {
                                Description = signoff.Name
                            };
                            _wpPropertyNames.Add(serviceProperty);
                        }
                    }

                    //Workpaper source
                    _comboName.ItemsSource = _wpPropertyNames;

                    // Source. Populate with the text types.
                    _comboSourceValueType.ItemsSource = _textVariableTextTypeDataSources;
                    break;
                case FormulaDataSourceTypes.Binder:


                    // Name. Populate with the engagement description options.
                    _comboName.ItemsSource = _binderPropertyNames;


                    // Source. Populate with the text types.
                    _comboSourceValueType.ItemsSource = _textVariableTextTypeDataSources;
                    break;
                case FormulaDataSourceTypes.Firm:
                    // Name. Populate with the firm description options.
                    _comboName.ItemsSource = _firmPropertyNames;

                    // Source. Populate with the text types.
                    _comboSourceValueType.ItemsSource = _textVariableTextTypeDataSources;
                    break;
                case FormulaDataSourceTypes.Client:
                    // Name. Populate with the client description options.
                    _comboName.ItemsSource = _clientPropertyNames;

                    // Source. Populate with the text types.
                    _comboSourceValueType.ItemsSource = _textVariableTextTypeDataSources;
                    break;
                case FormulaDataSourceTypes.ConsolidatedBinder:
                    //Source. Populate with the consolidation description options.

                    _comboName.ItemsSource = _consolidationPropertyNames;
                    _comboSourceValueType.ItemsSource = _textVariableTextTypeDataSources;
                    // Consolidation properties have only the one text type, so it is selected
                    // right away instead of leaving the value type empty.
                    _comboSourceValueType.SelectedIndex = 0;
                    break;
                case FormulaDataSourceTypes.DivisionBinder:
                    // Source. Populate with the text types.
                    _comboName.ItemsSource = _divisionPropertyNames;
                    _comboSourceValueType.ItemsSource = _textVariableTextTypeDataSources;
                    break;

                case FormulaDataSourceTypes.TaxCode:
                case FormulaDataSourceTypes.M3TaxCode:
                {
                    // Tax Code and M-3 Tax Code share this branch; the flag picks which code set
                    // GetTaxCodeSubcodeNames loads.
                    bool m3Codes = CurrentFormula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.M3TaxCode;
                    // Name. Populate with the tax codes and subcodes.
                    _comboName.ItemsSource = null;

                    _comboName.ItemsSource = GetTaxCodeSubcodeNames(m3Codes);

                    if (CurrentFormula.IsTextType)
                    {
                        // Source. Populate with the text types.
                        _comboSourceValueType.ItemsSource = _acctGrpTextTypeDataSources;
                    }
                    else
                    {
                        // Set fund binder bindings.
                        SetFundBinderBindings();
                    }

                    break;
                }
                case FormulaDataSourceTypes.AccountType:
                { // Name. Populate with the account group codes and subcodes.
                    _comboName.ItemsSource = null;
                    // Lists every account type. The description argument does not narrow the list.
                    _comboName.ItemsSource = GetAccountTypes(CurrentFormula.DataSourceInfo.Description);


                    if (CurrentFormula.IsTextType)
                    {
                        // Source. Populate with the text types.
                        _comboSourceValueType.ItemsSource = _acctGrpTextTypeDataSources;
                    }
                    else
                    {
                        // Set fund binder bindings.
                        SetFundBinderBindings();
                    }

                    break;
                }

                case FormulaDataSourceTypes.NetIncome:
                {
                    // Name
                    _comboName.ItemsSource = _netIncomeNames;

                    if (!CurrentFormula.IsTextType)
                    {
                        // Set fund binder bindings.
                        SetFundBinderBindings();
                    }
                    break;
                }
            }
            
            // Skipped while handling the user's own selection so the combo is not set again from
            // inside its own SelectionChanged.
            if (!_handlingSourceSelectionChange)
            {
                _comboSource.SelectedValue = CurrentFormula.DataSourceInfo.DataSourceType;
            }
            
            // Restores the saved result type. If the new value type list lacks it, the combo ends
            // up with no selection.
            _comboSourceValueType.SelectedValue = CurrentFormula.ResultType;

            // No step below this check reads _comboSource or _comboName; it only guards the
            // visibility and filter steps that follow.
            if (CurrentFormula == null || CurrentFormula.DataSourceInfo == null)
            {
                return;
            }

            // Visibility comes after the lists are filled because it also reads the text type and
            // the division, consolidation and fund flags.
            SetNameComboVisibility(CurrentFormula.DataSourceInfo.DataSourceType);

            if (CurrentFormula.DivisionBinder)
            {
                if (IsFormulaCheckboxChecked)
                {
                    // In a divisional binder, the division combo is enabled only for the source
                    // types CanApplyDivision allows; otherwise it is reset to the blank entry.
                    EnableDisableDivisonField(this.CanApplyDivision(CurrentFormula));
                }
            }

            if (CurrentFormula.FundBinder)
            {
                if (IsFormulaCheckboxChecked)
                {
                    // Disabling also resets the fund filter on the formula to None and clears the
                    // fund names (see EnableDisableFundField).
                    EnableDisableFundField(this.CanApplyFund(CurrentFormula));
                }
                if (CurrentFormula.DataSourceInfo != null &&
                    CurrentFormula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.Fund)
                {
                    // Fund and Fund Set sources have no Name list, so the name is fixed to "None",
                    // which also keeps IsCurrentFormulaValid from failing on an empty name.
                    CurrentFormula.Name = "None";
                }

                if (CurrentFormula.DataSourceInfo != null &&
                    CurrentFormula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.FundSet)
                {
                    CurrentFormula.Name = "None";
                    // Only the Fund Set source keeps a set name. Every other source in a fund
                    // binder has FundSetName cleared in the else branch.
                    SetFundSet();
                }
                else
                {
                    CurrentFormula.FundSetName = string.Empty;
                }
            }

            // Example: properties with both amount and text types disable the value type combo; if
            // either is missing, or CombinedProperties is null, it stays editable.
            _comboSourceValueType.IsEnabled = CombinedProperties == null || (!CombinedProperties.HasAmountType || !CombinedProperties.HasTextType);


            

        }

        /// <summary>
        /// Get the complete text of this formula.
        /// </summary>
        /// <returns>THe formula text.</returns>
        public string GetCompleteFormulaText(string date = null)
        {
            //Need to examine if there are any special characters that need to be handled.  We are not
            //appending the ]] characters to the name
            ExcelFormulaBuilder excelFormulaBuilder = new ExcelFormulaBuilder();
            // The date is written onto the formula itself. A null date clears any date left from
            // an earlier call before the formula text is built.
            CurrentFormula.Date = date;
            return excelFormulaBuilder.BuildExcelFormula(CurrentFormula);
        }


        /// <summary>
        /// Retrieve the Account groupings from the dataProvider
        /// </summary>
        public void RetrieveGroupings()
        {
            // GetDataSources appends the Account option after the account groupings, so the result
            // is not empty even without a binder.
            _amountDataSources = GetDataSources();
            if (_amountDataSources.Count == 0)
                _amountDataSources = _amountDataSourcesDefault;

        }

        /// <summary>
        /// Caller tells us the formula that the user is defining then we'll set the UI
        /// properties to match it.
        /// </summary>
        /// <param name="formula">The formula that the user is defining.</param>
        public void SetCurrentFormula(OfficeFormulaSummary formula)
        {
            //normally we'll have a new formula passed in, but if a consumer wants to cancel
            //out of the window then they can call this method with the original BO 

            CurrentFormula = formula;
            //need to databind the control to the new BO object
            SetConsolidatedBinderBindings();
            // Each binding method re-stamps its binder flag on the new formula and points its
            // child controls at it. The validity hook on PropertyChanged is attached only in
            // UserControl_Loaded.
            SetDivisionBinderBindings();
            SetFundBinderBindings();
            // Rebinding the whole control makes every inherited binding read the new formula;
            // controls given their own DataContext were repointed by the helpers above.
            this.DataContext = _currentFormula;
        }

        /// <summary>
        /// Get the currently defined formula.
        /// </summary>
        /// <returns></returns>
        public OfficeFormulaSummary GetCurrentFormula()
        {
            // Returns the same instance the control edits, so later edits show up on it.
            return CurrentFormula;
        }

        public void EnableDisableDivisonField(bool enable)
        {
            // Disabling always resets the combo to the blank division entry.
            _comboDivisions.IsEnabled = enable;
            if (enable)
            {
                if (this.CurrentFormula != null && this.CurrentFormula.DivisionDisplayName != null && this.CurrentFormula.DivisionDisplayName.Trim().Length > 0)
                {
                    // The display name is turned back into a division key by the validation
                    // service over the control's copy of the division list. Keys of zero or less
                    // are not selected, which leaves the current selection unchanged.
                    int divisionKey = GarneBex.Services.TrialBalance.DivisionValidationService.GetValidatedDivisionKeyFromName(this.CurrentFormula.DivisionDisplayName, Divisions);
                    if (divisionKey > Convert.ToInt32("0"))
                    {
                        _comboDivisions.SelectedValue = divisionKey;
                    }
                }
                else
                {
                    _comboDivisions.SelectedValue = "-1";
                }
            }
            else
            {
                _comboDivisions.SelectedValue = "-1";
            }
        }
        #endregion Public Methods

        #region Private methods

        /// <summary>
        /// Gets the Account Group Data Sources from the Data Provider.
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<FormulaDataSourceInfo> GetDataSources()
        {
            // One AccountGrouping entry per grouping schedule of the target binder, all with the
            // "AG" prefix. Without a provider or binder, only the Account entry is returned.
            ObservableCollection<FormulaDataSourceInfo> fidiDataSources =
                new ObservableCollection<FormulaDataSourceInfo>();

            if (DataProvider != null &&
                DataProvider.TargetBinderInfo != null)
            {
                var groupingSchedules = VariableDefinitionDataProvider.GetAccountGroups(DataProvider.TargetBinderInfo.EngagementBinderId);
                foreach (GroupingSchedule gs in groupingSchedules)
                {
                   
                    fidiDataSources.Add(new FormulaDataSourceInfo
                    {
                        DataSourceType = FormulaDataSourceTypes.AccountGrouping,
                        Description = gs.Description,
                        FormulaPrefix = "AG"
                    });
                }
            }

            // Add in the Account Option.
            fidiDataSources.Add(new FormulaDataSourceInfo
            {
                DataSourceType = FormulaDataSourceTypes.Account,
                Description = "Account",
                FormulaPrefix = "AN"
            });

            return fidiDataSources;
        }

        /// <summary>
        /// Gets the account group codes and their subcodes.
        /// </summary>
        /// <param name="gsDescription">The description of the account group for which we want the codes/subcodes.</param>
        /// <returns>List of group codes and subcodes.</returns>
        private IEnumerable<ComboBoxItemSource> GetAccountGroupCodeSubcodeNames(string gsDescription)
        {
            // Description format " - " + Detail
            string desFormat = " - ";
            // Builds Name entries for one grouping. Example: code "100" with description "Cash"
            // and subcode "01" "Petty" gives "100" / " - Cash", "100, 01" / " - Petty", then "100,
            // No subcode" / " - Cash". A code without subcodes gives only its own entry.
            string detail = string.Empty;

            // Get all the GS codes and subcodes and turn them into names for the UI.

            GroupingSchedule gs =
                VariableDefinitionDataProvider.GetAccountGroups(DataProvider.TargetBinderInfo.EngagementBinderId).FirstOrDefault(g => g.Description == gsDescription);

            if (gs == null)
            {
                // An unknown description gives an empty list, so the Name combo shows nothing
                // rather than failing.
                return new List<ComboBoxItemSource>();
            }

            List<ComboBoxItemSource> codesSubcodes = new List<ComboBoxItemSource>();

            foreach (GroupingCode groupingCode in gs.Codes)
            {
                string code = groupingCode.Code;

                // Get detail. if the description is empty dont add detail.
                detail = string.IsNullOrEmpty(groupingCode.Description) ? string.Empty : desFormat + groupingCode.Description;

                codesSubcodes.Add(new ComboBoxItemSource
                {
                    Description = code,
                    Detail = detail
                });
                

                // The extra no-subcode entry is added only when a code actually has subcodes,
                // after all of its subcodes.
                if (groupingCode.Subcodes != null && groupingCode.Subcodes.Count != 0)
                {
                    foreach (GroupingSubcode groupingSubcode in groupingCode.Subcodes)
                    {
                        // add the subcode detail if it is not empty
                        detail = string.IsNullOrEmpty(groupingSubcode.Description) ? string.Empty : desFormat + groupingSubcode.Description;

                        codesSubcodes.Add(new ComboBoxItemSource
                        {
                            Description = groupingCode.Code + ", " + groupingSubcode.Code,
                            Detail = detail
                        });
                    }
                    // add the code detail if it is not empty
                    detail = string.IsNullOrEmpty(groupingCode.Description) ? string.Empty : desFormat + groupingCode.Description;

                    // The same detail as the plain code entry, recomputed because the loop
                    // overwrote it with subcode details.
                    codesSubcodes.Add(new ComboBoxItemSource
                    {
                        Description = code + NoSubcode,
                        Detail = detail,
                    });
                }
            }

            return codesSubcodes;
        }

        /// <summary>
        /// Gets the tax codes and their subcodes.
        /// </summary>
        /// <returns>List of tax codes and subcodes.</returns>
        private IEnumerable<ComboBoxItemSource> GetTaxCodeSubcodeNames(bool getM3Codes)
        {
            // Logs the binder id and whether M-3 codes were requested before the lookup.
            OfficeLogger.Log(string.Format("Calling GetTaxCodesForBinder: Binder: {0}  Getm3Codes: {1}",
                DataProvider.TargetBinderInfo.EngagementBinderId, getM3Codes));

            List<ComboBoxItemSource> codesSubcodes = new List<ComboBoxItemSource>();
            // Unlike the account grouping list, tax code details are the raw descriptions without
            // the " - " prefix. Example: code "A" with subcode "1" gives "A", "A, 1" and "A, No
            // subcode".
            try
            {

                // Get all the local codes and subcodes and turn them into names for the UI.
                List<TaxCode> tc =
                    VariableDefinitionDataProvider.GetTaxCodesForBinder(
                        DataProvider.TargetBinderInfo.EngagementBinderId, getM3Codes).ToList();




                foreach (TaxCode taxCode in tc)
                {
                    string code = taxCode.Code;
                    codesSubcodes.Add(new ComboBoxItemSource
                    {
                        Description = code,
                        Detail = taxCode.Description
                    });

                    if (taxCode.Subcodes != null && taxCode.Subcodes.Count != 0)
                    {
                        foreach (TaxSubcode taxSubcode in taxCode.Subcodes)
                        {
                            codesSubcodes.Add(new ComboBoxItemSource
                            {
                                Description = taxCode.Code + ", " + taxSubcode.Code,
                                Detail = taxSubcode.Description
                            });
                        }

                        codesSubcodes.Add(new ComboBoxItemSource
                        {
                            Description = code + NoSubcode,
                            Detail = taxCode.Description
                        });
                    }
                }

            }
            catch (Exception x)
            {
                // A failed lookup is only logged; the entries built before the failure are still
                // returned, so the Name combo may be partly filled or empty.
                OfficeLogger.Log("Call to GetTaxCodesForBinder - Exception: " + x.Message);
            }

           
            
            return codesSubcodes;
        }

        /// <summary>
        /// Gets the account types and their subcodes.
        /// </summary>
        /// <param name="gsDescription">The account type for which we want the codes.</param>
        /// <returns>List of account types and subcodes.</returns>
        private IEnumerable<ComboBoxItemSource> GetAccountTypes(string gsDescription)
        {
            // Each account type's Code becomes the Name and CodeDescription its detail. A null
            // list gives an empty list.
            ObservableCollection<AccountType> accountTypes = VariableDefinitionDataProvider.LoadAccountTypes();

            if (accountTypes == null)
            {
                return new List<ComboBoxItemSource>();
            }

            List<ComboBoxItemSource> codesSubcodes = new List<ComboBoxItemSource>();

            foreach (AccountType at in accountTypes)
            {
                codesSubcodes.Add(new ComboBoxItemSource
                {
                    Description = at.Code,
                    Detail = at.CodeDescription
                });
            }

            return codesSubcodes;
        }

        /// <summary>
        /// Shows/hides the Name combo box based on the FormulaDataSourceType.
        /// Name is not needed for Account.
        /// </summary>
        /// <param name="formulaDataSourceType">The current data source type.</param>
        private void SetNameComboVisibility(FormulaDataSourceTypes formulaDataSourceType)
        {
            // Account is the only source that collapses the Name combo; it shows the account
            // lookup button instead.
            _comboName.Visibility = formulaDataSourceType == FormulaDataSourceTypes.Account
                                        ? Visibility.Collapsed
                                        : Visibility.Visible;

            _btnAccountLookup.Visibility = formulaDataSourceType == FormulaDataSourceTypes.Account
                                        ? Visibility.Visible
                                        : Visibility.Collapsed;

            //If it's a Consolidated binder and the CurrentFormula is text then we need the subaccounts choice.
            if (CurrentFormula.ConsolidatedBinder)
            {
                // The subsidiary row (row 4) gets 30 only for a text variable whose source is
                // Consolidation Properties and whose formula reports subsidiary names available;
                // otherwise it is zero. Division and fund branches below can set the same row
                // again.
                if (CurrentFormula.IsTextType && CurrentFormula.SubsidiaryNamesAvailable &&
                    CurrentFormula.DataSourceInfo.Description == "Consolidation Properties")
                {
                    _layoutGrid.RowDefinitions[ConsolidationBindergridRowIndex].Height = new GridLength(30); //consolidation
                }
                else
                {
                    _layoutGrid.RowDefinitions[ConsolidationBindergridRowIndex].Height = new GridLength(0);
                }
            }

            //If it's a Division binder and the CurrentFormula is text then we need the Divisions combo box visible
            if (CurrentFormula.DivisionBinder)
            {
                // Text variables outside Division Properties hide all division rows. Division
                // Properties shows the combo without the header panel, and amount variables show
                // both.
                if (CurrentFormula.IsTextType && !CurrentFormula.IsDivisionProperties)
                {
                    CollapseDivision();
                }
                else if (CurrentFormula.IsTextType && CurrentFormula.IsDivisionProperties)
                {
                    VisibleDivision(true);
                }
                else
                {
                    VisibleDivision(false);
                }
            }

            //If it's a fund binder and the CurrentFormula is text then we need to Collapse Fund Combo
            if (CurrentFormula.FundBinder)
            {
                // The division and fund flags come from the same EngagementStructure value, so at
                // most one of these two blocks applies.
                if (CurrentFormula.IsTextType)
                {
                    CollapseFund();
                }
                else
                {
                    VisibleFund();
                }
            }
        }

        /// <summary>
        /// Based on if the current user is setting the Subsidiary, we need to hide/show some controls
        /// and set the data bindings for those controls
        /// </summary>
        private void SetConsolidatedBinderBindings()
        {
            // The Save button binds to this control, presumably to IsCurrentFormulaValid, whose
            // notifications are raised here.
            _btnSave.DataContext = this;

            // The flag is recomputed from the binder on every call, so a formula moved to another
            // binder gets the right value.
            CurrentFormula.ConsolidatedBinder = DataProvider != null &&
                                                DataProvider.TargetBinderInfo != null &&
                                                DataProvider.TargetBinderInfo.ConsolidatedBinder;
            if (!CurrentFormula.ConsolidatedBinder)
            {
                return;
            }

            // Always point to the current formula.
            _labelSubsidiary.DataContext = CurrentFormula;
            _comboSubsidiary.DataContext = CurrentFormula;
            _requiredSubsidiary.DataContext = CurrentFormula;

            //only populate the Subsidiary combo box if it's empty
            if (CurrentFormula.ConsolidatedBinder && _comboSubsidiary.ItemsSource == null)
            {
                // The "All" entry is inserted into the provider's own subsidiary list, so it
                // persists for the binder. Checking the first label keeps later calls from
                // inserting it twice. The list must have at least one entry for this index to be
                // valid.
                if (_dataProvider.TargetBinderInfo.Subsidiaries[0].Label != "All")
                {
                    _dataProvider.TargetBinderInfo.Subsidiaries.Insert(0, new SubsidiaryBinder { Label = "All" });
                }
                _comboSubsidiary.ItemsSource = _dataProvider.TargetBinderInfo.Subsidiaries;
                // A new consolidated formula defaults to "All". The list is bound only once, while
                // the combo has no ItemsSource.
                CurrentFormula.SubsidiaryName = _dataProvider.TargetBinderInfo.Subsidiaries[0].Label;
                _comboSubsidiary.SelectedValue = _dataProvider.TargetBinderInfo.Subsidiaries[0];//should always be All
            }
        }

        private void SetDivisionBinderBindings()
        {
            // Detached first so that setting Divisions and selecting the saved division cannot
            // fire the handler and overwrite DivisionDisplayName; it is attached again only in the
            // non-collapsed branch.
            _comboDivisions.SelectionChanged -= _comboDivisions_SelectionChanged;

            _btnSave.DataContext = this;

            CurrentFormula.DivisionBinder = DataProvider != null &&
                                                DataProvider.TargetBinderInfo != null &&
                                                DataProvider.TargetBinderInfo.EngagementStructure == GarneBex.BusinessObjects.Enumerations.EngagementStructureType.Divisional;
            if (CurrentFormula.DivisionBinder)
            {
                // Text variables that are not Division Properties have no division choice, so the
                // rows collapse and the handler stays detached.
                if (CurrentFormula.IsTextType && !CurrentFormula.IsDivisionProperties)
                {
                    CollapseDivision();
                }
                else
                {
                    // Always point to the current formula.
                    _comboDivisions.DataContext = CurrentFormula;

                    if (CurrentFormula.IsTextType && CurrentFormula.IsDivisionProperties)
                    {
                        VisibleDivision(true);
                    }
                    else
                    {
                        VisibleDivision(false);
                    }
                    // Setting Divisions copies the binder's active divisions and fills the combo
                    // with a leading blank entry before SelectDivision restores the saved one.
                    this.Divisions = _dataProvider.TargetBinderInfo.ActiveDivisions;
                    SelectDivision();

                    _comboDivisions.SelectionChanged += _comboDivisions_SelectionChanged;
                    if (IsFormulaCheckboxChecked)
                    {
                        EnableDisableDivisonField(this.CanApplyDivision(CurrentFormula));
                    }
                }
            }
        }

        /// <summary>
        /// Division filtering applies to account grouping, tax code, M-3 tax code, account type and
        /// net income sources. Any other source, or a missing source, gives false.
        /// </summary>
        public bool CanApplyDivision(OfficeFormulaSummary formula)
        {
            //Divison combo box is applicable only for the datasource types listed below          
            if (formula.DataSourceInfo != null)
            {
                if ((formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountGrouping) ||
                 (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.TaxCode) ||
                 (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.M3TaxCode) ||
                 (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountType) ||
                 (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.NetIncome))
                {
                    return true;
                }
            }

            return false;
        }

        private void _comboDivisions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events while the combo has no list, such as when PopulateDivisions has just
            // nulled it.
            if (CurrentFormula == null || _comboDivisions.ItemsSource == null)
            {
                return;
            }
            Division binder = _comboDivisions.SelectedItem as Division;
            if (binder == null)
            {
                return;
            }

            //Set Division Name
            if (binder.Name != null && binder.Name.Trim().Length > 0)
            {
                // A blank or whitespace name, such as the leading blank entry, clears the division
                // name so the formula has no division filter.
                CurrentFormula.DivisionDisplayName = binder.Name;
            }
            else
            {
                CurrentFormula.DivisionDisplayName = null;
            }
        }


        /// <summary>
        /// Gets or sets the master list of divisions.
        /// </summary>
        public List<Division> Divisions
        {
            get
            {
                // Returns the control's own copy, which also contains the leading blank entry once
                // PopulateDivisions has run.
                return _divisions;
            }

            set
            {
                // Null clears the list; PopulateDivisions then leaves the combo unbound.
                if (value == null)
                {
                    _divisions = null;
                }
                else
                {
                    // Each division is copied into a new object in a new list, so the blank entry
                    // inserted by PopulateDivisions goes only into this list, not into the one
                    // passed in.
                    _divisions = new List<Division>();
                    foreach (Division div in value)
                    {
                        Division origDiv = new Division();
                        origDiv.Copy(div);
                        _divisions.Add(origDiv);
                    }
                }
                this.PopulateDivisions();
            }
        }

        /// <summary>
        /// Called from the Divisions setter, so every assignment rebinds the combo.
        /// </summary>
        private void PopulateDivisions()
        {
            _comboDivisions.ItemsSource = null;
            if (Divisions != null )
            {
                //Load Default Blank 
                Divisions.Insert(0, new Division { Id = Convert.ToInt32("-1"), Name = " " });

                _comboDivisions.DisplayMemberPath = "DisplayName";
                // Items are shown by DisplayName and selected by Id, so SelectedValue must be set
                // to a division Id.
                _comboDivisions.SelectedValuePath = "Id";
                _comboDivisions.ItemsSource = Divisions;
            }
        }

        private void SelectDivision()
        {
            // Returns before any division list is bound.
            if (_comboDivisions.Items.Count == 0)
            {
                return;
            }

            if (this.CurrentFormula != null && this.CurrentFormula.DivisionDisplayName != null && this.CurrentFormula.DivisionDisplayName.Trim().Length > 0)
            {
                // The saved display name is mapped back to a key over the current division list.
                // Any key of zero or less falls back to the blank entry.
                int divisionKey = GarneBex.Services.TrialBalance.DivisionValidationService.GetValidatedDivisionKeyFromName(this.CurrentFormula.DivisionDisplayName, Divisions);
                if (divisionKey > Convert.ToInt32("0"))
                {
                    _comboDivisions.SelectedValue = divisionKey;
                }
                else
                {
                    _comboDivisions.SelectedValue = "-1";
                }
            }
            else
            {
                _comboDivisions.SelectedValue = "-1";
            }
        }

        #region Fund binder

        private void SetFundBinderBindings()
        {
            // Both handlers are detached while the combos are rebuilt. Clearing ItemsSource can
            // leave SelectedValue null, and the fund type handler's cast would fail on it, besides
            // resetting the formula's fund choice.
            _comboFundType.SelectionChanged -= _comboFundType_SelectionChanged;
            _comboFundValue.SelectionChanged -= _comboFundValue_SelectionChanged;
            _btnSave.DataContext = this;

            // Recomputes the fund flag from the binder, as UserControl_Loaded does, so this method
            // can run on its own after SetCurrentFormula.
            CurrentFormula.FundBinder = DataProvider != null &&
                                                DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == GarneBex.BusinessObjects.Enumerations.EngagementStructureType.FundGroup;
            if (CurrentFormula.FundBinder)
            {
                if (CurrentFormula.IsTextType)
                {
                    this.CollapseFund();
                }
                else
                {
                    // A Fund Set source uses the set combo instead. The fund type and fund value
                    // combos are left untouched and their handlers stay detached.
                    if (this.CanApplyFundSet(CurrentFormula))
                    {
                        return;

                    }
                    // Always point to the current formula.
                    _comboFundType.DataContext = CurrentFormula;
                    _comboFundType.ItemsSource = null;
                    // Filter types are offered only when their lists have items. Example: a
                    // grouping with categories and codes but no sub funds gives All, Category and
                    // Fund. "All" (None) is always present.
                    Dictionary<FundFilterType, string> lso = new Dictionary<FundFilterType, string>();
                    lso.Add(FundFilterType.None, "All");
                    if (this._allFundCategoryCombinations != null && _allFundCategoryCombinations.Count > 0)
                    {
                        lso.Add(FundFilterType.FundCategory, "Category");
                    }
                    if (_allFundCategoryTypeCombinations != null && _allFundCategoryTypeCombinations.Count > 0)
                    {
                        lso.Add(FundFilterType.FundType, "Type");
                    }
                    if (_allFundCodeCombinations != null && _allFundCodeCombinations.Count > 0)
                    {
                        lso.Add(FundFilterType.FundCode, "Fund");
                    }
                    if (_allFundCodeSubcodeCombinations != null && _allFundCodeSubcodeCombinations.Count > 0)
                    {
                        lso.Add(FundFilterType.FundCodeSubcode, "Sub Fund");
                    }
                    // The Fund Set filter needs defined sets and an account grouping source; every
                    // other source type never sees it.
                    if (_fundGroupSets != null && _fundGroupSets.Count > 0 &&
                        CurrentFormula.DataSourceInfo != null &&
                        CurrentFormula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountGrouping)
                    {
                        lso.Add(FundFilterType.FundSet, "Fund Set");
                    }
                    // The combo shows the dictionary's Value text and selects by its
                    // FundFilterType key.
                    _comboFundType.DisplayMemberPath = "Value";
                    _comboFundType.SelectedValuePath = "Key";
                    _comboFundType.ItemsSource = lso;
                    this.VisibleFund();

                    // Obtain and set the FundFilterType
                    if (CurrentFormula != null)
                    {
                        // A saved Fund Set filter that no longer applies because the source
                        // changed away from account grouping falls back to None, matching the
                        // options just built.
                        if (CurrentFormula.FundFilterType == FundFilterType.FundSet &&
                            CurrentFormula.DataSourceInfo != null &&
                            CurrentFormula.DataSourceInfo.DataSourceType != FormulaDataSourceTypes.AccountGrouping)
                        {
                            CurrentFormula.FundFilterType = FundFilterType.None;
                        }
                        _comboFundType.SelectedValue = CurrentFormula.FundFilterType;
                    }
                    // With no category list (for instance, the grouping key was not positive), the
                    // method stops here and both handlers stay detached.
                    if (_allFundCategoryCombinations == null)
                    {
                        return;
                    }
                    _comboFundType.SelectionChanged += _comboFundType_SelectionChanged;
                    if (IsFormulaCheckboxChecked)
                    {
                        EnableDisableFundField(this.CanApplyFund(CurrentFormula));
                    }
                    // The saved fund name is passed so GetAndSetFundValue selects it instead of
                    // the first item.
                    var name = CurrentFormula.FundName;
                    GetAndSetFundValue(false, name);
                    // Attached after the value is set so the initial selection does not run the
                    // handler.
                    _comboFundValue.SelectionChanged += _comboFundValue_SelectionChanged;
                }
            }
        }

        private void SetFundSet()
        {
            // The set combo binds to the formula, shows and selects by set name, and lists the
            // sets read in UserControl_Loaded.
            _comboFundSetValue.DataContext = CurrentFormula;
            _comboFundSetValue.ItemsSource = null;
            _comboFundSetValue.DisplayMemberPath = "Value";
            _comboFundSetValue.SelectedValuePath = "Key";
            _comboFundSetValue.ItemsSource = _fundGroupSets;
            // Detached while a selection is chosen in code. It is attached again only when sets
            // exist.
            _comboFundSetValue.SelectionChanged -= _comboFundSetValue_SelectionChanged;
            if (_fundGroupSets != null && _fundGroupSets.Count > 0)
            {
                if (!string.IsNullOrEmpty(CurrentFormula.FundSetName))
                {
                    if (_fundGroupSets.ContainsKey(CurrentFormula.FundSetName))
                    {
                        _comboFundSetValue.SelectedValue = CurrentFormula.FundSetName;
                    }
                    else
                    {
                        // A saved set name that no longer exists is replaced by the first set the
                        // dictionary enumerates, and the formula is updated to match so the two
                        // stay in step.
                        _comboFundSetValue.SelectedValue = _fundGroupSets.FirstOrDefault().Key;
                        CurrentFormula.FundSetName = _fundGroupSets.FirstOrDefault().Key;
                    }
                }
                else
                {
                    // With no saved set name, the first set becomes the default.
                    _comboFundSetValue.SelectedValue = _fundGroupSets.FirstOrDefault().Key;
                    CurrentFormula.FundSetName = _fundGroupSets.FirstOrDefault().Key;
                }
                _comboFundSetValue.SelectionChanged += _comboFundSetValue_SelectionChanged;
            }
        }

        private void _comboFundSetValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, for example while ItemsSource is cleared, keeps the formula's set
            // name.
            if (_comboFundSetValue.SelectedValue != null)
            {
                CurrentFormula.FundSetName = (string)_comboFundSetValue.SelectedValue;
            }
        }

        private void _comboFundType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unboxes the selected filter key directly, so this handler must stay detached
            // whenever the fund type list is rebuilt or empty.
            var fundFilterType = (FundFilterType)_comboFundType.SelectedValue;
            CurrentFormula.FundFilterType = fundFilterType;

            if (CurrentFormula.FundBinder)
            {
                // Changing the filter type always resets the value to the first entry of the new
                // list.
                GetAndSetFundValue(true, "");
            }
        }

        private void _comboFundValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the display name is copied here; FundName is expected to come through the
                // combo's binding.
                if (CurrentFormula.FundBinder &&
                    !string.IsNullOrEmpty(CurrentFormula.FundName) && _comboFundValue.SelectedItem != null)
                {
                    // Any failure in this cast or lookup is swallowed, so a mismatched item leaves
                    // FundDispName unchanged.
                    FundComboBoxItemSource fndCbo = (FundComboBoxItemSource)_comboFundValue.SelectedItem;
                    if (fndCbo != null)
                    {
                        CurrentFormula.FundDispName = fndCbo.FundDispName;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Get and set selected text
        /// </summary>
        /// <param name="reset"> If true, set first value by default.</param>
        /// <param name="fundName">The existed formula fund name.</param>
        private void GetAndSetFundValue(bool reset = false, string fundName = "")
        {
            // The value list is cleared first. For the None filter, nothing is rebound and nothing
            // selected, so the fund value combo stays empty.
            _comboFundValue.DataContext = CurrentFormula;
            _comboFundValue.ItemsSource = null;
            if (CurrentFormula.FundFilterType == FundFilterType.FundCategory
                || CurrentFormula.FundFilterType == FundFilterType.FundType || CurrentFormula.FundFilterType == FundFilterType.FundCode ||
                CurrentFormula.FundFilterType == FundFilterType.FundCodeSubcode || CurrentFormula.FundFilterType == FundFilterType.FundSet)
            {
                // we want all of the fund code/subcode combinations that were previously found to be listed in the combo box

                IEnumerable<FundComboBoxItemSource> fundCodSubcodes = Enumerable.Empty<FundComboBoxItemSource>();

                // Each filter type uses its own list built in UserControl_Loaded. A null list
                // leaves the combo empty and the selection step below finds nothing.
                if (CurrentFormula.FundFilterType == FundFilterType.FundCategory)
                {
                    if (_allFundCategoryCombinations != null)
                    {
                        fundCodSubcodes = GetFundCodeSubcodeNames(CurrentFormula.FundFilterType, _allFundCategoryCombinations);
                        _comboFundValue.ItemsSource = fundCodSubcodes;
                    }
                }
                else if (CurrentFormula.FundFilterType == FundFilterType.FundType)
                {
                    if (_allFundCategoryTypeCombinations != null)
                    {
                        fundCodSubcodes = GetFundCodeSubcodeNames(CurrentFormula.FundFilterType, _allFundCategoryTypeCombinations);
                        _comboFundValue.ItemsSource = fundCodSubcodes;
                    }
                }
                else if (CurrentFormula.FundFilterType == FundFilterType.FundCodeSubcode)
                {
                    if (_allFundCodeSubcodeCombinations != null)
                    {
                        fundCodSubcodes = GetFundCodeSubcodeNames(CurrentFormula.FundFilterType, _allFundCodeSubcodeCombinations);
                        _comboFundValue.ItemsSource = fundCodSubcodes;
                    }
                }
                else if (CurrentFormula.FundFilterType == FundFilterType.FundCode)
                {
                    if (_allFundCodeCombinations != null)
                    {
                        fundCodSubcodes = GetFundCodeSubcodeNames(CurrentFormula.FundFilterType, _allFundCodeCombinations);
                        _comboFundValue.ItemsSource = fundCodSubcodes;
                    }
                }
                else if (CurrentFormula.FundFilterType == FundFilterType.FundSet)
                {

                    // Fund set entries use the set name for FundName and Description, with empty
                    // detail and display name.
                    if (_fundGroupSets != null)
                    {
                        List<FundComboBoxItemSource> fcbiList = new List<FundComboBoxItemSource>();
                        foreach (KeyValuePair<string, string> item in _fundGroupSets)
                        {
                            fcbiList.Add(new FundComboBoxItemSource
                            {
                                FundName = item.Key.ToString(),
                                Description = item.Key.ToString(),
                                Detail = "",
                                FundDispName = "",
                            });
                        }
                        fundCodSubcodes = fcbiList;
                        _comboFundValue.ItemsSource = fundCodSubcodes;

                    }
                }
                // if no fund name is passed in OR
                // we should reset when FundFilter Selection changes
                if (string.IsNullOrEmpty(fundName) || reset)
                {
                    // With no saved name, or after a filter change, the first entry is selected.
                    // An empty list selects null and leaves FundDispName unchanged.
                    FundComboBoxItemSource firstRate = fundCodSubcodes.FirstOrDefault();
                    _comboFundValue.SelectedItem = firstRate;
                    if (firstRate != null)
                    {
                        CurrentFormula.FundDispName = firstRate.FundDispName;
                    }
                }
                else
                {
                    // we also want to select the previously selected code/subcode combination
                    FundComboBoxItemSource selected =
                        fundCodSubcodes.FirstOrDefault(x => x.FundName == fundName);
                    // A saved name missing from the new list leaves nothing selected, because
                    // ItemsSource was just replaced.
                    if (selected != null)
                    {
                        _comboFundValue.SelectedItem = selected;
                        CurrentFormula.FundDispName = selected.FundDispName;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Turns fund combinations into combo items. Category and Code use the code key and text;
        /// Type and CodeSubcode use the subcode key and "code, subcode" text. Example: code "10",
        /// subcode "A" under FundCodeSubcode gives FundName of the subcode key, Description "10, A"
        /// and display "A".
        /// </summary>
        private IEnumerable<FundComboBoxItemSource> GetFundCodeSubcodeNames(FundFilterType fundFilterType, List<FundCodeSubcodeCombination> fundCodeSubcodeCombinations)
        {

            List<FundComboBoxItemSource> fundCodSubcodes = new List<FundComboBoxItemSource>();

            // Get all the fund code/subcode combinations from the allFundCodeSubcodeCombinations object.

            // if  this list is null just return the empty list
            if (fundCodeSubcodeCombinations == null)
                return fundCodSubcodes;

            foreach (FundCodeSubcodeCombination item in fundCodeSubcodeCombinations)
            {
                // Any filter type not handled here, such as None or FundSet, adds nothing, so
                // those give an empty list.
                if (fundFilterType == FundFilterType.FundCategory)
                {
                    fundCodSubcodes.Add(new FundComboBoxItemSource
                    {
                        FundName = item.CodeKey.ToString(),
                        Description = item.CodeText,
                        Detail = item.CodeDescription,
                        FundDispName = item.CodeText,
                    });
                }
                else if (fundFilterType == FundFilterType.FundType)
                {
                    fundCodSubcodes.Add(new FundComboBoxItemSource
                    {
                        FundName = item.SubcodeKey.ToString(),
                        Description = item.CodeText + ", " + item.SubcodeText,
                        Detail = item.SubcodeDescription,
                        FundDispName = item.SubcodeText,
                    });
                }
                else if (fundFilterType == FundFilterType.FundCode)
                {
                    fundCodSubcodes.Add(new FundComboBoxItemSource
                    {
                        FundName = item.CodeKey.ToString(),
                        Description = item.CodeText,
                        Detail = item.CodeDescription,
                        FundDispName = item.CodeText,
                    });
                }
                else if (fundFilterType == FundFilterType.FundCodeSubcode)
                {
                    fundCodSubcodes.Add(new FundComboBoxItemSource
                    {
                        FundName = item.SubcodeKey.ToString(),
                        Description = item.CodeText + ", " + item.SubcodeText,
                        Detail = item.SubcodeDescription,
                        FundDispName = item.SubcodeText,
                    });
                }

            }

            return fundCodSubcodes;
        }

        #endregion Fund binder
        /// <summary>
        /// Sizes the rows by engagement structure. Row 7 is always 35 and row 0 always 15.
        /// Fund-group binders show rows 4 to 6, divisional binders hide row 6, and consolidated or
        /// other binders hide rows 4 to 6.
        /// </summary>
        private void SetHeight()
        {
            if (DataProvider != null && DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == GarneBex.BusinessObjects.Enumerations.EngagementStructureType.FundGroup)
            {
                _layoutGrid.RowDefinitions[0].Height = new GridLength(15);
                // Row 4 is shared with the fund and division header, so later calls to
                // SetNameComboVisibility or the Visible/Collapse helpers may override this height.
                _layoutGrid.RowDefinitions[ConsolidationBindergridRowIndex].Height = new GridLength(15);
                _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(30);
                _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(30);
                _layoutGrid.RowDefinitions[FundResultArgTypegridRowIndex].Height = new GridLength(35);
            }
            else if (DataProvider != null && DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == GarneBex.BusinessObjects.Enumerations.EngagementStructureType.Divisional)
            {
                _layoutGrid.RowDefinitions[0].Height = new GridLength(15);
                _layoutGrid.RowDefinitions[ConsolidationBindergridRowIndex].Height = new GridLength(15);
                _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(30);
                _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[FundResultArgTypegridRowIndex].Height = new GridLength(35);
            }
            else if (DataProvider != null && DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == GarneBex.BusinessObjects.Enumerations.EngagementStructureType.Consolidated)
            {
                _layoutGrid.RowDefinitions[0].Height = new GridLength(15);
                _layoutGrid.RowDefinitions[ConsolidationBindergridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[FundResultArgTypegridRowIndex].Height = new GridLength(35);
            }
            else
            {
                _layoutGrid.RowDefinitions[0].Height = new GridLength(15);
                _layoutGrid.RowDefinitions[ConsolidationBindergridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[FundResultArgTypegridRowIndex].Height = new GridLength(35);
            }
        }
        /// <summary>
        /// Shows the division combo under the "Division" label. hideStackPanel true collapses the
        /// header panel and row 4 (used for Division Properties text variables); false keeps both
        /// at 15.
        /// </summary>
        private void VisibleDivision(bool hideStackPanel = false)
        {
            _stkPanelDivisionFundText.Text = "Division";
            _textDivisionLabel.Visibility = Visibility.Visible;

            _comboDivisions.Visibility = Visibility.Visible;
            if (hideStackPanel)
            {
                _stkPanelDivisionFund.Visibility = Visibility.Collapsed;
                _layoutGrid.RowDefinitions[FundgridRowIndex].Height = new GridLength(0);
            }
            else
            {
                _stkPanelDivisionFund.Visibility = Visibility.Visible;
                _layoutGrid.RowDefinitions[FundgridRowIndex].Height = new GridLength(15);
            }

            // The division combo uses row 5, and row 6, which holds the fund value in fund
            // binders, is always hidden here.
            _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(30);
            _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(0);
        }

        /// <summary>
        /// Hides the division label, combo and header panel and zeroes rows 4 to 6 for text
        /// variables that have no division choice.
        /// </summary>
        private void CollapseDivision()
        {
            _textDivisionLabel.Visibility = Visibility.Collapsed;
            _comboDivisions.Visibility = Visibility.Collapsed;
            _stkPanelDivisionFund.Visibility = Visibility.Collapsed;
            _layoutGrid.RowDefinitions[FundgridRowIndex].Height = new GridLength(0);                  
            _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(0);
            _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(0);
        }

        /// <summary>
        /// Shows the fund type and value combos with the header panel and hides the fund set
        /// controls, then adjusts for Fund and Fund Set sources.
        /// </summary>
        private void VisibleFund()
        {
            _labelFundType.Visibility = Visibility.Visible;
            _comboFundType.Visibility = Visibility.Visible;
            _labelFundValue.Visibility = Visibility.Visible;
            _comboFundValue.Visibility = Visibility.Visible;
            _stkPanelDivisionFund.Visibility = Visibility.Visible;

            _comboFundSetValue.Visibility = Visibility.Collapsed;
            _labelFundSetValue.Visibility = Visibility.Collapsed;
            _requiredFundSetValue.Visibility = Visibility.Collapsed;

            _layoutGrid.RowDefinitions[FundgridRowIndex].Height = new GridLength(15);
            _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(30);
            _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(30);
            // Row 2 is normally 30. A Fund source hides it, and so does a Fund Set source below.
            _layoutGrid.RowDefinitions[2].Height = new GridLength(30);
            if (CurrentFormula.DataSourceInfo != null &&
                     CurrentFormula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.Fund)
            {
                _layoutGrid.RowDefinitions[2].Height = new GridLength(0);
            }

            // Fund Set sources swap the type and value combos for the set combo and zero the type
            // row; the value row keeps 30, presumably to hold the set combo.
            if (CurrentFormula.DataSourceInfo != null &&
                     CurrentFormula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.FundSet)
            {
                _labelFundType.Visibility = Visibility.Collapsed;
                _comboFundType.Visibility = Visibility.Collapsed;
                _labelFundValue.Visibility = Visibility.Collapsed;
                _comboFundValue.Visibility = Visibility.Collapsed;

                _comboFundSetValue.Visibility = Visibility.Visible;
                _labelFundSetValue.Visibility = Visibility.Visible;
                _requiredFundSetValue.Visibility = Visibility.Visible;

                _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(0);
                _layoutGrid.RowDefinitions[2].Height = new GridLength(0);
            }
        }

        /// <summary>
        /// Hides every fund and fund set control and zeroes rows 4 to 6, as for text variables in a
        /// fund binder. Row 2 is set back to 30 in case VisibleFund had hidden it.
        /// </summary>
        private void CollapseFund()
        {
            _labelFundType.Visibility = Visibility.Collapsed;
            _comboFundType.Visibility = Visibility.Collapsed;
            _labelFundValue.Visibility = Visibility.Collapsed;
            _comboFundValue.Visibility = Visibility.Collapsed;
            _stkPanelDivisionFund.Visibility = Visibility.Collapsed;

            _comboFundSetValue.Visibility = Visibility.Collapsed;
            _labelFundSetValue.Visibility = Visibility.Collapsed;
            _requiredFundSetValue.Visibility = Visibility.Collapsed;

            _layoutGrid.RowDefinitions[FundgridRowIndex].Height = new GridLength(0);
            _layoutGrid.RowDefinitions[FundTypegridRowIndex].Height = new GridLength(0);
            _layoutGrid.RowDefinitions[FundValuegridRowIndex].Height = new GridLength(0);
            _layoutGrid.RowDefinitions[2].Height = new GridLength(30);
        }

        /// <summary>
        /// Enable or disabled Fund field based on the selected source ie: Account Group, Tax Code etc.
        /// </summary>
        /// <param name="enable">boolan value to enable or disable Fund field</param>
        public void EnableDisableFundField(bool enable)
        {
            // Type and value combos are enabled and disabled together.
            _comboFundType.IsEnabled = enable;
            _comboFundValue.IsEnabled = enable;
            if (enable)
            {
                if (this.CurrentFormula != null)
                {
                    // Re-selecting the saved filter type reruns the fund type handler if it is
                    // attached, which resets the value list to its first entry.
                    _comboFundType.SelectedValue = this.CurrentFormula.FundFilterType;
                }
            }
            else // reset Fund to Any if it is not valid data source
            {
                // Disabled fund fields also clear the formula's filter and fund names, so a
                // non-fund source does not keep a stale fund filter.
                _comboFundType.SelectedValue = FundFilterType.None;
                this.CurrentFormula.FundFilterType = FundFilterType.None;
                this.CurrentFormula.FundName = string.Empty;
                this.CurrentFormula.FundDispName = string.Empty;
                // For a Fund Set source the chosen set is kept, even though the type and value
                // fields are cleared.
                if (!this.CanApplyFundSet(CurrentFormula))
                {
                    this.CurrentFormula.FundSetName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Check if source type if valid for the Fund type.
        /// </summary>
        /// <param name="formula">OfficeFormulaSummary value to check </param>
        /// <returns> A boolean value </returns>
        public bool CanApplyFund(OfficeFormulaSummary formula)
        {
            //Fund combo boxes are applicable only for the datasource types listed below
            if (formula.DataSourceInfo != null)
            {
                // The same source types as CanApplyDivision plus Fund itself. Fund Set is handled
                // separately by CanApplyFundSet.
                if ((formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountGrouping) ||
                    (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.TaxCode) ||
                    (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.M3TaxCode) ||
                    (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.AccountType) ||
                    (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.NetIncome) ||
                    (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.Fund))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if source type if valid for the Fund Set type.
        /// </summary>
        /// <param name="formula">OfficeFormulaSummary value to check </param>
        /// <returns> A boolean value </returns>
        public bool CanApplyFundSet(OfficeFormulaSummary formula)
        {
            //Fund set combo box is applicable only for the datasource type below
            if (formula.DataSourceInfo != null)
            {
                // Only the Fund Set source uses the fund set combo. A missing source gives false.
                if (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.FundSet)
                {
                    return true;
                }
            }

            return false;
        }


        #endregion Private methods
    }
}
