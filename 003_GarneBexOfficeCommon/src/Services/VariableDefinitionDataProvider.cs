/*
 * Fetches reference data from the GarneBex REST service and keeps most of it in static fields, so
 * later calls in the same process return the first result without another request. Each public
 * lookup wraps its request in a try block. A GarneBexException goes to ProcessGarneBexException,
 * and any other exception goes to ProcessGeneralError. The method then returns an empty collection
 * or a fallback value instead of throwing. The static caches are shared by all callers and are
 * never cleared in this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.Presenters.Web;

namespace GarneBex.OfficeCommon.Services
{
    public class VariableDefinitionDataProvider
    {
        /// <summary>
        /// Shown by HandleAuthTokenExpired when the service rejects the current token; the caption
        /// below titles the same dialog.
        /// </summary>
        private const string ExpiredcredentialsMessage = "Your security credentials have expired or are invalid.  Please log in again to perform this operation.";
        private const string ExpiredcredentialsCaption = "GarneBex Security";

        // REFERENCE DATA

        #region Account Groups
        private static ObservableCollection<GroupingSchedule> _accountGroupings;

        /// <summary>
        /// Once _accountGroupings is set, it is returned for any binderId passed later, because the
        /// cache is not tied to the argument; only the first successful call posts binderId.
        /// </summary>
        public static ObservableCollection<GroupingSchedule> GetAccountGroups(int binderId)
        {
            try
            {
                if (_accountGroupings != null)
                {
                    return _accountGroupings;
                }

                var restOp = new RestServiceInvokeOperation<int, ObservableCollection<GroupingSchedule>>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GarneBex);
                // The field is assigned only if PostSync returns, so a failed request leaves the
                // cache null and the next call tries the service again.
                _accountGroupings = restOp.PostSync("TrialBalance/GroupingSchedules/GetGroupingsAndCodesByBinder", binderId);

                return _accountGroupings;
            }
            catch (GarneBexException ex)
            {
                ProcessGarneBexException("GetAccountGroups()", ex);
                
            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetAccountGroups()", ex);
            }

            // Reached only after an exception was handled; this empty collection is not stored, so
            // it does not block a later retry.
            return new ObservableCollection<GroupingSchedule>();
        }
        #endregion

        #region YearPeriodData
        private static YearPeriodData _yearPeriodData;

        /// <summary>
        /// Unlike the other lookups, this one posts on every call; _yearPeriodData records the last
        /// result but is not read here.
        /// </summary>
        public static YearPeriodData GetYearPeriodData(int binderId)
        {
            try
            {
                var restOp = new RestServiceInvokeOperation<int, YearPeriodData>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GarneBex);
                _yearPeriodData = restOp.PostSync("Office/GetYearPeriodData", binderId);

                return _yearPeriodData;
            }
            catch (GarneBexException ex)
            {
                ProcessGarneBexException("GetYearPeriodData()", ex);

            }
            catch (Exception ex)
            {
                ProcessGeneralError("GetYearPeriodData()", ex);
            }

            // Fallback after a failed request: one period per year and three years of history, so
            // callers still get usable values instead of null.
            return new YearPeriodData { NumPeriodsPerYear = 1, NumYearsOfHistory = 3 };            
        }
        #endregion

        #region Tax Codes

        private static ObservableCollection<TaxCode> _taxCodes;
        private static ObservableCollection<TaxCode> _m3TaxCodes;

        /// <summary>
        /// Keeps two independent caches, one for each value of getM3Codes, so asking for M3 codes
        /// never returns the standard list or the reverse. Each cache, once filled, is returned for
        /// any binderId.
        /// </summary>
        public static ObservableCollection<TaxCode> GetTaxCodesForBinder(int binderId, bool getM3Codes)
        {
            if (getM3Codes)
            {
                try
                {
                    if (_m3TaxCodes != null)
                    {
                        return _m3TaxCodes;
                    }

                    var restOp = new RestServiceInvokeOperation<int, ObservableCollection<TaxCode>>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GarneBex);
                    _m3TaxCodes = restOp.PostSync("TrialBalance/TaxCodes/v1/engagement-taxcodes/GetM3TaxCodesForBinderByEngagement", binderId);

                    return _m3TaxCodes;
                }
                catch (GarneBexException ex)
                {
                    ProcessGarneBexException("GetTaxCodesForBinder()", ex);
                }
                catch (Exception ex)
                {
                    ProcessGeneralError("GetTaxCodesForBinder()", ex);
                }

                // Empty fallback for the M3 branch; like the others it is not cached.
                return new ObservableCollection<TaxCode>();
            }
            else
            {
                try
                {
                    if (_taxCodes != null)
                    {
                        return _taxCodes;
                    }

                    var restOp = new RestServiceInvokeOperation<int, ObservableCollection<TaxCode>>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GarneBex);
                    _taxCodes = restOp.PostSync("TrialBalance/TaxCodes/v1/engagement-taxcodes/GetTaxCodesForBinderByEngagement", binderId);

                    return _taxCodes;
                }
                catch (GarneBexException ex)
                {
                    ProcessGarneBexException("GetTaxCodesForBinder()", ex);

                }
                catch (Exception ex)
                {
                    ProcessGeneralError("GetTaxCodesForBinder()", ex);
                }

                return new ObservableCollection<TaxCode>();
            }
            
        }
        #endregion

        #region Account Types
        private static ObservableCollection<AccountType> _accountTypes;

        /// <summary>
        /// Takes no binder, and uses a GET rather than a POST, but follows the same fill-once
        /// caching as the other lookups.
        /// </summary>
        public static ObservableCollection<AccountType> LoadAccountTypes()
        {
            try
            {
                if (_accountTypes != null)
                {
                    return _accountTypes;
                }

                var restOp = new RestServiceGetOperation<ObservableCollection<AccountType>>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GarneBex);
                _accountTypes = restOp.GetSync("TrialBalance/Accounts/LoadAccountTypes");

                return _accountTypes;
            }
            catch (GarneBexException ex)
            {
                ProcessGarneBexException("LoadAccountTypes()", ex);

            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadAccountTypes()", ex);
            }

            return new ObservableCollection<AccountType>();
        }
        #endregion

        #region Sign-Off Types
        private static List<EngagementSignOffType> _engagementSignOffTypes;

        /// <summary>
        /// Sign-off types are cached in the same fill-once way; a failed load returns a new empty
        /// list and leaves the cache null.
        /// </summary>
        public static List<EngagementSignOffType> LoadSignoffTypes()
        {
            try
            {
                if (_engagementSignOffTypes != null)
                {
                    return _engagementSignOffTypes;
                }

                var restOp = new RestServiceGetOperation<List<EngagementSignOffType>>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GarneBex);
                _engagementSignOffTypes = restOp.GetSync("EngagementManagement/SignOffs/Load");

                return _engagementSignOffTypes;
            }
            catch (GarneBexException ex)
            {
                ProcessGarneBexException("LoadSignoffTypes()", ex);
            }
            catch (Exception ex)
            {
                ProcessGeneralError("LoadSignoffTypes()", ex);
            }

            return new List<EngagementSignOffType>();
        }


        #endregion

        /// <summary>
        /// Used for failures that are not GarneBexException: logs the method name with the message,
        /// then shows the generic error to the user.
        /// </summary>
        private static void ProcessGeneralError(string methodName, Exception ex)
        {
            OfficeLogger.Log(methodName + " : " + ex.Message);            
            OfficeLogger.DisplayGenaralError(ex);
        }

        /// <summary>
        /// Security errors, an invalid token or a refused user, force a new login; any other error
        /// is logged and shown to the user.
        /// </summary>
        public static void ProcessGarneBexException(string methodName, GarneBexException e)
        {
            // Only these two error types count as authentication failures. When e.Error is null,
            // the else branch runs, logs nothing, and still displays the error.
            if (e.Error != null && (e.Error.ErrorType == GarneBexErrorType.InvalidAuthenticationGuid || e.Error.ErrorType == GarneBexErrorType.UserAuthenticationFailed))
            {
                // The inner null checks on e.Error repeat the outer one; each message part is
                // logged only when it is present.
                if(e.Error != null && e.Error.ClientMessage != null)
                    OfficeLogger.Log(methodName + " : " + e.Error.ClientMessage);
                if (e.Error != null && e.Error.DebugInformation != null)
                    OfficeLogger.Log(methodName + " : " + e.Error.DebugInformation);

                HandleAuthTokenExpired();
            }
            else
            {
                if (e.Error != null && e.Error.ClientMessage != null)
                    OfficeLogger.Log(methodName + " : " + e.Error.ClientMessage);
                if (e.Error != null && e.Error.DebugInformation != null)
                    OfficeLogger.Log(methodName + " : " + e.Error.DebugInformation);

                // Non-authentication errors are shown to the user but leave the stored token in
                // place.
                OfficeLogger.DisplayGarneBexError(e);

            }

        }

        /// <summary>
        /// Order matters here: the user is told first, then the stored token is cleared before
        /// ConfirmLogin is called, so that login does not reuse the rejected token. The failed
        /// request is not retried; the caller still returns its fallback value.
        /// </summary>
        private static void HandleAuthTokenExpired()
        {
            MessageBox.Show(ExpiredcredentialsMessage, ExpiredcredentialsCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Clears the token that the rejected request used, so the next request does not send
            // it again.
            SecurityService.Instance.ClearCurrAuthToken();
            SecurityService.Instance.ConfirmLogin(true, string.Empty);
        }
    }
}
