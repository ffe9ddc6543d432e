/*
 * Holds the application's fixed values in one static class: event names and messages for
 * cache-based sign-in and sign-out logging, HTTP header names, connection-string formats for
 * writing Excel files, status and action strings, placeholder tokens, and HTML email bodies for
 * ledger-data requests and upload results. The only logic is two methods that split private
 * '|'-joined tax-code strings into arrays. The ledger templates use single-brace uppercase tokens
 * such as {GARNEBEX_FIRM}. The report-card template at the end instead uses double-brace tokens
 * such as {{RecipientName}}, {{Bars}} and {{TR_POLICY_LINK}}, and puts its HTML attributes in
 * single quotes. The webhook pattern accepts text like AF_T01_12_345 and rejects AF_t01_12_345 or
 * AF_T01_12, because the middle part must be three uppercase letters or digits and two numeric
 * groups must follow.
 */
using System.Linq;

namespace GarneBex.Resources
{
    /// <summary>
    /// Static, so it cannot be instantiated. Public const values are copied into the compiled code
    /// of every referencing assembly, so a change here reaches other assemblies only after they are
    /// rebuilt. The static array and the two split methods near the end are instead read at run
    /// time.
    /// </summary>
    public static class Constants
    {
        public const string ApplicationName = "Engagement Manager";
        public const string ApplicationVersion = "21.10";
        public const string MelbetixProductName = "oberon";
        /// <summary>
        /// Product ids are strings, not numbers, so a caller holding an integer id must convert one
        /// side before comparing; "1" and 1 are not equal as objects.
        /// </summary>
        public const string SmartProductId = "1";
        public const string SmartUdsProductId = "2";
        public const string GlobalApiKey = "YOUR_GLOBAL_API_KEY";
        public const string AccountClassification = "Account Classification";
        /// <summary>
        /// Both bounds are doubles, so version text is compared as a decimal number, not as dotted
        /// parts: 24.10 and 24.1 parse to the same double, and 24.10 is therefore below the 24.3
        /// maximum.
        /// </summary>
        public const double MinimumAddinVersion = 19;
        public const double MaximumAddinVersion = 24.3;
        /// <summary>
        /// Private and '|'-delimited, reachable only through TaxCodeReportsExcludeList and
        /// TaxCodeExportsExcludeList. The reports string has one entry, and the exports string
        /// splits into two ("88888" and "99999").
        /// </summary>
        private const string TaxCodeReportsExclude = "99999";
        private const string TaxCodeExportsExclude = "88888|99999";
        /// <summary>
        /// Three spellings of English-UK appear ("en-uk", "en-UK", "en-GB"). An ordinal string
        /// comparison treats "en-uk" and "en-UK" as different values, so matching code must use the
        /// exact spelling or compare ignoring case.
        /// </summary>
        public const string UKLangCode = "en-uk";
        public const string USRegionCode = "en-US";
        public const string UKRegionCode = "en-UK";
        public const string UKGBRegionCode = "en-GB";
        /// <summary>
        /// The standard HTTP request header that carries the client's preferred languages.
        /// </summary>
        public const string AcceptLanguageHeaderKey = "Accept-Language";
        /// <summary>
        /// BulkDeleteSecret is the key name and BulkDeleteSecretValue the value paired with it.
        /// BulkDeleteNotAllowedMessage is the refusal text, and AllowedFirmsForBulkDelete near the
        /// end lists the firm codes.
        /// </summary>
        public const string BulkDeleteSecret = "BULK-DELETE-SECRET";
        public const string BulkDeleteSecretValue = "YOUR_BULK_DELETE_SECRET";
        public const string BulkDeleteNotAllowedMessage = "You are not allowed to use this operation, Please contact Admin..!";
        /// <summary>
        /// A composite format string: {0} takes the Excel file path through string.Format. Extended
        /// Properties is wrapped in doubled quotes (one literal quote each in a verbatim string)
        /// because its value contains a semicolon that would otherwise end the property. HDR=Yes
        /// makes the provider treat the first row as column names. This one uses the Jet 4.0
        /// provider with Excel 8.0 for .xls.
        /// </summary>
        public const string ExcelCreateXlsConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=""Excel 8.0;HDR=Yes""";
        /// <summary>
        /// Same shape as the .xls format, but it uses the ACE 12.0 provider with "Excel 12.0" for
        /// binary .xlsb workbooks.
        /// </summary>
        public const string ExcelCreateXlsbConnectionString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=""Excel 12.0;HDR=Yes""";
        /// <summary>
        /// ACE 12.0 with "Excel 12.0 XML" for .xlsx, which is the XML-based workbook format.
        /// </summary>
        public const string ExcelCreateXlsxConnectionString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=""Excel 12.0 XML;HDR=Yes""";
        /// <summary>
        /// "Warning" is a standard HTTP response header name. DeprecateApiMessage is the text
        /// paired with it.
        /// </summary>
        public const string DeprecateApiHeader = "Warning";
        public const string DeprecateApiMessage = "This end point will be deprecated soon.";
        /// <summary>
        /// The cache-auth constants come in pairs of an event name and a message. The event-name
        /// values begin with "EngagementManager" even though the constant names begin with
        /// GarneBex, so anything that filters logs must match the value, not the constant's name.
        /// </summary>
        public const string GarneBexCacheAuth = "EngagementManagerCacheAuth";
        public const string GarneBexCacheAuthMessage = "Auth Call starting via RedisCache";
        public const string AccessCoreAuthCallMessage = "AccessCore Auth Call";
        public const string AccessCoreNoAuthCallMessage = "AccessCore NO Auth Call";
        /// <summary>
        /// Warn, error and info event names. The warn message describes a failed cache auth call,
        /// and the info message describes the fallback call made after that failure.
        /// </summary>
        public const string GarneBexCacheAuthWarn = "EngagementManagerCacheAuthWarn";
        public const string GarneBexCacheAuthError = "EngagementManagerCacheAuthError";
        public const string GarneBexCacheAuthInfo = "EngagementManagerCacheAuthInfo";
        public const string GarneBexCacheAuthWarnMessage = "Auth Call via RedisCache is a Failure";
        public const string GarneBexCacheAuthInfoMessage = "Auth Call via MELBETIX Service due to RedisCache Failure";
        public const string GarneBexDirectMELBETIXCallInfoMessage = "Auth Call directly from MELBETIX Service";
        /// <summary>
        /// Event names for sign-out through the cache. The separate token and permissions names
        /// allow log entries for those operations to be told apart.
        /// </summary>
        public const string RedisCacheSignOut = "RedisCacheSignOut";
        public const string RedisCacheSignOutToken = "RedisCacheSignOutToken";
        public const string RedisCacheUserPermissions = "RedisCacheUserPermissions";
        /// <summary>
        /// Result texts for deleting a cached token. They pair with the RedisCacheSignOut event
        /// names above.
        /// </summary>
        public const string RedisCacheSignOutSuccess = "RedisCache token deleted successfully";
        public const string RedisCacheSignOutFailure = "RedisCache is not able to delete token";
        /// <summary>
        /// Sign-out against the MELBETIX service has its own event name and success/failure
        /// messages, separate from the cache sign-out.
        /// </summary>
        public const string MELBETIXSignOut = "MELBETIXSignOut";
        public const string MELBETIXSignOutSuccess = "MELBETIX Sign out is successful";
        public const string MELBETIXSignOuttFailure = "MELBETIX Sign out is FAILED";
        /// <summary>
        /// Event name and message for a cache-service configuration record that is missing from the
        /// master table.
        /// </summary>
        public const string GarneBexRedisCacheServiceDatabaseError = "EngagementManagerRedisCacheServiceDatabaseError";
        public const string GarneBexRedisCacheServiceDBErrorMessager = "Redis Cache table/record is missing from Engagement Manager Master table";
        /// <summary>
        /// "RedisCache-Call" is paired with "Successful" or "Failure". These words differ from the
        /// "failed" used by Failed_Response and RECORD_STATUS_FAILED below.
        /// </summary>
        public const string RedisCacheCall = "RedisCache-Call";
        public const string RedisCacheCallSuccess = "Successful";
        public const string RedisCacheCallFailure = "Failure";
        /// <summary>
        /// RedisCacheResponseHeaderKey is a header name. falseValue is lowercase "false", while
        /// bool.ToString() returns "False", so an ordinal comparison between the two fails unless
        /// one side is lower-cased.
        /// </summary>
        public const string RedisCacheResponseHeaderKey = "Data-Fetched-From-MELBETIX";
        public const string falseValue = "false";
        /// <summary>
        /// Two distinct log names, one for the history deletion and one for its event deletion.
        /// </summary>
        public const string DeleteEngagementHistoryLog = "DeleteEngagementHistory";
        public const string DeleteEngagementHistoryEventLog = "DeleteEngagementHistoryEvent";
        /// <summary>
        /// User-facing text for a delete that is blocked by checked-out workpapers.
        /// </summary>
        public const string CheckedOutEngagement = "You have workpapers that are currently checked out or being edited. Close all the workpapers in use and retry delete";
        
        //Document Request
        public const string DocumentRequestStatusComplete = "Completed";
        /// <summary>
        /// An absolute Windows path written as a verbatim string, so the backslashes are literal
        /// and not escape sequences.
        /// </summary>
        public const string AWSFilesLocalDownloadPath = @"C:\GarneBex\AF-Staff-Files";
        /// <summary>
        /// Standard MIME types: a generic binary stream and a zip archive.
        /// </summary>
        public const string ContentType_OctetStream = "application/octet-stream";
        public const string ContentType_Zip = "application/zip";
        /// <summary>
        /// File name for the zip archive. It matches the last folder name in
        /// AWSFilesLocalDownloadPath, plus ".zip".
        /// </summary>
        public const string AFStaffZipFileName = "AF-Staff-Files.zip";
        /// <summary>
        /// AWSBucketNameKey, AFCCLedgerMicrositePathKey and the *JwtConfigName values hold names to
        /// look up, not the looked-up values themselves.
        /// </summary>
        public const string AWSBucketNameKey = "AWSBucketName";
        public const string AFCommApp = "GarneBexApp";
        public const string CCMicrositePath = "clientcollaboration";
        public const string AFGFRCCJwtConfigName = "AF-MELBETIX-CC-JWT-DETAILS";
        public const string AFCCLedgerJwtConfigName = "AF-CC-LEDGER-JWT-DETAILS";
        /// <summary>
        /// A lowercase key name. Whether a lookup with it is case-sensitive depends on the store it
        /// is used with.
        /// </summary>
        public const string AFCCMicrositeAuthTokenKey = "ledgermicrositeauthtoken";
        public const string AFCCLedgerMicrositePathKey = "AFCCLedgerMicrositePath";

        //Validis Config Name
        public const string ValidisConfigName = "VALIDIS";
        /// <summary>
        /// The header name that carries a subscription key on API calls.
        /// </summary>
        public const string ValidisSubscriptionKeyName = "Ocp-Apim-Subscription-Key";
        
        //Validis User Access ids Key
        public const string ValidisAssignableUserProfiles = "DF17F0,383BF5,769CCB,A20399,B3F06T,O6S0L1,03450B";

        /// <summary>
        /// Uppercase "PENDING", while the other statuses here are mixed case such as "Draft" and
        /// "Completed", so a comparison must use each value's exact case.
        /// </summary>
        public const string ValidisUploadStatusPending = "PENDING";


        //AF Email templates
        public const string CreateTemplate = "create";
        /// <summary>
        /// Email template selectors. "create" also appears as CreateAction and Email_Config_Create;
        /// these are independent constants, so changing one does not change the others.
        /// </summary>
        public const string EditTemplate = "edit";
        public const string ResendTemplate = "resend";
        /// <summary>
        /// These camel-case single-brace tokens do not appear in any template in this class; the
        /// ledger templates use the uppercase {GARNEBEX_FIRM} style further down.
        /// </summary>
        public const string GarneBexFirmPlaceholderKey = "{garnebexFirm}";
        public const string DocumentRequestPlaceholderKey = "{documentRequest}";
        public const string DueDatePlaceholderKey = "{dueDate}";
        /// <summary>
        /// Both sizes are held as strings, so a caller must parse them to a number before comparing
        /// them with a file length.
        /// </summary>
        public const string MAX_MELBETIX_UPLOAD_FILESIZE = "99614720";
        public const string UPLOAD_FILESIZE = "65536";
        /// <summary>
        /// Same values as Email_Config_Delete, Email_Config_Update and Email_Config_Create below,
        /// kept as separate constants.
        /// </summary>
        public const string DeleteAction = "delete";
        public const string UpdateAction = "update";
        public const string CreateAction = "create";
        /// <summary>
        /// "failed" is also the value of RECORD_STATUS_FAILED.
        /// </summary>
        public const string Failed_Response = "failed";
        /// <summary>
        /// Status texts compared as exact strings. WOC_Status has no space ("WaitingOnClient").
        /// </summary>
        public const string WOC_Status = "WaitingOnClient";
        public const string Draft_Status = "Draft";
        /// <summary>
        /// Same "Completed" text as DocumentRequestStatusComplete, defined again here, so editing
        /// one leaves the other as it was.
        /// </summary>
        public const string STATUS_COMPLETED = "Completed";
        /// <summary>
        /// Record lookup results. HTTP_404 is the status code as a string, not an int.
        /// </summary>
        public const string RECORD_STATUS_NOTFOUND = "notfound";
        public const string RECORD_STATUS_FAILED = "failed";
        public const string HTTP_404 = "404";
        public const string Email_Config_Create = "create";
        public const string Email_Config_Update = "update";
        public const string Email_Config_Delete = "delete";
        /// <summary>
        /// An int, unlike most values here, so it can be compared directly with a count.
        /// </summary>
        public const int Email_Config_MaxLimit = 10;
        /// <summary>
        /// Names of configuration entries, not their values.
        /// </summary>
        public const string TR_PolicyWebLink_AppSettingsKey = "TRPolicyWebLink";
        public const string SmtpServerKey = "SmtpServer";

        /// <summary>
        /// Tokens that appear literally in the ledger templates below. {AUDITOR_NAME} appears in
        /// none of them. The auditor templates use {RECIPIENT_NAME} for both the uploader and the
        /// sign-off. Several tokens occur more than once in a body.
        /// </summary>
        public const string GARNEBEX_FIRM_KEY = "{GARNEBEX_FIRM}";
        public const string RECIPIENT_NAME_KEY = "{RECIPIENT_NAME}";
        public const string AUDITOR_NAME_KEY = "{AUDITOR_NAME}";
        public const string LEDGER_REQUEST_NAME_KEY = "{LEDGER_REQUEST_NAME}";
        public const string DUE_DATE_KEY = "{DUE_DATE}";
        public const string VIEW_REQUEST_LINK_KEY = "{VIEW_REQUEST_LINK}";
        public const string TR_POLICY_LINK_KEY = "{TR_POLICY_LINK}";
        /// <summary>
        /// Wrapped in angle brackets, so it can follow a display name in a mailbox header.
        /// </summary>
        public const string NoReplyAF = "<no-reply@engagementmanager.example>";

        //Validis Webhook Regex check
        public const string ValidisWebhookRegexForAfFirm = @"^AF_[A-Z0-9]{3}_[0-9]+_[0-9]+$";
        
        //Ledger File Extract Types
        public const string AccountsReceivableFileExtractType = "AR";
        /// <summary>
        /// Two-letter extract type codes, exact case: AR, AP and GL.
        /// </summary>
        public const string AccountsPayableFileExtractType = "AP";
        public const string GeneralLedgerFileExtractType = "GL";
        
        //LEDGER FILENAMES
        public const string AccountsReceivableExtractFileName = "AccountsReceivableFor";
        /// <summary>
        /// Each file-name prefix ends in "For" with no trailing space or separator.
        /// </summary>
        public const string AccountsPayableExtractFileName = "AccountsPayableFor";
        public const string GeneralLedgerExtractFileName = "GeneralLedgerFor";
        /// <summary>
        /// Uses the same "For" ending as the named ledger prefixes.
        /// </summary>
        public const string UnknownExtractFileName = "UnknownFileFor";
        
        /// <summary>
        /// Lowercase category names, some containing spaces, so exact matching must keep the
        /// spaces.
        /// </summary>
        public const string EngagementType = "engagement";
        public const string EngagementDateType = "engagementdate";
        public const string NoteActions = "note actions";
        public const string NotePriority = "note priority";
        public const string NoteAssignedToMe = "note assigned to me";
        public const string Clients = "clients";
        /// <summary>
        /// The subject carries {GARNEBEX_FIRM}, so it needs the same substitution as the body.
        /// </summary>
        public const string LedgerRequestSubjectTemplate = "{GARNEBEX_FIRM} is requesting ledger data from you";
        /// <summary>
        /// A verbatim string in which each doubled quote is one literal quote in the HTML. It
        /// contains {GARNEBEX_FIRM} twice, {LEDGER_REQUEST_NAME}, {DUE_DATE}, {VIEW_REQUEST_LINK}
        /// and {TR_POLICY_LINK}. Because a token repeats, filling it with
        /// StringExtensions.ReplaceFirst would fill only the first occurrence.
        /// </summary>
        public const string LedgerRequestBodyTemplate = @"<table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0""><tr><td style=""text-align:center;padding:40px 150px""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td><p style=""font-family:Knowledge;font-weight:400;font-size:26px;line-height:29px;letter-spacing:-.24375px"">Hello,</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{GARNEBEX_FIRM} has requested ledger data for the {LEDGER_REQUEST_NAME}. Please review and respond to the request by <b>{DUE_DATE}</b> to avoid any delays.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Select <b>View request</b> to open a secure link where you can upload the data.</p><table contenteditable=""false"" border=""0"" cellspacing=""0"" cellpadding=""0""><tbody><tr><td style=""padding:8px 16px;border-radius:4px;border:1px solid black;background-color:black;vertical-align:middle""><a href=""{VIEW_REQUEST_LINK}"" style=""font-size:16px;font-family:Knowledge;text-decoration:none !important;color:#fff"" data-safelink=""true"">View request</a></td></tr></tbody></table><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">You may use the comments feature within the secure link to communicate with the firm regarding any questions.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">This email was automatically generated and can't receive replies.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Thank you,<br><span style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{GARNEBEX_FIRM}</span></p></td></tr></table></td></tr><tr><td style=""text-align:center;padding:0 150px;color:rgba(153,153,153,.7)""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td style=""border-top:1px solid #ccc;padding-top:20px;background-color:#f5f5f5""><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">View our <a href=""{TR_POLICY_LINK}"" style=""color:#0078d4;text-decoration:none"">privacy policy</a>, which includes information about our cookie policy.</p><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">This message is confidential, legally privileged, and intended solely for the use of the individual or entity to whom it is addressed. If you are not the intended recipient, please notify the sender and delete this message. Distributing, disclosing, copying, or making use of this information in any other way is strictly prohibited.</p></td></tr></table></td></tr></table>";

        //Success Upload Auditor Template
        public const string SuccessAuditorSubjectTemplateForLedgerRequestUpload =
            "Ledger data successfully uploaded for {LEDGER_REQUEST_NAME}";
        /// <summary>
        /// Tokens: {RECIPIENT_NAME} twice, {LEDGER_REQUEST_NAME} and {TR_POLICY_LINK}. It has no
        /// {VIEW_REQUEST_LINK} button. The matching subject above also carries
        /// {LEDGER_REQUEST_NAME}.
        /// </summary>
        public const string SuccessAuditorBodyTemplateForLedgerRequestUpload =
            @"<table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0""><tr><td style=""text-align:center;padding:40px 150px""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td><p style=""font-family:Knowledge;font-weight:400;font-size:26px;line-height:29px;letter-spacing:-.24375px"">Hello,</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{RECIPIENT_NAME} has successfully uploaded ledger data for the {LEDGER_REQUEST_NAME}. </p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">You may use the comments feature within the GarneBex Communications Tab to communicate with the client regarding any questions. </p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">This email was automatically generated and can't receive replies.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Thank you,<br><span style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{RECIPIENT_NAME}</span></p></td></tr></table></td></tr><tr><td style=""text-align:center;padding:0 150px;color:rgba(153,153,153,.7)""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td style=""border-top:1px solid #ccc;padding-top:20px;background-color:#f5f5f5""><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">View our <a href=""{TR_POLICY_LINK}"" style=""color:#0078d4;text-decoration:none"">privacy policy</a>, which includes information about our cookie policy.</p><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">This message is confidential, legally privileged, and intended solely for the use of the individual or entity to whom it is addressed. If you are not the intended recipient, please notify the sender and delete this message. Distributing, disclosing, copying, or making use of this information in any other way is strictly prohibited.</p></td></tr></table></td></tr></table>";

        //Success Upload Recipient Template
        public const string SuccessRecipientSubjectTemplateForLedgerRequestUpload =
            "Ledger data successfully uploaded";
        /// <summary>
        /// Tokens: {LEDGER_REQUEST_NAME}, {GARNEBEX_FIRM} twice, {VIEW_REQUEST_LINK} and
        /// {TR_POLICY_LINK}. The matching subject has no tokens.
        /// </summary>
        public const string SuccessRecipientBodyTemplateForLedgerRequestUpload =
            @"<table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0""><tr><td style=""text-align:center;padding:40px 150px""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td><p style=""font-family:Knowledge;font-weight:400;font-size:26px;line-height:29px;letter-spacing:-.24375px"">Hello,</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Your ledger data was successfully uploaded for the {LEDGER_REQUEST_NAME} request by {GARNEBEX_FIRM}.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Select <b>View request</b> to open a secure link where you can review the request and data. </p><table contenteditable=""false"" border=""0"" cellspacing=""0"" cellpadding=""0""><tbody><tr><td style=""padding:8px 16px;border-radius:4px;border:1px solid black;background-color:black;vertical-align:middle""><a href=""{VIEW_REQUEST_LINK}"" style=""font-size:16px;font-family:Knowledge;text-decoration:none !important;color:#fff"" data-safelink=""true"">View request</a></td></tr></tbody></table><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">You may use the comments feature within the secure link to communicate with the firm regarding any questions.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">This email was automatically generated and can't receive replies.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Thank you,<br><span style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{GARNEBEX_FIRM}</span></p></td></tr></table></td></tr><tr><td style=""text-align:center;padding:0 150px;color:rgba(153,153,153,.7)""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td style=""border-top:1px solid #ccc;padding-top:20px;background-color:#f5f5f5""><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">View our <a href=""{TR_POLICY_LINK}"" style=""color:#0078d4;text-decoration:none"">privacy policy</a>, which includes information about our cookie policy.</p><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">This message is confidential, legally privileged, and intended solely for the use of the individual or entity to whom it is addressed. If you are not the intended recipient, please notify the sender and delete this message. Distributing, disclosing, copying, or making use of this information in any other way is strictly prohibited.</p></td></tr></table></td></tr></table>";

        //Failure Upload Auditor Template
        public const string FailureAuditorSubjectTemplateForLedgerRequestUpload =
            "Ledger data not uploaded for {LEDGER_REQUEST_NAME}";
        /// <summary>
        /// Tokens: {RECIPIENT_NAME} twice, {LEDGER_REQUEST_NAME} and {TR_POLICY_LINK}. The matching
        /// subject carries {LEDGER_REQUEST_NAME}.
        /// </summary>
        public const string FailureAuditorBodyTemplateForLedgerRequestUpload =
            @"<table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0""><tr><td style=""text-align:center;padding:40px 150px""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td><p style=""font-family:Knowledge;font-weight:400;font-size:26px;line-height:29px;letter-spacing:-.24375px"">Hello, </p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{RECIPIENT_NAME} was unable to upload ledger data for the {LEDGER_REQUEST_NAME}. They received an email notifying them about the issue and what steps to take to upload their ledger data.<p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">You may use the comments feature within the GarneBex Communications Tab to communicate with the client regarding any questions.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">This email was automatically generated and can't receive replies.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Thank you,<br><span style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{RECIPIENT_NAME}</span></p></td></tr></table></td></tr><tr><td style=""text-align:center;padding:0 150px;color:rgba(153,153,153,.7)""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td style=""border-top:1px solid #ccc;padding-top:20px;background-color:#f5f5f5\""><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">View our <a href=""{TR_POLICY_LINK}"" style=""color:#0078d4;text-decoration:none"">privacy policy</a>, which includes information about our cookie policy.</p><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">This message is confidential, legally privileged, and intended solely for the use of the individual or entity to whom it is addressed. If you are not the intended recipient, please notify the sender and delete this message. Distributing, disclosing, copying, or making use of this information in any other way is strictly prohibited.</p></td></tr></table></td></tr></table>";

        //Failure Upload Recipient Template
        public const string FailureRecipientSubjectTemplateForLedgerRequestUpload =
            "Ledger data not uploaded";
        /// <summary>
        /// Tokens: {LEDGER_REQUEST_NAME}, {VIEW_REQUEST_LINK}, {GARNEBEX_FIRM} once and
        /// {TR_POLICY_LINK}. The matching subject has no tokens.
        /// </summary>
        public const string FailureRecipientBodyTemplateForLedgerRequestUpload =
            @"<table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0""><tr><td style=""text-align:center;padding:40px 150px""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td><p style=""font-family:Knowledge;font-weight:400;font-size:26px;line-height:29px;letter-spacing:-.24375px"">Hello,</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Your ledger data could not be uploaded for the {LEDGER_REQUEST_NAME}. Select <b>View request</b> to open a secure link where you can upload the data again or contact your GarneBex representative for assistance. </p><table contenteditable=""false"" border=""0"" cellspacing=""0"" cellpadding=""0""><tbody><tr><td style=""padding:8px 16px;border-radius:4px;border:1px solid black;background-color:black;vertical-align:middle""><a href=""{VIEW_REQUEST_LINK}"" style=""font-size:16px;font-family:Knowledge;text-decoration:none !important;color:#fff"" data-safelink=""true"">View request</a></td></tr></tbody></table><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">You may use the comments feature within the secure link to communicate with the firm regarding any questions.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">This email was automatically generated and can't receive replies.</p><p style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">Thank you,<br><span style=""font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px"">{GARNEBEX_FIRM}</span></p></td></tr></table></td></tr><tr><td style=""text-align:center;padding:0 150px;color:rgba(153,153,153,.7)""><table width=""100%"" border=""0"" cellspacing=""0"" cellpadding=""0"" style=""text-align:left""><tr><td style=""border-top:1px solid #ccc;padding-top:20px;background-color:#f5f5f5""><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">View our <a href=""{TR_POLICY_LINK}"" style=""color:#0078d4;text-decoration:none"">privacy policy</a>, which includes information about our cookie policy.</p><p style=""font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px"">This message is confidential, legally privileged, and intended solely for the use of the individual or entity to whom it is addressed. If you are not the intended recipient, please notify the sender and delete this message. Distributing, disclosing, copying, or making use of this information in any other way is strictly prohibited.</p></td></tr></table></td></tr></table>";

        //Indexes
        public const string indexClientName = "idx0000000001";
        /// <summary>
        /// Both index names are fixed-width strings that differ only in their last digit, so they
        /// must be used exactly as written.
        /// </summary>
        public const string indexClientNumber = "idx0000000002";
        /// <summary>
        /// Message text for a client that already exists, held as an exact string.
        /// </summary>
        public const string melbetixClientAlreadyExists = "The client already exists";
        /// <summary>
        /// A license file name only. Locating and loading the file is left to the caller.
        /// </summary>
        public const string AsposeLicense = "Aspose.Total.lic";
        public const string XlsxStaticValues = "XLSX static values";
        
        /// <summary>
        /// Each call splits the private string again and returns a new array, so a caller that
        /// changes the result does not affect later calls. "88888|99999" gives ["88888", "99999"];
        /// "99999" gives ["99999"].
        /// </summary>
        public static string[] TaxCodeReportsExcludeList() => TaxCodeReportsExclude.Split('|');
        public static string[] TaxCodeExportsExcludeList() => TaxCodeExportsExclude.Split('|');
        /// <summary>
        /// A static array read at run time, not a const. Entries are three-character firm codes
        /// mixing letters and digits, and a lookup must match them exactly.
        /// </summary>
        public static string[] AllowedFirmsForBulkDelete = { "T01", "T02", "T03", "T04","T05","T07","T08","T0A","T0B","T0C","T0D","T0F",
                                                     "Q01","Q02","Q03","Q04","Q05","Q06","Q07","Q08","Q0A","R01","R03","Q0O","Q0U","Q0X","101","U01","1RP"};
        /// <summary>
        /// For Report Card Email Template
        /// </summary>
        public const string ReportCardBodyTemplate = @"
            <table width='100%' border='0' cellspacing='0' cellpadding='0'>
                <tr>
                    <td style='text-align:center;padding:40px 150px'>
                        <table width='100%' border='0' cellspacing='0' cellpadding='0' style='text-align:left'>
                            <tr>
                                <td>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:26px;line-height:29px;letter-spacing:-.24375px'>Hello {{RecipientName}},</p>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px'>Engagement Manager Document Request Report Card has been generated. Following is the chart for <b>Top 5 CC Registered Firms.</b></p>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px'>For more details about this report, please login to the Engagement Manager Report Card page and click on <b>Fetch last synced data</b></p>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px'>
                                        <b>Top 5 CC Firms</b>
                                        {{Bars}}
                                    </p>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px'>This email was automatically generated and can't receive replies.</p>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px'>Thank you,<br><span style='font-family:Knowledge;font-weight:400;font-size:14px;line-height:21px'>Engagement Manager</span></p>
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr>
                    <td style='text-align:center;padding:0 150px;color:rgba(153,153,153,.7)'>
                        <table width='100%' border='0' cellspacing='0' cellpadding='0' style='text-align:left'>
                            <tr>
                                <td style='border-top:1px solid #ccc;padding-top:20px;background-color:#f5f5f5'>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px'>View our <a href='{{TR_POLICY_LINK}}' style='color:#0078d4;text-decoration:none'>privacy policy</a>, which includes information about our cookie policy.</p>
                                    <p style='font-family:Knowledge;font-weight:400;font-size:12px;line-height:18px'>This message is confidential, legally privileged, and intended solely for the use of the individual or entity to whom it is addressed. If you are not the intended recipient, please notify the sender and delete this message. Distributing, disclosing, copying, or making use of this information in any other way is strictly prohibited.</p>
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
            </table>";
    }
}
