using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;

namespace GarneBex.OfficeCommon.Services
{
    public class TbGridCfgDataManager
    {
        #region Fields
        private bool _userPrefsLoaded;
        private bool _configsLoaded;

        #endregion

        #region Properties

        public OfficeDataProvider DataProvider { get; set; }

        // The configs objects for building a grid.
        public List<TrialBalanceGridConfig> ConfigCollection { get; set; }

        // The key is the config key converted to a string until the configs are loaded; then it is replaced by the tab name.
        public Dictionary<string, TbTabConfig> UserPrefsMap { get; set; }

        public TrialBalanceGridConfig CurrentRecord { get; set; }

        public int TrialBalanceKey { get; set; }

        public bool IsConsolidatedBinder;

        #endregion

        #region Constructors

        public TbGridCfgDataManager()
        {
            ConfigCollection = new List<TrialBalanceGridConfig>();
            UserPrefsMap = new Dictionary<string, TbTabConfig>();
        }

        #endregion

        #region Events
        public event EventHandler TbGridConfigDetailsLoaded;
        public event EventHandler AllConfigAndUserPrefsRecordsLoaded;

        public event EventHandler<GenericEventArgs<Collection<TbTabConfig>>> TbGridConfigUserPrefsLoaded;

        private void OnTbGridConfigDetailsLoaded(Collection<TrialBalanceGridConfigDetail> e)
        {
            // If we got back rows for a grid config, then load them
            if (e.Count > 0)
            {
                // Any non-empty result replaces the whole collection; an empty result replaces it
                // with a default that is also saved to the database.
                CreateConfigCollection(e);
            }
            // If we don't have any grid config records, default one.
            else
            {
                ConfigCollection.Clear();
                ConfigCollection.Add(CreateDefaultConfig(true));
            }
            
            if (ConfigCollection.Count > 0)
            {
                CurrentRecord = ConfigCollection[0];
            }

            // Freshly loaded or defaulted configs start unchanged so later edits alone set the
            // flag.
            ConfigCollection.ForEach(item => item.RecordChanged = false);

            if (TbGridConfigDetailsLoaded != null)
            {
                TbGridConfigDetailsLoaded.Invoke(this, EventArgs.Empty);
            }

            // Set after the event so handlers of TbGridConfigDetailsLoaded run before the tab-name
            // pass and before AllConfigAndUserPrefsRecordsLoaded.
            _configsLoaded = true;
            UpdateUserConfigMapWithTabNames();
        }

        // During loading of configurations from the database we will not yet know the corresponding tab for the grid configuration for which the user pref
        // was just fetched from the database. Since we need the tab name to insert the user pref into the user pref map, we need to perform a second pass
        // of the configurations that were fetched from the database and replace the binder's config key with the tab name.
        private void UpdateUserConfigMapWithTabNames()
        {
            // Runs only after both the configs and the user prefs have loaded, whichever finishes
            // second triggers the swap; both flags are cleared at the end so the next load pair
            // starts again.
            if (!_configsLoaded || !_userPrefsLoaded) return;
            // Entries are collected first because the map cannot be changed while it is being
            // enumerated.
            var replacements = new List<TbTabConfig>();
            foreach (var pair in UserPrefsMap)
            {
                // A pref whose config key matches no loaded config gets an empty tab name, so
                // several such prefs would collide on the same key.
                pair.Value.TabName = GetTabName(pair.Value.TbConfigKey);
                replacements.Add(pair.Value);
            }

            foreach (var replacement in replacements)
            {
                // A tab name can already be a key (for example from StoreViewUserPrefs), so the
                // old entry is dropped to keep Add from throwing.
                if (UserPrefsMap.ContainsKey(replacement.TabName))
                {
                    UserPrefsMap.Remove(replacement.TabName);
                }

                UserPrefsMap.Add(replacement.TabName, replacement);
                // Removing the string key after adding means a tab name equal to the key text,
                // such as "12", would delete the entry just added.
                UserPrefsMap.Remove(replacement.TbConfigKey.ToString());
            }

            if (AllConfigAndUserPrefsRecordsLoaded != null)
            {
                AllConfigAndUserPrefsRecordsLoaded.Invoke(this, EventArgs.Empty);
            }

            _userPrefsLoaded = false;
            _configsLoaded = false;
        }

