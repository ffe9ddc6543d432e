using System.Collections.Generic;
using System.Runtime.Serialization;
using System;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Provider;

namespace GarneBex.BusinessObjects.Environment
{
    /// <summary>
    /// Used to serialize an GarneBex error.
    /// </summary>
    public class GarneBexError
    {
        /// <summary>
        /// Default error message that is presented to the user.
        /// </summary>
        private static readonly string DefaultClientMessage = "There was an error while processing your request." + System.Environment.NewLine + "Please try again.";


        /// <summary>
        /// Stores default message lookups.
        /// </summary>
        private static Dictionary<GarneBexErrorType, string> _defaultErrorMessages;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Used to lock synchronization when the default error messages dictionary is created.
        /// </summary>
        private static readonly object _defaultErrorMessagesLock = new object();

        /// <summary>
        /// Evaluated once, when the type is first initialized, so the product name inside the
        /// default messages is fixed for the life of the process.
        /// </summary>
        private static string appName = AppNameProvider.GetAfProductName();

        /// <summary>
        /// Gets or sets the type of error.
        /// </summary>
        /// <value>
        /// The type of error.
        /// </value>
        private GarneBexErrorType _errorType;


        /// <summary>
        /// Gets or sets the type of error.
        /// </summary>
        /// <value>
        /// The type of error.
        /// </value>
        public GarneBexErrorType ErrorType
        {
            get { return _errorType; }
            set
            {
                // Setting the same type again does nothing, so a client message chosen earlier is
                // never replaced by a repeat assignment.
                if (_errorType != value)
                {
                    // The field is assigned before the lookup because the lookup reads the new
                    // value, not the old one.
                    _errorType = value;
                    // set the client message if it has not been populated already
                    if (ClientMessage == DefaultClientMessage)
                    {
                        // Only a message still equal to the generic default is replaced. A
                        // caller-supplied message survives any later change of type, and so does a
                        // type-specific default that differs from the generic one.
                        string errorMessage;
                        // The lookup is filled by the constructor, which always runs before this
                        // setter through the constructor chain, so the dictionary is never null
                        // here. A type without an entry falls back to the generic default message.
                        if (!_defaultErrorMessages.TryGetValue(_errorType, out errorMessage))
                            errorMessage = DefaultClientMessage;
                        // After this, ClientMessage usually no longer equals the default, so
                        // changing the type again keeps the first type's message. For example,
                        // setting the type to EmailError and then to ScanningError leaves the
                        // email message in place.
                        ClientMessage = errorMessage;
                    }
                }
            }
        }


        /// <summary>
        /// Gets whether or not this error is a critical error.
        /// Critical errors prevent further usage of GarneBex in the current thread/session/process.
        /// </summary>
        [IgnoreDataMember]
        public bool IsCriticalError
        {
            // The enum value decides criticality: every value below 1000 counts as critical and
            // everything else does not. Renumbering the enum changes which errors halt further
            // use. This is computed and not serialized.
            get { return (int)ErrorType < 1000; } //// <-- if GarneBexErrorType enum changes, update this to match
        }

        /// <summary>
        /// Gets or sets the client message.  This will be passed to the UI if error is passed by a web method.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        private string _clientMessage;

        /// <summary>
        /// Gets or sets the message that will be passed to the client.
        /// </summary>
        /// <value>
        /// The message that will be passed to the client.
        /// </value>
        public string ClientMessage
        {
            get
            {
                return _clientMessage;
            }
            set
            {
                // A null assignment becomes the generic default message. Because of this the
                // ErrorType setter treats the message as still unpopulated and may replace it.
                _clientMessage = value ?? DefaultClientMessage;
            }
        }


        /// <summary>
        /// Gets or sets the debug information.  This is for internal use only and will not be displayed in the UI.
        /// </summary>
        /// <value>
        /// The debug information.
        /// </value>
        public string DebugInformation { get; set; }


        /// <summary>
        /// Gets or sets the exception message.
        /// </summary>
        /// <value>
        /// The exception message.
        /// </value>
        public string ExceptionMessage { get; set; }


        /// <summary>
        /// Gets or sets the exception stack trace.
        /// </summary>
        /// <value>
        /// The stack trace.
        /// </value>
        public string StackTrace { get; set; }


