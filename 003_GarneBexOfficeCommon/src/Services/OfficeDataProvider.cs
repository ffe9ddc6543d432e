using GarneBex.Presenters.Web;
using System;
using System.Runtime.InteropServices;
using GarneBex.BusinessObjects.Office;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.History;
using GarneBex.BusinessObjects.DocumentManagement;
using System.Text;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Events;
using System.Linq;
using System.Drawing;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// Class that encapsulates data retrieval for the Excel workbooks.
    /// Ensured COM visibility for working with office macros/COM addins.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class OfficeDataProvider
    {
        /// <summary>
        /// Formula results keyed by exact formula text. An entry is added once and never
        /// overwritten, so the first result received for a formula is kept until
        /// ClearFormulaResultsCache runs. Synchronous and asynchronous resolution both write here.
        /// </summary>
        private readonly Dictionary<string, object> _formulaResultsCache = new Dictionary<string, object>();
        /// <summary>
        /// Formula names that ResolveFormulas prefetches in the background, once, on the first
        /// Excel-triggered call. Replacing it through FormulNamesCache after that prefetch has no
        /// further effect.
        /// </summary>
        private Collection<string> _formulaNamesCache = new Collection<string>();

        #region Constants
        private const string ExpiredcredentialsMessage = "Your security credentials have expired or are invalid.  Please log in again to perform this operation.";
        private const string ExpiredcredentialsCaption = "GarneBex Security";
        private const string AddinNotSupportedMessage =
            "There is a newer version of the GarneBex add-in available. Please see your administrator for the latest version.";
        private const string AddinServerSideNotUpdatedMessage = "This GarneBex add-in is not ready for use.";
        private const string AddinNotSupportedMessageCaption = "GarneBex";
        /// <summary>
        /// Version of this add-in. It is compared against the server's minimum and maximum
        /// versions. Raising it can trigger the server-side-not-updated warning until the server
        /// publishes a maximum at least this high.
        /// </summary>
        private const double CurrentAddInsVersion = 24.1;
        private const string MergedCellWarniningMessage = "Merged cells were unmerged after the previous operation.";
        private const string InvalidAfFormula = "There are one or more errors present within formulas. Please refer to the formula lines for more details.";
        #endregion

        #region Fields
        /// <summary>
        /// Set on the first Excel-triggered, non-recalculate resolve. It is never reset here, so
        /// the background prefetch of FormulNamesCache runs at most once per provider instance,
        /// even after the results cache is cleared.
        /// </summary>
        private bool _isFormulaCachedOnce;
        #endregion

        #region Properties

        /// <summary>
        /// Top-level AddIn application context. Used to
        /// run Excel specific functionality.
        /// </summary>
        public object AddInApplication { get; set; }

        /// <summary>
        /// A simple wrapper object that identifies the active
        /// binder being reviewed and its parent.
        /// </summary>
        public OfficeTargetBinderInfo TargetBinderInfo { get; set; }

        /// <summary>
        /// Returns or sets the collection of formula names
        /// </summary>
        public Collection<string> FormulNamesCache
        {
            get { return _formulaNamesCache; }
            set { _formulaNamesCache = value; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Event is raised when the formula chunk is returned from the server.
        /// </summary>
        public event EventHandler<GenericEventArgs<Collection<OfficeFormulaResult>>> FormulaResultChunkCompleted;

        /// <summary>
        /// Event is raised when the formula cache chunk is returned from the server.
        /// </summary>
        public event EventHandler<GenericEventArgs<Collection<OfficeFormulaResult>>> FormulaCacheResultCompleted;
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a flag indicating whether or not the current
        /// workbook has a valid security token.
        /// </summary>
        /// <returns>Flag indicating whether or not the current workbook
        /// has a valid security token.</returns>
        public bool IsTokenValid()
        {
            // The token check itself never contacts the server here. Only SecurityService's own
            // state decides.
            return SecurityService.Instance.IsAuthTokenValid();
        }

        /// <summary>
        /// Checks whether the addin is outdated or not.
        /// If addin is outdated it shows a warning message.
        /// </summary>
        /// <returns>true: when addin is outdated</returns>
        public bool IsAddInOutdated()
        {
            // Any failure fetching the minimum version is not caught here, so it reaches the
            // caller instead of counting as "outdated".
            if (CurrentAddInsVersion < GetMinimumSupportedAddinVersion())
            {
                // The warning box is modal, so it blocks until the user closes it. The method then
                // returns true.
                ShowAddinNotSupportedWarning();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether the server is updated with latest addin or not.
        /// </summary>
        public void IsAddInServerSideUpdated()
        {
            // A failed lookup leaves the maximum at 0. The current version is then always greater,
            // so an unreachable server also produces the not-updated warning.
            var maxAddinVersion = 0d;
            try
            {
                maxAddinVersion = GetMaximumAddinVersion();
            }
            catch (Exception)
            {
                maxAddinVersion = 0d;
            }

            // A warning is shown whenever this add-in's version exceeds what the server
            // advertises.
            if (CurrentAddInsVersion > maxAddinVersion)
            {
                ShowAddinServerSideNotUpdatedMessageWarning();
            }
        }
        /// <summary>
        /// Returns the result of the specified formula as
        /// a string value.
        /// </summary>
        /// <param name="formula">AF formula.
        /// The result of the formula will be a text string.
        /// </param>
        /// <returns>Result of the Garnebex formula as a string.</returns>
        [ComVisible(true)]
        public string GetTextData(string formula, bool isFormulaTriggeredByExcel = false)
        {
            // Resolves only this one formula, and only if it is not cached yet. If the token is
            // invalid or the request fails, nothing is cached and the method falls through to the
            // empty string.
            ResolveFormulas(new Collection<string>() { formula }, isFormulaTriggeredByExcel);
            if (_formulaResultsCache != null && _formulaResultsCache.ContainsKey(formula))
            {
                // The server marks a formula it could not evaluate with the "#AFVALUE" text.
                // Excel-driven calls throw so the cell shows an error. Other callers get the
                // marker text back unchanged.
                if (_formulaResultsCache[formula].ToString() == GetInvalidTextFormulaErrorValue())
                {
                    if (isFormulaTriggeredByExcel)
                    {
                        throw new System.InvalidOperationException("Could not process the GarneBex formula.");
                    }
                }
                return Convert.ToString(_formulaResultsCache[formula]);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the result of the specified formula as
        /// a numeric value.
        /// </summary>
        /// <param name="formula">AF formula.
        /// The result of the formula will be a number.
        /// </param>
        /// <returns>Result of the GarneBex formula as a number.</returns>
        [ComVisible(true)]
        public double GetNumericData(string formula, bool isFormulaTriggeredByExcel = false)
        {

            // Same flow as GetTextData. A formula that is missing from the cache after resolution
            // yields 0, not an error, so a zero here can also mean "not resolved".
            ResolveFormulas(new Collection<string>() { formula }, isFormulaTriggeredByExcel);
            if (_formulaResultsCache != null && _formulaResultsCache.ContainsKey(formula))
            {
                if (_formulaResultsCache[formula].ToString() == GetInvalidTextFormulaErrorValue())
                {
                    if (isFormulaTriggeredByExcel)
                    {
                        throw new System.InvalidOperationException("Could not process the GarneBex formula.");
                    }
                    return 0;
                }
                return Convert.ToDouble(_formulaResultsCache[formula]);
            }
            return 0;
        }

        /// <summary>
        /// Gets the application context. Use this in the
        /// OfficeCommon library in a public method so that
        /// it can be called from outside processes.
        /// </summary>
        /// <returns>Application object.</returns>
        public object GetAddInApplication()
        {
            return AddInApplication;
        }

        /// <summary>
        /// Create a synchronous call to resolve formulas as well as cache formulas.
        /// </summary>
        /// <param name="formulas">Collection of formulas to be resolved.</param>
        public void ResolveFormulas(Collection<string> formulas, bool isFormulaTriggeredByExcel = false, bool isExcelRecalculate = false)
        {
            #region try
            // Every failure inside the resolve is logged and swallowed. Callers learn the outcome
            // only by whether the formula shows up in the cache afterwards.
            try
            {
                string standardName = string.Empty;
                // The client's standard time zone name is sent with each request. If it cannot be
                // read, an empty name is sent rather than aborting the resolve.
                try
                {
                    standardName = TimeZone.CurrentTimeZone.StandardName;
                }
                catch
                {
                    standardName = string.Empty;
                }

                // With an expired or invalid token, the method returns without resolving anything
                // or showing the sign-in prompt. GetTextData and GetNumericData then return their
                // empty defaults.
                if (!IsTokenValid())
                {
                    return;
                }

                var formauls = new Collection<string>();

                // Only formulas not already cached are sent to the server. Duplicates inside the
                // input are not removed, so a formula listed twice goes out twice. The cache keeps
                // only its first result.
                foreach (string d in formulas)
                {
                    if (!_formulaResultsCache.ContainsKey(d))
                    {
                        formauls.Add(d);
                    }
                }

                if (formauls.Count() == 0)
                {
                    return;
                }

                _formulaResultsCache.Any();
                int counter = 0;
                // Batch size of each server request. For example, 450 uncached formulas go out as
                // three synchronous posts of 200, 200 and 50 in input order.
                int totalCount = 200;
                #region var
                Collection<string> tmpFormualCollection = new Collection<string>();
                int c = formauls.Count();
                #endregion var

                foreach (string d in formauls)
                {
                    counter++;

                    tmpFormualCollection.Add(d);

                    // A batch is flushed every 200 formulas, and once more at the last formula, so
                    // a partial final batch is never left unsent. Because the empty case returned
                    // earlier, c is at least 1 here.
                    if (counter % totalCount == 0 || counter == c)
                    {
                        GetFormulaValuesPostSync(tmpFormualCollection, standardName);
                        // A fresh collection is started after each flush, because the collection
                        // just sent stays attached to its request object.
                        tmpFormualCollection = new Collection<string>();
                    }
                }

                // The one-time background prefetch happens only for Excel-triggered calls that are
                // not part of a recalculation. It runs after the synchronous batches, so the
                // requested formulas are cached first.
                if (isFormulaTriggeredByExcel && !isExcelRecalculate)
                {
                    if (!_isFormulaCachedOnce)
                    {
                        _isFormulaCachedOnce = true;
                        var formulaList = FormulNamesCache;
                        if (formulaList.Count > 0)
                        {
                            ResolveCacheFormulasAsync(formulaList, standardName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("ResolveFormulas() : " + ex.Message);
            }
            #endregion

        }
        /// <summary>
        /// Posts one batch synchronously and caches each returned formula/result pair. A failed
        /// batch is logged only. Later batches in the same resolve still run, and the formulas in
        /// the failed batch stay uncached.
        /// </summary>
        private void GetFormulaValuesPostSync(Collection<string> formuals, string timeZoneStandardName)
        {
            #region try
            try
            {
                // The binder info object is shared with the TargetBinderInfo property. Setting the
                // time zone name here changes it for every later request that uses the same
                // object.
                var formulaRequest = new OfficeMultiFormulaRequest() { CurrentBinderInfo = TargetBinderInfo, Formulas = formuals };
                if (formulaRequest.CurrentBinderInfo != null)
                {
                    formulaRequest.CurrentBinderInfo.TimeZoneStandardName = timeZoneStandardName;
                }
                #region var

                var formulaCollection = new RestServiceInvokeOperation<OfficeMultiFormulaRequest, Collection<OfficeFormulaResult>>(SecurityService.Instance.GetCurrAuthToken())
                    .PostSync("Office/v1/engagement-taxcodes/ResolveFormulaCollectionByEngagement", formulaRequest);
                #endregion var
                foreach (var formulaResult in formulaCollection)
                {
                    // If a result already arrived for this formula, for example from the async
                    // prefetch, the earlier value wins and this one is dropped.
                    if (!_formulaResultsCache.ContainsKey(formulaResult.Formula))
                    {
                        _formulaResultsCache.Add(formulaResult.Formula, formulaResult.Result);
                    }
                }
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("GetFormulaValuesPostSync() : " + ex.Message);
            }
            #endregion


        }

        /// <summary>
        /// Create an asynchronous call to resolve formulas as well as cache formulas.
        /// </summary>
        /// <param name="formulas">Collection of formulas to be resolved.</param>
        public void ResolveCacheFormulasAsync(Collection<string> formulas, string timeZoneStandardName)
        {
            #region try
            // Background variant of ResolveFormulas. It uses the same 200-formula batching and the
            // same skip-already-cached rule, but results arrive through
            // FormulaCacheResultCompleted instead of being cached inline.
            try
            {
                if (!IsTokenValid())
                {
                    return;
                }


                // The handler is removed before any early return and re-added just before posting.
                // Repeated calls therefore never attach it twice, which would otherwise run the
                // caching logic once per attachment for each response.
                FormulaCacheResultCompleted -= OfficeDataProvider_FormulaCacheResultCompleted;


                var formauls = new Collection<string>();

                foreach (string d in formulas)
                {
                    if (!_formulaResultsCache.ContainsKey(d))
                    {
                        formauls.Add(d);
                    }
                }

                if (formauls.Count() == 0)
                {
                    return;
                }

                int counter = 0;
                int totalCount = 200;
                #region var
                Collection<string> tmpFormualCollection = new Collection<string>();
                int c = formauls.Count();
                #endregion var

                // The handler must be attached before the first post, because each post takes a
                // copy of the event's handler list at call time. A response arriving without the
                // handler would be lost.
                FormulaCacheResultCompleted += OfficeDataProvider_FormulaCacheResultCompleted;

                foreach (string d in formauls)
                {
                    counter++;

                    tmpFormualCollection.Add(d);

                    // Same flush rule as the synchronous path. For example, 201 uncached formulas
                    // produce two posts, one of 200 and one of 1, both in flight at once.
                    if (counter % totalCount == 0 || counter == c)
                    {
                        GetCacheFormulaValuesPostAsync(tmpFormualCollection, timeZoneStandardName);
                        tmpFormualCollection = new Collection<string>();
                    }
                }
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("ResolveCacheFormulasAsync() : " + ex.Message);
            }
            #endregion

        }
        /// <summary>
        /// Starts one asynchronous post. Any exception raised while starting it is logged and
        /// swallowed. Failures that happen later are reported through the event's Error.
        /// </summary>
        private void GetCacheFormulaValuesPostAsync(Collection<string> formuals, string timeZoneStandardName)
        {
            #region try
            try
            {
                var formulaRequest = new OfficeMultiFormulaRequest() { CurrentBinderInfo = TargetBinderInfo, Formulas = formuals };
                if (formulaRequest.CurrentBinderInfo != null)
                {
                    formulaRequest.CurrentBinderInfo.TimeZoneStandardName = timeZoneStandardName;
                }
                #region var

                // FormulaCacheResultCompleted is passed as a delegate value, so the handlers
                // subscribed at this moment are the ones notified for this batch.
                new RestServiceInvokeOperation<OfficeMultiFormulaRequest, Collection<OfficeFormulaResult>>(
                         SecurityService.Instance.GetCurrAuthToken(), FormulaCacheResultCompleted).Post("Office/v1/engagement-taxcodes/ResolveFormulaCollectionByEngagement", formulaRequest);
                #endregion var
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("GetCacheFormulaValuesPostAsync() : " + ex.Message);
            }
            #endregion


        }
        /// <summary>
        /// Caches the results of one asynchronous batch. A batch that reports an error, or returns
        /// no data, adds nothing, and those formulas are fetched again by the next resolve that
        /// needs them. Existing entries are never overwritten.
        /// </summary>
        private void OfficeDataProvider_FormulaCacheResultCompleted(object sender, GenericEventArgs<Collection<OfficeFormulaResult>> e)
        {
            if (e.Error == null)
            {
                if (e.Data != null)
                {
                    foreach (var formulaResult in e.Data)
                    {
                        if (!_formulaResultsCache.ContainsKey(formulaResult.Formula))
                        {
                            _formulaResultsCache.Add(formulaResult.Formula, formulaResult.Result);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears out the formula "cache".
        /// </summary>
        public void ClearFormulaResultsCache()
        {
            _formulaResultsCache.Clear();
        }

        /// <summary>
        /// Call to check for the formula result in the cache.
        /// </summary>
        /// <param name="formula">The formula that is to be looked for.</param>
        /// <returns>The result of the formula from the cache.
        /// If not found in the cache, then returns null.</returns>
        public object GetFormulaResultFromCache(string formula)
        {
            // Returns null for formulas that were never resolved or whose batch failed. The cache
            // is not refreshed here.
            if (!_formulaResultsCache.ContainsKey(formula))
            {
                return null;
            }
            return _formulaResultsCache[formula];
        }

        /// <summary>
        /// Marker text the server puts in a formula result when the formula cannot be evaluated.
        /// GetTextData, GetNumericData and HasInvalidFormulas all compare against it.
        /// </summary>
        public string GetInvalidTextFormulaErrorValue()
        {
            return "#AFVALUE";
        }

        public string GetInvalidTextData()
        {
            return "#VALUE!";
        }

        /// <summary>
        /// Retrieves a collection of accounts matching the given engagement key
        /// along with an initiator string. This is the search string (including wildcards)
        /// that is being used to filter against the database.
        /// </summary>
        /// <param name="dataRequest">Search filter object.</param>
        /// <returns>Paged response from the server.</returns>
        public PagedDataResponse<Account> GetAccountPage(AccountPagedDataRequest dataRequest)
        {
            // No try/catch here, so server errors reach the caller directly.
            return new RestServiceInvokeOperation<AccountPagedDataRequest, PagedDataResponse<Account>>(SecurityService.Instance.GetCurrAuthToken())
                .PutSync("TrialBalance/Accounts/PagedSearchResults", dataRequest);
        }

        /// <summary>
        /// Loads a user page from the server
        /// </summary>
        /// <param name="pagedDataRequest">Request data</param>
        /// <returns>User data results.</returns>
        public PagedDataResponse<User> LoadUsersByPage(UserListPagedDataRequest pagedDataRequest)
        {
            // No try/catch here, so server errors reach the caller directly.
            return new RestServiceInvokeOperation<UserListPagedDataRequest, PagedDataResponse<User>>(SecurityService.Instance.GetCurrAuthToken())
                .PutSync("Roles/Users/ByPage", pagedDataRequest);
        }

        /// <summary>
        /// Return the string containing the report data
        /// </summary>
        /// <returns>report data as string</returns>
        public string GetReportData()
        {
            try
            {
                var dataRequest = new OfficeReportRequest() { TargetBinderInfo = TargetBinderInfo };
                return new RestServiceInvokeOperation<OfficeReportRequest, string>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Office/RefreshDynamicExcelTableDataNew", dataRequest);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetReportData()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetReportData()", ex);
            }
            // An empty string means the report data could not be fetched.
            return string.Empty;
        }

        /// <summary>
        /// Return list of string containing the report data
        /// </summary>
        /// <returns>report data as string</returns>
        public List<string> GetReportDatas()
        {
            try
            {
                // An empty table name is sent to request all tables. Failure returns null, unlike
                // GetReportData, which returns an empty string.
                var dataRequest = new OfficeReportRequest() { ReportTableName = string.Empty, TargetBinderInfo = TargetBinderInfo };
                return new RestServiceInvokeOperation<OfficeReportRequest, List<string>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Office/RefreshDynamicExcelTablesData", dataRequest);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetReportDatas()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetReportDatas()", ex);
            }
            return null;
        }

        /// <summary>
        /// Return the collection of tickmarks
        /// </summary>
        /// <returns>collection of tickmarks</returns>
        public Collection<Tickmark> GetTickmarksCollection()
        {
            try
            {
                var dataRequest = new TickmarksRequest() { TargetBinderInfo = TargetBinderInfo };
                return new RestServiceInvokeOperation<TickmarksRequest, Collection<Tickmark>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Office/GetTickmarksCollection", dataRequest);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetTickmarksCollection()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetTickmarksCollection()", ex);
            }
            // Returns null on failure.
            return null;
        }

        /// <summary>
        /// Retrieves a collection of workpapers matching the given engagement key
        /// along with an initiator string. This is the search string (including wildcards)
        /// that is being used to filter against the database.
        /// </summary>
        /// <param name="searchRequest">Object used to filter results.</param>
        /// <returns>WorkpaperSearchResult object from the server.</returns>
        public PagedDataResponse<Workpaper> LoadWorkpapersByPage(PagedDataRequest<WorkpaperGridColumn> searchRequest)
        {
            try
            {
                // The query string is built by hand. Values are inserted with string.Format and
                // are not URL-encoded, and the booleans format as "False".
                var sb =
                    new StringBuilder(string.Format("EngagementManagement/Workpapers/Search?id={0}",
                        searchRequest.Id));
                if (searchRequest.PageRequest != null)
                    sb.Append(string.Format("&pageNumber={0}&pageSize={1}", searchRequest.PageRequest.PageNumber,
                        searchRequest.PageRequest.PageSize));
                if (searchRequest.SortRequest != null)
                    sb.Append(string.Format("&sortOrder={0}&sortColumn={1}", searchRequest.SortRequest.Order,
                        searchRequest.SortRequest.Column.ColumnType));
                sb.Append(string.Format("&getUnsignedOnly={0}", false));
                sb.Append(string.Format("&getRecycleBinOnly={0}", false));

                var filterColumns = new Collection<WorkpaperFilterRequest>();
                // FilterRequests must not be null. If it is, the loop throws, the error is shown
                // through ProcessGeneralError, and the method returns null.
                foreach (FilterRequest<WorkpaperGridColumn> filterRequest in searchRequest.FilterRequests)
                    filterColumns.Add(new WorkpaperFilterRequest { Column = filterRequest.Column, Value = filterRequest.Value });

                // The filter columns go in the PUT body, while paging and sorting go in the URL.
                return new RestServiceInvokeOperation<IEnumerable<WorkpaperFilterRequest>, PagedDataResponse<Workpaper>>(
                    SecurityService.Instance.GetCurrAuthToken()).PutSync(sb.ToString(), filterColumns);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadWorkpapersByPage()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadWorkpapersByPage()", ex);
            }
            // Returns null on failure. Paging and sort fields are added only when their requests
            // are non-null.
            return null;
        }

        /// <summary>
        /// Returns the workpaper matching the specified id.
        /// </summary>
        /// <param name="id">Key of workpaper to load.</param>
        /// <returns>Workpaper object.</returns>
        public Workpaper LoadWorkpaper(int id)
        {
            try
            {
                return new RestServiceGetOperation<Workpaper>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync(string.Format("EngagementManagement/Workpaper/{0}", id));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadWorkpaper()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadWorkpaper()", ex);
            }
            // Returns null on failure.
            return null;
        }

        /// <summary>
        /// Loads a group/schedule report's options from the database.
        /// </summary>
        /// <returns>The group/schedule report options.</returns>
        public GrpSchedReportOptions GetGrpSchedReportOptions()
        {
            try
            {
                // On any failure this getter returns a new, default GrpSchedReportOptions rather
                // than null, so callers cannot tell a server error from empty options.
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = -1,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, GrpSchedReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    string.Format("Reports/GetAcctGrpReportOptions/{0}", TargetBinderInfo.EngagementBinderId), requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetGrpSchedReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetGrpSchedReportOptions()", ex);
            }


            return new GrpSchedReportOptions();
        }

        /// <summary>
        /// Loads a chart of accounts report's options from the database.
        /// </summary>
        /// <returns>The chart of accounts report options.</returns>
        public CoaReportOptions GetCoaReportOptions()
        {
            try
            {
                // This endpoint does not include the binder id in the path. The report key is the
                // only binder-specific value in the request.
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = -1,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, CoaReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/GetCoaReportOptionsEx", requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetCoaReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetCoaReportOptions()", ex);
            }


            return new CoaReportOptions();
        }

        /// <summary>
        /// Loads a trial balance report's options from the database.
        /// </summary>
        /// <returns>The trial balance report options.</returns>
        public TrialBalanceReportOptions GetTbReportOptions()
        {
            try
            {
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = -1,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, TrialBalanceReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    string.Format("Reports/GetTrialBalanceReportOptions/{0}", TargetBinderInfo.EngagementBinderId), requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetTbReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetTbReportOptions()", ex);
            }


            return new TrialBalanceReportOptions();
        }

        /// <summary>
        /// Loads a divisional trial balance report's options from the database.
        /// </summary>
        /// <returns>The divisional trial balance report's options.</returns>
        public TrialBalanceDivisionalReportOptions GetTbDivisionalReportOptions()
        {
            try
            {
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = -1,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, TrialBalanceDivisionalReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    string.Format("Reports/GetTrialBalanceDivisionalReportOptions/{0}", TargetBinderInfo.EngagementBinderId), requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetTbDivisionalReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetTbDivisionalReportOptions()", ex);
            }


            return new TrialBalanceDivisionalReportOptions();
        }

        /// <summary>
        /// Loads a note's report's options from the database.
        /// </summary>
        /// <returns>The note's report options.</returns>
        public NotesReportOptions GetNotesReportOptions()
        {
            try
            {
                // Unlike the other option getters, the notes request sends the binder's real trial
                // balance key instead of -1.
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = TargetBinderInfo.TrialBalanceKey,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, NotesReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/GetNotesReportOptions", requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetNotesReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetNotesReportOptions()", ex);
            }
            return new NotesReportOptions();
        }

        /// <summary>
        /// Loads a journal entry report's options from the database.
        /// </summary>
        /// <returns>The journal entry report options.</returns>
        public JournalEntryReportOptions GetJeReportOptions()
        {
            try
            {
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = -1,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, JournalEntryReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/GetJeReportOptions", requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetJeReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetJeReportOptions()", ex);
            }
            return new JournalEntryReportOptions();
        }

        /// <summary>
        /// Saves a chart of accounts report's options.
        /// </summary>
        /// <param name="options">The options to save.</param>
        /// <returns>The report option keya.</returns>
        public int SaveCoaReportOptions(CoaReportOptions options)
        {
            try
            {
                // A failed save returns 0, so callers should treat 0 as "not saved" rather than as
                // a key.
                return new RestServiceInvokeOperation<CoaReportOptions, int>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/SaveCoaReportOptions", options);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("SaveCoaReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("SaveCoaReportOptions()", ex);
            }
            return 0;
        }

        /// <summary>
        /// Saves a journal entry report's options.
        /// </summary>
        /// <param name="options">The options to save.</param>
        /// <returns>The report option keya.</returns>
        public int SaveJeReportOptions(JournalEntryReportOptions options)
        {
            try
            {
                return new RestServiceInvokeOperation<JournalEntryReportOptions, int>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/SaveJeReportOptions", options);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("SaveJeReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("SaveJeReportOptions()", ex);
            }
            return 0;
        }

        /// <summary>
        /// Saves a trial balance report's options.
        /// </summary>
        /// <param name="options">The options to save.</param>
        /// <returns>The report options key.</returns>
        public int SaveTrialBalanceReportOptions(TrialBalanceReportOptions options)
        {
            try
            {
                return new RestServiceInvokeOperation<TrialBalanceReportOptions, int>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/SaveTrialBalanceReportOptions", options);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("SaveTrialBalanceReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("SaveTrialBalanceReportOptions()", ex);
            }
            return 0;
        }

        /// <summary>
        /// Saves a divisional trial balance report's options.
        /// </summary>
        /// <param name="options">The options to be saved.</param>
        /// <returns>The report options key.</returns>
        public int SaveTrialBalanceDivisionalReportOptions(TrialBalanceDivisionalReportOptions options)
        {
            try
            {
                return new RestServiceInvokeOperation<TrialBalanceDivisionalReportOptions, int>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/SaveTrialBalanceDivisionalReportOptions", options);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("SaveTrialBalanceDivisionalReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("SaveTrialBalanceDivisionalReportOptions()", ex);
            }
            return 0;
        }

        /// <summary>
        /// Saves a note's report's options.
        /// </summary>
        /// <param name="options">The options to be saved.</param>
        /// <returns>The report options key.</returns>
        public int SaveNotesReportOptions(NotesReportOptions options)
        {
            try
            {
                return new RestServiceInvokeOperation<NotesReportOptions, int>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/SaveNotesReportOptions", options);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("SaveNotesReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("SaveNotesReportOptions()", ex);
            }
            return 0;
        }

        /// <summary>
        /// Saves a tax code's report's options.
        /// </summary>
        /// <param name="options">The options to save.</param>
        /// <returns>The report option key.</returns>
        public int SaveTaxCodeReportOptions(TaxCodeReportOptions options)
        {
            try
            {
                return new RestServiceInvokeOperation<TaxCodeReportOptions, int>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/SaveTaxCodeReportOptions", options);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("SaveTaxCodeReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("SaveTaxCodeReportOptions()", ex);
            }
            return 0;
        }

        /// <summary>
        /// Saves a group/schedule's report's options.
        /// </summary>
        /// <param name="options">The to be saved.</param>
        /// <returns>The report option key.</returns>
        public int SaveGrpSchedReportOptions(GrpSchedReportOptions options)
        {
            try
            {
                return new RestServiceInvokeOperation<GrpSchedReportOptions, int>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Reports/SaveAcctGrpReportOptions", options);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("SaveGrpSchedReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("SaveGrpSchedReportOptions()", ex);
            }
            return 0;
        }

        /// <summary>
        /// Loads a tax code's report's options from the database.
        /// </summary>
        /// <returns>The tax code's report's options.</returns>
        public TaxCodeReportOptions GetTaxCodeReportOptions()
        {
            try
            {
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = -1,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, TaxCodeReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    string.Format("Reports/GetTaxCodeReportOptions/{0}", TargetBinderInfo.EngagementBinderId), requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetTaxCodeReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetTaxCodeReportOptions()", ex);
            }


            return new TaxCodeReportOptions();
        }

        /// <summary>
        /// Loads the tax codes for the cited engagement.
        /// </summary>
        /// <param name="queryParams">The query parameter object.</param>
        /// <returns>The tax codes in the engagement.</returns>
        public ObservableCollection<TaxCode> LoadTaxCodes(TaxCodeQueryParams queryParams)
        {
            try
            {
                return new RestServiceInvokeOperation<TaxCodeQueryParams, ObservableCollection<TaxCode>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "TrialBalance/TaxCodes/v1/engagement-taxcodes/GetTaxCodesByEngagement", queryParams);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadTaxCodes()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadTaxCodes()", ex);
            }

            // A failure returns an empty collection, so callers see "no tax codes" rather than an
            // error value.
            return new ObservableCollection<TaxCode>();
        }

        /// <summary>
        /// Loads the tax codes for the cited engagement.
        /// </summary>
        /// <param name="queryParams">The query parameter object.</param>
        /// <returns>The tax codes in the engagement.</returns>
        public ObservableCollection<TaxCode> LoadTaxCodesByEngagement(TaxCodeQueryParams queryParams)
        {
            try
            {
                return new RestServiceInvokeOperation<TaxCodeQueryParams, ObservableCollection<TaxCode>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "TrialBalance/TaxCodes/v1/engagement-taxcodes/GetTaxCodesByEngagement", queryParams);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadTaxCodesByEngagement()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadTaxCodesByEngagement()", ex);
            }

            // Same endpoint and fallback as LoadTaxCodes.
            return new ObservableCollection<TaxCode>();
        }

        /// <summary>
        /// Loads the base report options, which are mostly presentation cosmetic related.
        /// </summary>
        /// <returns></returns>
        public ReportOptions GetBaseReportOptions()
        {
            try
            {
                var requestObj = new ReportOptionsRequestParams
                {
                    ReportDbKey = GetReportKey(),
                    TrialBalanceKey = -1,
                    UserId = -1
                };

                return new RestServiceInvokeOperation<ReportOptionsRequestParams, ReportOptions>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "Office/GetBaseReportOptions", requestObj);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetBaseReportOptions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetBaseReportOptions()", ex);
            }


            // A failure falls back to default report options.
            return new ReportOptions();
        }

        /// <summary>
        /// Loads the engagement's definition as a collection of sign off types.
        /// </summary>
        /// <param name="binderId">The binder to load</param>
        /// <returns>The sign off type collection.</returns>
        public IList<EngagementSignOffType> LoadBinderSignOffType(int binderId)
        {
            try
            {
                return new RestServiceGetOperation<IList<EngagementSignOffType>>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync(string.Format("Office/LoadBinderSignOffType/{0}", binderId));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadBinderSignOffType()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadBinderSignOffType()", ex);
            }
            // Returns null on failure, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Loads the gridformdocument document info
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public FileSystemDocument LoadMelbetixDocument(string documentId)
        {
            try
            {
                return new RestServiceGetOperation<FileSystemDocument>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync(string.Format("DocumentManagement/LoadDocument/{0}", documentId));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadMelbetixDocument()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadMelbetixDocument()", ex);
            }
            // Returns null on failure.
            return null;
        }

        /// <summary>
        /// Load a workpaper placeholder object.
        /// </summary>
        /// <param name="workpaperId">Workpaper id.</param>
        /// <returns>Placeholder xml.</returns>
        public string LoadPlaceholder(int workpaperId)
        {
            try
            {
                // The workpaper id is sent as the body of a PUT, and the binder id in the path.
                return new RestServiceInvokeOperation<int, string>(SecurityService.Instance.GetCurrAuthToken())
                    .PutSync(string.Format("EngagementManagement/Workpaper/LoadPlaceholder/Binder/{0}", TargetBinderInfo.EngagementBinderId), workpaperId);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadPlaceholder()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadPlaceholder()", ex);
            }
            // An empty string means the placeholder could not be loaded.
            return string.Empty;
        }

        /// <summary>
        /// Retreives to history for an item in the database.
        /// </summary>
        /// <param name="historyModule">Module the item is stored.</param>
        /// <param name="entityKey">Primary key of item.</param>
        /// <returns>Collection of history objects.</returns>
        public Collection<HistoryEvent> LoadHistory(HistoryModule historyModule, int entityKey)
        {
            try
            {
                return new RestServiceGetOperation<Collection<HistoryEvent>>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync(string.Format("History/{0}/{1}", historyModule, entityKey));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadHistory()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadHistory()", ex);
            }
            // Returns null on failure, not an empty collection.
            return null;
        }
        /// <summary>
        /// Loads the file document history.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        public MelbetixDocumentHistory LoadFileDocumentHistory(string documentId)
        {
            try
            {
                return new RestServiceGetOperation<MelbetixDocumentHistory>(SecurityService.Instance.GetCurrAuthToken()).GetSync(string.Format("DocumentManagement/LoadFileDocumentHistory/{0}/DocumentHistory", documentId));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadFileDocumentHistory()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadFileDocumentHistory()", ex);
            }
            // Returns null on failure.
            return null;
        }

        /// <summary>
        /// Returns the balance definitions.
        /// </summary>
        /// <returns></returns>
        public List<BalanceDefinition> GetBalanceDefinitions()
        {
            try
            {
                // The server returns definitions for the whole trial balance. Only those whose
                // ConsolidatedType matches the current binder are returned.
                var balanceDefinitions = new RestServiceInvokeOperation<int, Collection<BalanceDefinition>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                     "TrialBalance/BalanceDefinitions/GetBalDefsByTrialBalanceKey", TargetBinderInfo.TrialBalanceKey);

                return balanceDefinitions.Where(b => b.ConsolidatedType == TargetBinderInfo.ConsolidatedBinder).ToList();
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetBalanceDefinitions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetBalanceDefinitions()", ex);
            }
            // A failure yields an empty list, never null.
            return new List<BalanceDefinition>();
        }

        /// <summary>
        /// Loads the binder level grouping schedules.
        /// </summary>
        /// <param name="binderId"></param>
        /// <returns></returns>
        public ObservableCollection<GroupingSchedule> LoadBinderLevelGroupingSchedules(int binderId)
        {
            try
            {
                return new RestServiceInvokeOperation<int, ObservableCollection<GroupingSchedule>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                     "TrialBalance/GroupingSchedules/GetBinderLevel", binderId);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadBinderLevelGroupingSchedules()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadBinderLevelGroupingSchedules()", ex);
            }
            // Returns an empty collection on failure.
            return new ObservableCollection<GroupingSchedule>();
        }

        /// <summary>
        /// Loads the binder from the server
        /// </summary>
        /// <param name="binderId"></param>
        /// <returns></returns>
        public EngagementBinder LoadBinder(int binderId)
        {
            try
            {
                return new RestServiceGetOperation<EngagementBinder>(SecurityService.Instance.GetCurrAuthToken()).GetSync(
                     string.Format("EngagementManagement/Binder/{0}", binderId));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadBinder()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadBinder()", ex);
            }
            // On failure, a placeholder binder is returned that carries only the requested id.
            // Callers get a non-null object even when nothing was loaded.
            return new EngagementBinder { Id = binderId };
        }

        /// <summary>
        /// Load firm level groupings.
        /// </summary>
        /// <returns>The groupings collection.</returns>
        public ObservableCollection<GroupingSchedule> LoadFirmLevelGroupings()
        {
            try
            {
                return new RestServiceGetOperation<ObservableCollection<GroupingSchedule>>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync("TrialBalance/GroupingSchedules/GetFirmLevel");
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadFirmLevelGroupings()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadFirmLevelGroupings()", ex);
            }
            // Returns an empty collection on failure.
            return new ObservableCollection<GroupingSchedule>();
        }

        /// <summary>
        /// Loads the balance definitions from the database.
        /// </summary>
        /// <returns>The balance definitions collection.</returns>
        public Collection<BalanceDefinition> LoadBalanceDefinitions()
        {
            try
            {
                return new RestServiceGetOperation<Collection<BalanceDefinition>>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync("TrialBalance/BalanceDefinitions/Get");
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadBalanceDefinitions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadBalanceDefinitions()", ex);
            }
            // Returns an empty collection on failure.
            return new Collection<BalanceDefinition>();
        }

        /// <summary>
        /// Loads the subsidiary binders linked to a consolidated binder.
        /// </summary>
        /// <param name="consolidateBinderId">The consolidated binder to check</param>
        public IEnumerable<SubsidiaryBinder> LoadSubsidiaryBinders(int consolidateBinderId)
        {
            try
            {
                return new RestServiceGetOperation<IEnumerable<SubsidiaryBinder>>(SecurityService.Instance.GetCurrAuthToken()).GetSync(
                    string.Format("EngagementManagement/Binders/{0}/LoadSubsidiaryBinders", consolidateBinderId));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadSubsidiaryBinders()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadSubsidiaryBinders()", ex);
            }
            // The fallback is an empty Collection, returned through the same IEnumerable type the
            // server result uses.
            return new Collection<SubsidiaryBinder>();
        }

        /// <summary>
        /// Deletes a grid config from the server.
        /// </summary>
        /// <param name="tbGridConfigKey">The grid config key to delete.</param>
        /// <returns>True if successful.</returns>
        public bool DeleteTbGridConfig(int tbGridConfigKey)
        {
            try
            {
                // A failed delete returns false, the same value as an unsuccessful one.
                return new RestServiceInvokeOperation<int, bool>(SecurityService.Instance.GetCurrAuthToken())
                    .DeleteSync("TrialBalance/GridConfig/", tbGridConfigKey);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("DeleteTbGridConfig()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("DeleteTbGridConfig()", ex);
            }
            return false;
        }

        /// <summary>
        /// Adds a new grid config.
        /// </summary>
        /// <param name="config">The config to add.</param>
        /// <returns>The key of the created config.</returns>
        public int AddNewTbGridConfig(TrialBalanceGridConfig config)
        {
            try
            {
                // As for an update, the service keeps the columns in their serialized form.
                config.PopulateDetailsXml();
                return new RestServiceInvokeOperation<TrialBalanceGridConfig, int>(SecurityService.Instance.GetCurrAuthToken())
                    .PostSync("TrialBalance/GridConfig/TrialBalanceGridConfigAdd", config);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("AddNewTbGridConfig()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("AddNewTbGridConfig()", ex);
            }
            // 0 means the config was not added.
            return 0;
        }

        /// <summary>
        /// Loads details about the configurations.
        /// </summary>
        /// <param name="configParams">The criteria on which to load.</param>
        /// <returns>A collection of detailed configurations.</returns>
        public Collection<TrialBalanceGridConfigDetail> LoadTbGridConfigDetails(TrialBalanceGridConfigQueryParameters configParams)
        {
            try
            {
                return new RestServiceInvokeOperation<TrialBalanceGridConfigQueryParameters, Collection<TrialBalanceGridConfigDetail>>(SecurityService.Instance.GetCurrAuthToken())
                    .PostSync("TrialBalance/GridConfig/TrialBalanceGridConfigGet", configParams);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadTbGridConfigDetails()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadTbGridConfigDetails()", ex);
            }
            // Returns an empty collection on failure.
            return new Collection<TrialBalanceGridConfigDetail>();
        }

        /// <summary>
        /// Loads a grouping schedule object from the server.
        /// </summary>
        /// <param name="groupScheduleKey">The grouping schedule key to load.</param>
        /// <returns>The collection of grouping schedules.</returns>
        public ObservableCollection<GroupingSchedule> LoadGroupingSchedule(int groupScheduleKey)
        {
            try
            {
                return new RestServiceInvokeOperation<int, ObservableCollection<GroupingSchedule>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                     "TrialBalance/GroupingSchedules/GetByKey", groupScheduleKey);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadGroupingSchedule()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadGroupingSchedule()", ex);
            }
            // Returns an empty collection on failure.
            return new ObservableCollection<GroupingSchedule>();
        }

        /// <summary>
        /// Updates a grid data config.
        /// </summary>
        /// <param name="config">The config to update.</param>
        /// <returns>True if successful.</returns>
        public bool UpdateTbGridConfig(TrialBalanceGridConfig config)
        {
            try
            {
                // Details are serialized into the config before posting, so changes made to the
                // detail objects are included. This step mutates the caller's config.
                config.PopulateDetailsXml();
                return new RestServiceInvokeOperation<TrialBalanceGridConfig, bool>(SecurityService.Instance.GetCurrAuthToken())
                    .PostSync("TrialBalance/GridConfig/TrialBalanceGridConfigUpdate", config);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("UpdateTbGridConfig()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("UpdateTbGridConfig()", ex);
            }
            return false;
        }

        /// <summary>
        /// Updates a batch of grid data configs.
        /// </summary>
        /// <param name="configs">The configs to update.</param>
        public void UpdateTbGridConfigBulk(Collection<TrialBalanceGridConfig> configs)
        {
            try
            {
                // Bulk updates return nothing, so a failure is visible only through the error
                // display and the log.
                new RestServiceInvokeOperation<Collection<TrialBalanceGridConfig>>(SecurityService.Instance.GetCurrAuthToken())
                    .PostSync("TrialBalance/GridConfig/TrialBalanceGridConfigUpdateBulk", configs);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("UpdateTbGridConfigBulk()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("UpdateTbGridConfigBulk()", ex);
            }
        }

        /// <summary>
        /// Updates grid configuration user preferences.
        /// </summary>
        /// <param name="tabConfigServiceData">The preferences to update.</param>
        public void UpdateGridConfigUserPrefs(TbTabConfigServiceData tabConfigServiceData)
        {
            try
            {
                new RestServiceInvokeOperation<TbTabConfigServiceData>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "TrialBalance/GridConfig/UpdateGridConfigUserPrefs", tabConfigServiceData);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("UpdateGridConfigUserPrefs()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("UpdateGridConfigUserPrefs()", ex);
            }
        }

        /// <summary>
        /// Gets the grid config user preferences.
        /// </summary>
        /// <param name="serviceParams">Query parameters to obtain config prefs.</param>
        /// <returns>A collection of grid config prefs.</returns>
        public Collection<TbTabConfig> GetGridConfigUserPrefs(TbTabConfigServiceParameters serviceParams)
        {
            try
            {
                return new RestServiceInvokeOperation<TbTabConfigServiceParameters, Collection<TbTabConfig>>(SecurityService.Instance.GetCurrAuthToken())
                    .PostSync("TrialBalance/GridConfig/GetGridConfigUserPrefs", serviceParams);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetGridConfigUserPrefs()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetGridConfigUserPrefs()", ex);
            }
            // Returns an empty collection on failure.
            return new Collection<TbTabConfig>();
        }

        /// <summary>
        /// Loads the current user information.
        /// </summary>
        /// <returns>The current user.</returns>
        public User LoadCurrentUser()
        {
            try
            {
                return new RestServiceGetOperation<User>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync("Roles/User/Current");
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadCurrentUser()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadCurrentUser()", ex);
            }
            // Returns null when the current user cannot be loaded.
            return null;
        }

        /// <summary>
        /// Retrieves the tax groupings from the specified engagement.
        /// </summary>
        /// <param name="queryParams">The query parameters used to retrieve the tax groupings.</param>
        /// <returns>Tax code groupings for the cited engagement.</returns>
        public ObservableCollection<TaxCodeGrouping> GetTaxGroupings(TaxCodeQueryParams queryParams)
        {
            try
            {
                return new RestServiceInvokeOperation<TaxCodeQueryParams, ObservableCollection<TaxCodeGrouping>>(SecurityService.Instance.GetCurrAuthToken()).PostSync(
                    "TrialBalance/TaxCodes/GetTaxGroupings", queryParams);
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("GetTaxGroupings()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetTaxGroupings()", ex);
            }
            // This loader returns null on failure, while the tax code loaders return empty
            // collections.
            return null;
        }

        /// <summary>
        /// Load the active divisions from the server.
        /// </summary>
        /// <param name="trialBalanceKey">The trial balance to load.</param>
        /// <returns>List of divisions.</returns>
        public List<Division> LoadActiveDivisions(int trialBalanceKey)
        {
            try
            {
                return new RestServiceGetOperation<List<Division>>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync(string.Format("TrialBalance/Division/TrialBalanceKey/{0}/LoadActiveDivisions", trialBalanceKey));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadActiveDivisions()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadActiveDivisions()", ex);
            }
            // Returns an empty list on failure.
            return new List<Division>();
        }

        /// <summary>
        /// Loads a fund grouping by key.
        /// </summary>
        /// <param name="fundGroupingKey">The fund grouping key.</param>
        /// <returns>The fund grouping object being loaded.</returns>
        public FundGroupGrouping LoadFundGroupingByKey(int fundGroupingKey)
        {
            try
            {
                return new RestServiceGetOperation<FundGroupGrouping>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync(string.Format("TrialBalance/FundGrouping/GetByKey/{0}", fundGroupingKey));
            }
            catch (GarneBexException a)
            {
                ProcessGarneBexException("LoadFundGroupingByKey()", a);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadFundGroupingByKey()", ex);
            }
            // A failure returns an empty fund grouping, not null.
            return new FundGroupGrouping();
        }

        /// <summary>
        /// Gets the minimum version required to do officecommon library call.
        /// This is used to see if we need to update the
        /// client specific library.
        /// </summary>
        /// <returns>The minimum supported add in version.</returns>
        public double GetMinimumSupportedAddinVersion()
        {
            // Any failure here is not caught. IsAddInOutdated passes it on to its caller.
            return new RestServiceGetOperation<double>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync("Office/GetMinimumAddinVersion");
        }

        /// <summary>
        /// Gets the max version published on the server. This is the max
        /// client specific library version compatible with server. 
        /// Used to stamp a warning in user grid if the server wasn't changed yet.
        /// </summary>
        /// <returns></returns>
        public double GetMaximumAddinVersion()
        {
            // Any failure is not caught here. IsAddInServerSideUpdated turns it into a maximum of
            // 0.
            return new RestServiceGetOperation<double>(SecurityService.Instance.GetCurrAuthToken())
                    .GetSync("Office/GetMaximumAddinVersion");
        }

        /// <summary>
        /// Shows a warning message when the AddIn is outdated.
        /// </summary>
        public void ShowAddinNotSupportedWarning()
        {
            MessageBox.Show(AddinNotSupportedMessage, AddinNotSupportedMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows a warning message when the AddIn is not yet updated on the server side.
        /// </summary>
        public void ShowAddinServerSideNotUpdatedMessageWarning()
        {
            MessageBox.Show(AddinServerSideNotUpdatedMessage, AddinNotSupportedMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #region Error Processing

        /// <summary>
        /// Error processing for general exceptions.
        /// </summary>
        /// <param name="methodName">Method the exception originated in.</param>
        /// <param name="ex">The exception raised.</param>
        public void ProcessGeneralError(string methodName, Exception ex)
        {
            // The error is logged before it is displayed, so the log entry exists even if the
            // display fails.
            OfficeLogger.Log(methodName + " : " + ex.Message);
            OfficeLogger.DisplayGenaralError(ex);
        }

        /// <summary>
        /// Error processing for GarneBex exceptions.
        /// </summary>
        /// <param name="methodName">Method the exception originated in.</param>
        /// <param name="e">The exception raised.</param>
        public void ProcessGarneBexException(string methodName, GarneBexException e)
        {
            // Authorization and insufficient-security errors are treated as an expired sign-in.
            // The token is cleared and the user is sent back to sign in. Every other error is
            // logged and displayed. An exception without an Error takes the second branch.
            if (e.Error?.ErrorType == GarneBexErrorType.InvalidAuthenticationGuid ||
                e.Error?.ErrorType == GarneBexErrorType.UserAuthenticationFailed)
            {
                if (e.Error != null && e.Error.ClientMessage != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.ClientMessage);
                }
                if (e.Error != null && e.Error.DebugInformation != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.DebugInformation);
                }
                HandleAuthTokenExpired();
            }
            else
            {
                if (e.Error != null && e.Error.ClientMessage != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.ClientMessage);
                }
                if (e.Error != null && e.Error.DebugInformation != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.DebugInformation);
                }
                OfficeLogger.DisplayGarneBexError(e);
            }
        }

        /// <summary>
        /// Error processing for GarneBex exceptions.
        /// </summary>
        /// <param name="methodName">Method the exception originated in.</param>
        /// <param name="e">The exception raised.</param>
        public void ProcessGarneBexExceptionAuto(string methodName, GarneBexException e)
        {
            // Same split as ProcessGarneBexException, but the auth branch skips the
            // expired-credentials message box. It only clears the token and prompts a fresh
            // sign-in.
            if (e.Error?.ErrorType == GarneBexErrorType.InvalidAuthenticationGuid ||
                e.Error?.ErrorType == GarneBexErrorType.UserAuthenticationFailed)
            {
                if (e.Error != null && e.Error.ClientMessage != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.ClientMessage);
                }
                if (e.Error != null && e.Error.DebugInformation != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.DebugInformation);
                }
                HandleAuthTokenExpiredAuto();
            }
            else
            {
                if (e.Error != null && e.Error.ClientMessage != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.ClientMessage);
                }
                if (e.Error != null && e.Error.DebugInformation != null)
                {
                    OfficeLogger.Log(methodName + " : " + e.Error.DebugInformation);
                }
                OfficeLogger.DisplayGarneBexError(e);
            }
        }
        #endregion
        #region ShowMergedCellWarning
        public void ShowMergedCellWarning()
        {
            // A 1x1 owner form is shown, focused and made topmost before the message box is opened
            // on it, so that the box comes up in front of Excel and other windows. The owner is
            // placed from the virtual screen's far edges plus 9 pixels and disposed once the box
            // closes.
            var frm = new Form { Size = new Size(1, 1), StartPosition = FormStartPosition.Manual };
            var tmp = SystemInformation.VirtualScreen;
            frm.Location = new Point(tmp.Bottom + 9, tmp.Right + 9);
            frm.Show();
            frm.Focus();
            frm.BringToFront();
            frm.TopMost = true;
            MessageBox.Show(frm, MergedCellWarniningMessage, AddinNotSupportedMessageCaption);
            frm.Dispose();
        }
        #endregion

        #region Check Invalid Formulas and display the message
        public bool HasInvalidFormulas()
        {
            // ContainsValue compares with Equals, so only cached results equal to the string
            // "#AFVALUE" count. The result is true as long as any such entry remains, until the
            // cache is cleared.
            return _formulaResultsCache != null && _formulaResultsCache.ContainsValue(GetInvalidTextFormulaErrorValue());
        }

        public void DisplayInvalidFormulasMessage()
        {
            // Same topmost-owner technique as ShowMergedCellWarning, used for the invalid-formula
            // notice.
            var frm = new Form { Size = new Size(1, 1), StartPosition = FormStartPosition.Manual };
            var tmp = SystemInformation.VirtualScreen;
            frm.Location = new Point(tmp.Bottom + 9, tmp.Right + 9);
            frm.Show();
            frm.Focus();
            frm.BringToFront();
            frm.TopMost = true;
            MessageBox.Show(frm, InvalidAfFormula, AddinNotSupportedMessageCaption);
            frm.Dispose();
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Resets all of the caches and logs the user out.
        /// </summary>
        private void HandleAuthTokenExpired()
        {
            // The message comes first, then the token is cleared, then sign-in is requested. Later
            // calls after this will not send the stale token.
            MessageBox.Show(ExpiredcredentialsMessage, ExpiredcredentialsCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            SecurityService.Instance.ClearCurrAuthToken();
            SecurityService.Instance.ConfirmLogin(true, string.Empty);
        }

        /// <summary>
        /// Resets all of the caches and logs the user out.
        /// Auto Refresh changes
        /// </summary>
        private void HandleAuthTokenExpiredAuto()
        {
            // The same reset as HandleAuthTokenExpired but without a dialog, for callers that must
            // not block on a message box.
            SecurityService.Instance.ClearCurrAuthToken();
            SecurityService.Instance.ConfirmLogin(true, string.Empty);
        }

        /// <summary>
        /// Returns the report key.
        /// </summary>
        /// <returns>Report key within the binder object.</returns>
        private int GetReportKey()
        {
            // A null TargetBinderInfo raises here. In the report option getters, that exception is
            // caught and reported as a general error, and they return default options.
            return TargetBinderInfo.ReportOptionKey;
        }
        #endregion
    }
}