        /// <summary>
        /// Groups detail rows into one config per run of equal config keys, so rows must arrive
        /// grouped by key; a key that reappears later becomes a second config. Rows A,A,B,A give
        /// three configs.
        /// </summary>
        private void CreateConfigCollection(Collection<TrialBalanceGridConfigDetail> collection)
        {
            ConfigCollection.Clear();
            if (collection.Count == 0) return;

            var firstItem = collection[0];

            var current = new TrialBalanceGridConfig
            {
                TbGridConfigKey = firstItem.TbGridConfigKey,
                Description = firstItem.Description,
                TrialBalanceKey = firstItem.TrialBalanceKey,
                DisplayIndex = firstItem.DisplayIndex,
                Details = new List<TrialBalanceGridConfigDetail>(),
                NextColumnId = firstItem.NextColumnId,
                IsReportConfig = firstItem.IsReportConfig
            };

            var currentGridConfig = collection[0].TbGridConfigKey;
            foreach (var item in collection)
            {
                if (item.TbGridConfigKey != currentGridConfig)
                {
                    ConfigCollection.Add(current);
                    current = new TrialBalanceGridConfig
                    {
                        TbGridConfigKey = item.TbGridConfigKey,
                        Description = item.Description,
                        TrialBalanceKey = item.TrialBalanceKey,
                        DisplayIndex = item.DisplayIndex,
                        NextColumnId = item.NextColumnId,
                        Details = new List<TrialBalanceGridConfigDetail>(),
                        IsReportConfig = item.IsReportConfig
                    };
                }
                
                current.Details.Add(item);
                currentGridConfig = item.TbGridConfigKey;
            }

            if (current.Details.Count > 0) ConfigCollection.Add(current);
            // Configs with no description are dropped, which also keeps them out of tab-name
            // lookups.
            ConfigCollection.RemoveAll(c => string.IsNullOrEmpty(c.Description));
            // A new list is assigned, so callers holding the old ConfigCollection reference keep
            // the unsorted list.
            ConfigCollection = ConfigCollection.OrderBy(c => c.DisplayIndex).ToList();
        }

        #endregion

        #region Public Methods

        public TrialBalanceGridConfig GetConfig(int selectedTbConfigKey)
        {
            return ConfigCollection.FirstOrDefault(cfg => cfg.TbGridConfigKey == selectedTbConfigKey);
        }

        public void LoadTbGridConfigDetails(int trialBalanceKey)
        {
            _configsLoaded = false;
            var collection = DataProvider.LoadTbGridConfigDetails(new TrialBalanceGridConfigQueryParameters
            {
                TbGridConfigKey = -1, TrialBalanceKey = trialBalanceKey
            });
            OnTbGridConfigDetailsLoaded(collection);
        }

        public void MoveRecord(int currentPosition, int positionsToMove)
        {
            // Indexes are renumbered to 0..n-1 first so swapping two of them keeps the order
            // consistent even if stored indexes had gaps or repeats.
            AssignDisplayIndexes();

            // Make sure the target position is within bounds
            var targetPosition = currentPosition + positionsToMove;
            // Out-of-range moves do nothing, but the renumbering above has already been applied in
            // memory.
            if (targetPosition >= ConfigCollection.Count || targetPosition < 0)
            {
                return;
            }

            // Also make sure the original position is in bounds.
            if (currentPosition >= ConfigCollection.Count || currentPosition < 0)
            {
                return;
            }

            // Update the display index for the two records to be exchanged
            ConfigCollection[currentPosition].DisplayIndex = targetPosition;
            // Example: moving position 1 by +1 sets index 1 to 2 and index 2 to 1, and the sort
            // below swaps them.
            ConfigCollection[targetPosition].DisplayIndex = currentPosition;

            // Redo the LINQ sort
            ConfigCollection = ConfigCollection.OrderBy(item => item.DisplayIndex).ToList();

            // Update the config records in the database
            DataProvider.UpdateTbGridConfig(ConfigCollection[currentPosition]);
            DataProvider.UpdateTbGridConfig(ConfigCollection[targetPosition]);
        }

        public void ReplaceConfig(TrialBalanceGridConfig replacementConfig)
        {
            for (var i = 0; i < ConfigCollection.Count; ++i)
            {
                if (ConfigCollection[i].TbGridConfigKey == replacementConfig.TbGridConfigKey)
                {
                    // Inserting then removing at i+1 keeps the replacement at the same position;
                    // only the first config with a matching key is replaced, and no match leaves
                    // the collection unchanged.
                    ConfigCollection.Insert(i, replacementConfig);
                    ConfigCollection.RemoveAt(i + 1);
                    break;
                }
            }
        }

        public void UpdateRecordToDb(TrialBalanceGridConfig currentGridConfig, List<BalanceDefinition> balanceDefs = null)
        {
            // If we are passing in the balance definitions, 
            // then we are done editing the details of the config and we want to update it in the database

            if (balanceDefs != null)
            {
                DataProvider.UpdateTbGridConfig(TrialBalanceGridConfig.CollapseSubsidiaryBalanceDetails(currentGridConfig, balanceDefs));
            }
            else
            {
                DataProvider.UpdateTbGridConfig(currentGridConfig);
            }
        }