        /// <summary>
        /// Gets or sets the chain id.
        /// </summary>
        /// <value>
        /// The chain id.
        /// </value>
        public Guid ChainId { get; set;}

        
        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexError" /> class.
        /// </summary>
        public GarneBexError()
        {
            // if not done, populate the default lookup
            PopuplateDefaultErrorMessages();

            // Assigned to the field directly so the setter's change check and message lookup are
            // skipped. The General default equals the generic message anyway.
            _errorType = GarneBexErrorType.General;
            // The message starts as the generic default so a later ErrorType assignment can swap
            // in the type-specific text.
            _clientMessage = DefaultClientMessage;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexError"/> class.
        /// </summary>
        /// <param name="clientMessage">The message that will be passed to the client.</param>
        public GarneBexError(string clientMessage)
            : this()
        {
            // Writes the field directly, so a null argument stays null instead of becoming the
            // default. A non-default message here is never replaced when ErrorType is set later.
            _clientMessage = clientMessage;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexError"/> class.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        public GarneBexError(GarneBexErrorType errorType)
            : this()
        {
            // Goes through the property so the type-specific default message is applied. General
            // leaves the generic message because the value does not change.
            ErrorType = errorType;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexError" /> class.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="debugInformation">The debug information.</param>
        public GarneBexError(GarneBexErrorType errorType, string debugInformation)
            : this(errorType)
        {
            // Set after the type so the message lookup already reflects errorType.
            DebugInformation = debugInformation;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexError" /> class.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="debugInformation">The debug information.</param>
        public GarneBexError(GarneBexErrorType errorType, Exception exception, string debugInformation = null)
            : this(errorType, debugInformation)
        {
            // A null exception throws NullReferenceException here, after the type and debug
            // information are already set.
            ExceptionMessage = exception.Message;
            StackTrace = exception.StackTrace;
        }


        /// <summary>
        /// Populates the default error messages.
        /// </summary>
        private static void PopuplateDefaultErrorMessages()
        {
            // The lock stops two threads that create their first error at the same time from both
            // building the dictionary. Only the first caller fills it, and later calls just find
            // it non-null.
            lock (_defaultErrorMessagesLock)
            {
                if (_defaultErrorMessages == null)
                {
                    // Add throws on a duplicate key, so each error type may appear only once in
                    // this list. Types left out fall back to the generic message.
                    _defaultErrorMessages = new Dictionary<GarneBexErrorType, string>();
                    _defaultErrorMessages.Add(GarneBexErrorType.General, DefaultClientMessage);
                    _defaultErrorMessages.Add(GarneBexErrorType.UserAuthenticationFailed, "User authentication failed.");
                    // The product name is inserted once when the dictionary is built.
                    _defaultErrorMessages.Add(GarneBexErrorType.InvalidAuthenticationGuid, string.Format("Your {0} session has expired. You will now be returned to the login page.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.InvalidLedgerMicrositeAuthenticationToken, "Ledger Microsite authentication token is invalid or expired or empty.");
                    _defaultErrorMessages.Add(GarneBexErrorType.ValidisRecordDoesNotExistInGarneBex, string.Format("Requested Ledger record does not exist in {0}.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.UnhandledAuthenticationError, "An unhandled authentication error was encountered.");
                    _defaultErrorMessages.Add(GarneBexErrorType.AfWebServiceCannotBeReached, string.Format("There was a problem connecting to the {0} web services. Please try again.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.AfAppServiceCannotBeReached, string.Format("There was a problem connecting to the {0} application services. Please try again.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.MelbetixWebServiceError, string.Format("{0} encountered an error while trying to use the GoFileRoom web services. Please try again.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.SmartWebServiceError, string.Format("{0} encountered an error while trying to use the SMART web services. Please try again.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.InfloWebServiceError, string.Format("{0} encountered an error while trying to use the Inflo web services. Please try again.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.ElevatedTrustModeRequiredForAction, string.Format("Elevated trust mode is required for this {0} feature.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.SmartNotDetected, "PPC SMART Practice Aids was not detected. SMART Practice Aids must be installed on the local machine.");
                    _defaultErrorMessages.Add(GarneBexErrorType.SmartInaccessible, "PPC SMART Practice Aids is not accessible at this time. Ensure SMART Practice Aids is available.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CptNotDetected, "PPC Checkpoint Tools was not detected. Checkpoint Tools must be installed on the local machine.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CptInaccessible, "PPC Checkpoint Tools is not accessible at this time. Ensure Checkpoint Tools is available.");
                    _defaultErrorMessages.Add(GarneBexErrorType.ScanningError, string.Format("{0} has encountered an error while processing the scan operation.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.EmailError, string.Format("{0} has encountered an error while processing the email operation.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.OutlookInaccessible, "Outlook is not accessible at this time.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CIAMAuthFailed, "Unable to connect to server. Please try again later");
                    _defaultErrorMessages.Add(GarneBexErrorType.WorkpaperReferenceAlreadyExists, "A workpaper with the specified reference already exists.");
                    _defaultErrorMessages.Add(GarneBexErrorType.WorkpaperIdDoesNotExist, "The specified workpaper id does not exist.");
                    _defaultErrorMessages.Add(GarneBexErrorType.TemplateNameAlreadyExists, "A template with the specified name already exists.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotDeleteLastAdminUser, "You may not delete the last administration user from a group.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionOnUnlinkedSmartBinder, "The action cannot be performed because the binder is not linked to SMART Practice Aids.");
                    _defaultErrorMessages.Add(GarneBexErrorType.RoleNameAlreadyExists, "A role with the specified name already exists.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionOnFinalizedBinder, "The action cannot be performed because the binder is finalized.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionOnFinalizedTrialBalance, "The action cannot be performed because the trial balance is locked.");
                    _defaultErrorMessages.Add(GarneBexErrorType.WorkpaperFolderIdDoesNotExist, "The specified workpaper folder id does not exist.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionOnBinderTemplate, "The action cannot be performed on a binder template.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DestinationBinderContainsData, "The action cannot be completed because the destination binder already contains data.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotDeleteCodeInUse, "The code is currently in use and cannot be deleted.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotDeleteSubsidiaryBinder, "The current binder is associated with a consolidated binder and cannot be deleted.");
                    _defaultErrorMessages.Add(GarneBexErrorType.SourceBinderIdCannotMatchDestinationBinderId, "The source binder id cannot match the destination binder id.");
                    _defaultErrorMessages.Add(GarneBexErrorType.GroupingNameAlreadyExists, "An account grouping with the specified name already exists.");
                    _defaultErrorMessages.Add(GarneBexErrorType.GroupingMapIsFull, "This engagement already contains the maximum number of account groupings.");
                    _defaultErrorMessages.Add(GarneBexErrorType.XmlParsingFailed, "An error occurred while parsing xml.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DatabaseSetupLoginFailed, "Authentication failed for the specified database.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DatabasePermissionFailed, "User does not have the required database permission.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DrawerPermissionFailed, "User does not have the required drawer permission.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DocumentSecurityFailed, "User does not have the required document security permission.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DivisionNameAlreadyExists, "A division with the specified name already exists.");
                    _defaultErrorMessages.Add(GarneBexErrorType.TrialBalanceRoundingInProgress, "Trial Balance data is unavailable due to rounding.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionOnUnlinkedInfloBinder, "The action cannot be performed because the binder is not linked to Inflo.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DocumentPreviewError, "An error occurred while previewing the document.");
                    _defaultErrorMessages.Add(GarneBexErrorType.MelbetixFirmAlreadyExists, string.Format("The specified firm is already linked to {0}.", appName));
                    _defaultErrorMessages.Add(GarneBexErrorType.BinderIdDoesNotExist, "The specified binder id does not exist.");
                    _defaultErrorMessages.Add(GarneBexErrorType.DomainAlreadyInUse, "This email address domain is not the domain of your audit firm.");
                    _defaultErrorMessages.Add(GarneBexErrorType.FirmRegisterdAlready, "The accounting firm was created previously and could not be created again or this email address domain is not the domain of your audit firm.");
                    _defaultErrorMessages.Add(GarneBexErrorType.TerminateSignUp, "There is an issue linking your account. Please contact our Support department at support@helpdesk.example for assistance.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CharacterMustBeGreaterThanThree, "Four or more characters are required");
                    _defaultErrorMessages.Add(GarneBexErrorType.DeleteBinderMaximumRetriesReached, "The maximum tries for delete binder has reached");
                    _defaultErrorMessages.Add(GarneBexErrorType.WorkbooksNeedAtLeastOneWorksheet, "Workpaper cannot be created because there is no data");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionOnAlreadyPartlyOrFullyLinkedEngagement, "The action cannot be performed because the binder is already linked to Inflo.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionAsWorkpaperCheckedOut, "The action cannot be performed because the workpaper is in checkedout status.");
                    _defaultErrorMessages.Add(GarneBexErrorType.WorkpapersNotLoaded, "There is an issue loading workpapers, Please refresh workpapers.");
                    _defaultErrorMessages.Add(GarneBexErrorType.ClientCollaborationPermissionDeniedError, "Cannot perform this communication action due to permission denied.");
                    _defaultErrorMessages.Add(GarneBexErrorType.CannotPerformActionAsTaxSubCodeExceedsLength, "Tax Subcode should be in Alpha Numeric with length less than or equal to 3 and Description should not be null and its length must be  less than or equal to 50.");
                }
            }
        }
    }
}