        public void UpdateDisplayIndexes()
        {
            var replacementConfigs = new Collection<TrialBalanceGridConfig>();
            // The collection shares the same config objects, so the Description, DetailsXml and
            // UserPreferences blanked below are restored on the in-memory configs afterwards.
            ConfigCollection.ForEach(replacementConfigs.Add);
            var originals = replacementConfigs.Select(c => new[] { c.DetailsXml, c.Description, c.UserPreferences }).ToList();

            // We don't need to send the details, name nor user prefs
            foreach (var replc in replacementConfigs)
            {
                replc.DetailsXml = string.Empty;
                replc.Description = string.Empty;
                replc.UserPreferences = string.Empty;
            }

            try
            {
                DataProvider.UpdateTbGridConfigBulk(replacementConfigs);
            }
            finally
            {
                for (var i = 0; i < replacementConfigs.Count; ++i)
                {
                    replacementConfigs[i].DetailsXml = originals[i][0];
                    replacementConfigs[i].Description = originals[i][1];
                    replacementConfigs[i].UserPreferences = originals[i][2];
                }
            }
        }

        #endregion

        #region Gridconfig User Preferences
        /// <summary>
        /// Writes the specified config as a user preference to the database.
        /// </summary>
        public void WriteViewConfigToDb(TbTabConfig config, int trialBalanceKey)
        {
            var serviceData = new TbTabConfigServiceData
            {
                Config = config,
                ServiceParams = new TbTabConfigServiceParameters { TrialBalanceKey = trialBalanceKey }
            };
            DataProvider.UpdateGridConfigUserPrefs(serviceData);
        }

        public void LoadTbGridUserPrefs(int trialBalanceKey)
        {
            _userPrefsLoaded = false;
            OnTbGridUserPrefsLoaded(DataProvider.GetGridConfigUserPrefs(new TbTabConfigServiceParameters { TrialBalanceKey = trialBalanceKey }));
        }

        private void OnTbGridUserPrefsLoaded(Collection<TbTabConfig> e)
        {
            // Set before populating, because populating runs the tab-name pass, which checks this
            // flag.
            _userPrefsLoaded = true;
            PopulateUserPrefsMap(e);
            if (TbGridConfigUserPrefsLoaded != null)
            {
                TbGridConfigUserPrefsLoaded.Invoke(this, new GenericEventArgs<Collection<TbTabConfig>>(e));
            }
        }

        /// <summary>
        /// Populates the user prefs map.
        /// </summary>
        /// <param name="userPrefConfigs">The user pref configs.</param>
        private void PopulateUserPrefsMap(IEnumerable<TbTabConfig> userPrefConfigs)
        {
            UserPrefsMap.Clear();

            // Assume that user prefs exist for this trial balance because a collection of TbTabConfig objects was returned from the database
            foreach (var item in userPrefConfigs)
            {
                // Keyed by config key text until the tab-name pass; a duplicate config key in the
                // result makes Add throw.
                UserPrefsMap.Add(item.TbConfigKey.ToString(), item);
            }

            UpdateUserConfigMapWithTabNames();
        }

        private string GetTabName(int targetConfigKey)
        {
            var cfg = ConfigCollection.FirstOrDefault(config => config.TbGridConfigKey == targetConfigKey);
            return cfg == null ? string.Empty : cfg.Description;
        }

        /// <summary>
        /// Stores a new view user pref. Only one active user pref per view type.
        /// </summary>
        public void StoreViewUserPrefs(string viewName, TbTabConfig config)
        {
            if (UserPrefsMap.ContainsKey(viewName))
            {
                UserPrefsMap.Remove(viewName);
            }
            // Replaces any existing entry so each view name holds at most one pref.
            UserPrefsMap.Add(viewName, config);
        }

        /// <summary>
        /// Clears the user preference map.
        /// </summary>
        public void ClearAllUserPrefs()
        {
            UserPrefsMap.Clear();
        }

        #endregion

        // MISCELLANEOUS

        #region GridConfig administrative

        public void ClearAll()
        {
            ConfigCollection.Clear();

            ClearAllUserPrefs();
        }

        public int GetKeyOfLatestView()
        {
            // Zero is returned when no prefs exist.
            if (UserPrefsMap.Count == 0) return 0;
            var latestDate = UserPrefsMap.Max(kvp => kvp.Value.TimeLastAccessed);
            // On a tie in access time, whichever entry the dictionary enumerates first wins.
            return UserPrefsMap.FirstOrDefault(kvp => kvp.Value.TimeLastAccessed == latestDate).Value.TbConfigKey;
        }

        #endregion

        #region Private Methods

        private void AssignDisplayIndexes()
        {
            // Make sure all the display indexes are 'zeroed' properly
            for (var i = 0; i < ConfigCollection.Count; ++i)
            {
                ConfigCollection[i].DisplayIndex = i;
            }
        }

        /// <summary>
        /// The default is built for the current TrialBalanceKey and IsConsolidatedBinder, so both
        /// must be set before configs are loaded.
        /// </summary>
        private TrialBalanceGridConfig CreateDefaultConfig(bool saveToDb)
        {
            var defaultCfg = GridColumnSetupService.CreateTbGridDefault(TrialBalanceKey, IsConsolidatedBinder);

            if (saveToDb)
            {
                defaultCfg.TbGridConfigKey = DataProvider.AddNewTbGridConfig(defaultCfg);
            }

            return defaultCfg;
        }

        #endregion

    }
}
