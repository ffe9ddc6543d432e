/*
 * Holds one shared set of base addresses and turns them into absolute Uri objects for the main
 * website, several REST and API services and page routes of other web applications. Startup code
 * calls Load on the shared Instance; most Generate methods then read a stored base on every call
 * and join a path or query onto it. Before Load, or with a base left empty, the joined string has
 * no scheme or host, such as '/x', instead of a web address. The relative-path builders share one
 * pattern: strip leading slashes, then insert exactly one slash after the base. Static helpers
 * encode and decode text and split query strings, and they do not depend on loaded state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarneBex.Resources.Extensions;

namespace GarneBex.Presenters.Web
{
	public class UrlBuilder
	{
		/// <summary>
		/// Backing field for Instance; stays null until the first read of Instance creates the
		/// object.
		/// </summary>
		private static UrlBuilder _urlBuilder;

		/// <summary>
		/// Creates the single object on first access and returns that same object afterwards; the
		/// private constructor keeps other code from creating more.
		/// </summary>
		public static UrlBuilder Instance => _urlBuilder ?? (_urlBuilder = new UrlBuilder());

		/// <summary>
		/// Set to true only at the end of the full Load overload, which the short overload also
		/// reaches; no method in this class reads it, so Generate calls do not check it.
		/// </summary>
		public bool IsLoaded { get; private set; }

		/// <summary>
		/// Each base property is null until Load assigns it, and Generate methods read these
		/// properties on every call rather than caching built Uri objects.
		/// </summary>
		public string BaseWebsiteUrl { get; private set; }
		public string BaseRestServicesUrl { get; private set; }
		public string BaseAppServicesUrl { get; private set; }
		public string BaseMelbetixWebsiteUrl { get; private set; }
		public string BaseMelbetixRestServicesUrl { get; private set; }
		public string BaseSmartWebsiteUrl { get; private set; }
		public string BaseSmartRestServicesUrl { get; private set; }
		public string BaseGoSystemTaxWebsiteUrl { get; private set; }
		public string BaseInfloWebsiteUrl { get; private set; }
		public string BaseInfloRestServicesUrl { get; private set; }
		public string BaseInfloAuthenticationUrl { get; private set; }
		public string BaseApigeeRestServicesUrl { get; private set; }
		/// <summary>
		/// This property and the three others with public setters can be replaced after Load
		/// without changing IsLoaded.
		/// </summary>
		public string BaseClientCollaborationApigeeUrl { get; set; }
		public string BaseGarneBexRedisCacheServiceUri { get; set; }
		public string BaseApigeeAuthenticationUrl { get; private set; }
		public string BaseValidisWebServicesUrl { get; set; }
        public string BaseConfirmationUrl { get; private set; }
        public string BaseMELBETIXApiUrl { get; private set; }
        public string BaseMELBETIXMemberServiceApi { get; private set; }
 
        public string BaseMELBETIXFirmFlowApiUrl { get; set; }

        /// <summary>
        /// Rebuilt from BaseWebsiteUrl on every read, so it follows the latest Load; before Load
        /// the base is null and the string is only '/Session/WindowSessionEnded'.
        /// </summary>
        public Uri WindowSessionEndedUri => new Uri($"{BaseWebsiteUrl}/Session/WindowSessionEnded");

        private UrlBuilder() { }

        /// <summary>
        /// Encodes an incoming string value using a URL-friendly Base-64 algorithm.
        /// </summary>
        /// <param name="value">Value to encode</param>
        /// <returns>Encoded value</returns>
		public static string Base64Encode(string value)
		{
			return value.Base64UrlEncode();
		}

        // Decodes a previously-encoded Base-64 value into a string
		public static string Base64Decode(string value)
		{
			return value.Base64UrlDecode();
		}

		/// <summary>
		/// Converts a value to it's hex-digit representation
		/// </summary>
		/// <param name="value">The item to convert</param>
		/// <param name="separator">Used to separate the digits</param>
		public static string HexDigitEncode(string value, string separator = "")
		{
			// Wraps ConvertStringToHexDigits; separator defaults to empty, and HexDigitDecode
			// needs the same separator to read the output back.
			return value.ConvertStringToHexDigits(separator);
		}

		/// <summary>
		/// Converts a hex-digit value to it's string representation
		/// </summary>
		/// <param name="value">The item to convert</param>
		/// <param name="separator">Separator characters found in the value</param>
		public static string HexDigitDecode(string value, string separator = "")
		{
			return value.ConvertHexDigitsToString(separator);
		}

        // Converts query string values into a hash table
		public static Dictionary<string, string> ParseValues(string query)
		{
			// Every call returns a new dictionary, which is empty when query is null or empty.
			Dictionary<string, string> valueList = new Dictionary<string, string>();

			if (!string.IsNullOrEmpty(query))
			{
				// TrimStart removes every leading '?' or '#' in any mix, so '?#a=1' and 'a=1'
				// parse alike; the rest is split on '&', and empty segments are kept.
				foreach (string item in query.TrimStart(new[] { '?', '#' }).Split('&'))
				{
					if (item.Contains("="))
					{
						// Only pair[0] is read as the key and pair[1] as the value, each
						// percent-decoded with Uri.UnescapeDataString, which keeps '+' as a
						// literal plus rather than turning it into a space.
						List<string> pair = item.SplitByCount("=", 2).ToList();
						string key = Uri.UnescapeDataString(pair[0]);
						string value = Uri.UnescapeDataString(pair[1]);

						// Indexer assignment lets a repeated key keep its last value, so 'a=1&a=2'
						// yields a = "2".
						valueList[key] = value;
					}
					else
					{
						// A flag-style segment such as 'debug' becomes a key with an empty value,
						// and its text is stored without unescaping; an empty segment from '&&'
						// adds the key "".
						valueList[item] = string.Empty;
					}
				}
			}

			return valueList;
		}

        // Loads a list of URL values used to construct various web resources

        public void Load(
            string baseWebsiteUrl,
            string baseRestServicesUrl,
            string baseMelbetixWebsiteUrl,
            string baseMelbetixRestServicesUrl)
        {
            // Fills the two website and two REST bases and passes string.Empty for every other
            // base, so builders that use those bases return paths without a host.
            Load(
                baseWebsiteUrl,
                baseRestServicesUrl,
                string.Empty,
                baseMelbetixWebsiteUrl,
                baseMelbetixRestServicesUrl,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
                string.Empty);
        }

		/// <summary>
		/// All arguments are strings matched by position, so swapping two still compiles. The order
		/// differs from the property declarations; for example baseGoSystemTaxWebsiteUrl is
		/// fourteenth. Values are stored exactly as given.
		/// </summary>
		public void Load(
			string baseWebsiteUrl,
			string baseRestServicesUrl,
			string baseAppServicesUrl,
			string baseMelbetixWebsiteUrl,
			string baseMelbetixRestServicesUrl,
			string baseSmartWebsiteUrl,
			string baseSmartRestServicesUrl,
            string baseInfloWebsiteUrl,
            string baseInfloRestServicesUrl,
            string baseInfloAuthenticationUrl,
            string baseApigeeRestServicesUrl,
            string baseApigeeAuthenticationUrl,
            string baseConfirmationUrl,
            string baseGoSystemTaxWebsiteUrl,
            string baseMELBETIXApiUrl,
            string baseClientCollaborationApigeeUrl,
            string baseMELBETIXMemberServiceApi,
			string baseGarneBexRedisCacheServiceUri,
            string baseValidisWebServicesUrl,
            string baseMELBETIXFirmFlowApiUrl)
		{
			BaseWebsiteUrl = baseWebsiteUrl;
			BaseRestServicesUrl = baseRestServicesUrl;
			BaseAppServicesUrl = baseAppServicesUrl;
			BaseMelbetixWebsiteUrl = baseMelbetixWebsiteUrl;
			BaseMelbetixRestServicesUrl = baseMelbetixRestServicesUrl;
			BaseSmartWebsiteUrl = baseSmartWebsiteUrl;
			BaseSmartRestServicesUrl = baseSmartRestServicesUrl;
			BaseGoSystemTaxWebsiteUrl = baseGoSystemTaxWebsiteUrl;
            BaseInfloWebsiteUrl = baseInfloWebsiteUrl;
            BaseInfloRestServicesUrl = baseInfloRestServicesUrl;
            BaseInfloAuthenticationUrl = baseInfloAuthenticationUrl;
		    BaseApigeeRestServicesUrl = baseApigeeRestServicesUrl;
            BaseApigeeAuthenticationUrl = baseApigeeAuthenticationUrl;
            BaseConfirmationUrl = baseConfirmationUrl;
		    BaseMELBETIXApiUrl = baseMELBETIXApiUrl;
            BaseClientCollaborationApigeeUrl = baseClientCollaborationApigeeUrl;
            BaseMELBETIXMemberServiceApi = baseMELBETIXMemberServiceApi;
			BaseGarneBexRedisCacheServiceUri = baseGarneBexRedisCacheServiceUri;
		    BaseValidisWebServicesUrl = baseValidisWebServicesUrl;
            BaseMELBETIXFirmFlowApiUrl = baseMELBETIXFirmFlowApiUrl;
			// Set only after every base has been assigned.
			IsLoaded = true;
		}

    // Constructs Uri's for various parts of the AF Web Site
    public Uri GenerateRestUri(string relativeUrl)
		{
			// Leading slashes are removed so that the single slash inserted below is the only
			// separator; TrimStart strips all of them, so '//v1/items' becomes 'v1/items'.
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

            return new Uri($"{BaseRestServicesUrl}/{relativeUrl}");
		}

		/// <summary>
		/// Same trim-and-join steps as GenerateRestUri, applied to BaseAppServicesUrl, which the
		/// four-argument Load sets to empty.
		/// </summary>
		public Uri GenerateAppUri(string relativeUrl)
		{
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

			return new Uri($"{BaseAppServicesUrl}/{relativeUrl}");
		}

		/// <summary>
		/// Same join as GenerateRestUri; each single-argument Generate...Uri(relativeUrl) builder
		/// below repeats it against its own base property.
		/// </summary>
		public Uri GenerateMelbetixRestUri(string relativeUrl)
		{
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

            return new Uri($"{BaseMelbetixRestServicesUrl}/{relativeUrl}");
		}

		public Uri GenerateSmartRestUri(string relativeUrl)
		{
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

			return new Uri($"{BaseSmartRestServicesUrl}/{relativeUrl}");
		}

	    public Uri GenerateInfloRestUri(string relativeUrl)
	    {
	        if (!string.IsNullOrEmpty(relativeUrl))
	        {
	            if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
	            {
	                relativeUrl = relativeUrl.TrimStart('/');
	            }
	        }

	        return new Uri($"{BaseInfloRestServicesUrl}/{relativeUrl}");
	    }

	    public Uri GenerateApigeeRestUri(string relativeUrl)
		{
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

		    return new Uri($"{BaseApigeeRestServicesUrl}/{relativeUrl}");
		}

        public Uri GenerateClientCollaborationApigeeUri(string relativeUrl)
	    {
	        if (!string.IsNullOrEmpty(relativeUrl))
	        {
	            if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
	            {
	                relativeUrl = relativeUrl.TrimStart('/');
	            }
	        }

	        return new Uri($"{BaseClientCollaborationApigeeUrl}/{relativeUrl}");
	    }

		/// <summary>
		/// The join goes onto BaseGarneBexRedisCacheServiceUri, which has a public setter, so the
		/// result follows any value assigned after Load.
		/// </summary>
		public Uri GenerateGarneBexRedisCacheServiceUri(string relativeUrl)
		{
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

		    return new Uri($"{BaseGarneBexRedisCacheServiceUri}/{relativeUrl}");
		}
        public Uri GenerateValidisWebServicesUri(string relativeUrl)
		{
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

		    return new Uri($"{BaseValidisWebServicesUrl}/{relativeUrl}");
		}

	    public Uri GenerateInfloAuthenticationUri(string relativeUrl)
        {
            if (!string.IsNullOrEmpty(relativeUrl))
            {
                if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
                {
                    relativeUrl = relativeUrl.TrimStart('/');
                }
            }

            return new Uri($"{BaseInfloAuthenticationUrl}/{relativeUrl}");
        }

        /// <summary>
        /// Returns the stored base as it is; no slash or path is added, unlike the other service
        /// builders.
        /// </summary>
        public Uri GenerateApigeeAuthenticationUri()
        {
            return new Uri($"{BaseApigeeAuthenticationUrl}");
        }

        public Uri GenerateConfirmationUri(string relativeUrl)
	    {
	        if (!string.IsNullOrEmpty(relativeUrl))
	        {
	            if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
	            {
	                relativeUrl = relativeUrl.TrimStart('/');
	            }
	        }

	        return new Uri($"{BaseConfirmationUrl}/{relativeUrl}");
	    }

	    /// <summary>
	    /// Takes its base from the caller instead of loaded state, so it works before Load; baseUrl
	    /// follows the same no-trailing-slash rule as the stored bases.
	    /// </summary>
	    public Uri GenerateCallbackUri(string baseUrl, string relativeUrl)
		{
			if (!string.IsNullOrEmpty(relativeUrl))
			{
				if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
				{
					relativeUrl = relativeUrl.TrimStart('/');
				}
			}

		    return new Uri($"{baseUrl}/{relativeUrl}");
		}


		// Constructs URLs for various File Room resources
		public Uri GenerateNewPopupWindowUri(string windowId, bool windowless = false)
		{
		    // windowless appends the query 'mode=windowless', so windowId 'w1' gives
		    // '{BaseWebsiteUrl}/PopupWindow/w1?mode=windowless'; windowId is inserted without
		    // escaping.
		    if (windowless)
		    {
		        return new Uri($"{BaseWebsiteUrl}/PopupWindow/{windowId}?mode=windowless");
		    }

            return new Uri($"{BaseWebsiteUrl}/PopupWindow/{windowId}");
		}

		public Uri GenerateMelbetixDocViewUri(string urlSafeAuthorizationGuid, string documentId)
		{
            // Both values are inserted without escaping, so they must already be URL-safe; an '&'
            // inside documentId would start a new query parameter.
            return new Uri($"{BaseMelbetixWebsiteUrl}/docreadwrite.asp?ref=docview&docid={documentId}&vc=1&edit=true&sess={urlSafeAuthorizationGuid}");
		}

	    public Uri GenerateMelbetixEmailLinkUri(string drawerId, string documentId)
	    {
	        return new Uri($"{BaseMelbetixWebsiteUrl}/loginpage.asp?did={drawerId}&docid={documentId}");
	    }

		public Uri GenerateDocumentEditUri(string documentId)
		{
            return new Uri($"{BaseWebsiteUrl}/EditDocument/{documentId}");
		}

		public Uri GenerateMelbetixDocEditUri(string urlSafeAuthorizationGuid, string documentId)
		{
            return new Uri($"{BaseMelbetixWebsiteUrl}/editdocument.asp?docid={documentId}&sess={urlSafeAuthorizationGuid}");
		}

		public Uri GenerateMelbetixDocDownloadUri(string fileCabinet, string drawerId, string documentId, int documentVersion = 0)
		{
			// With the default documentVersion 0, the path ends in '/Version/0/Download'. This
			// builder uses the REST base, while the other document links here use a website base.
			return new Uri($"{BaseMelbetixRestServicesUrl}/DocumentManagement/FileCabinet/{fileCabinet}/Drawer/{drawerId}/Document/{documentId}/Version/{documentVersion}/Download");
		}

	    public Uri GenerateMelbetixResetPasswordUri()
	    {
	        return new Uri($"{BaseMelbetixWebsiteUrl}/resetpassword.asp");
	    }

	    public Uri GenerateDownloadLink(string fileName)
	    {
	        return new Uri($"{BaseWebsiteUrl}/Resource/Download/{fileName}");
	    }

		public Uri GenerateSmartSessionUri(string urlSafeSmartUdsToken)
		{
			// Everything after '#' is the URI fragment, so the browser does not send the token to
			// the server in the page request.
			return new Uri($"{BaseSmartWebsiteUrl}/smart/session-start/#/2/{urlSafeSmartUdsToken}");
		}

	    public Uri GenerateSmartEngagementUri(int binderId)
	    {
	        return new Uri($"{BaseSmartWebsiteUrl}/smart/engagement-setup/#/1/{binderId}");
	    }

		/// <summary>
		/// Creates an CPE Template based off the given binderId
		/// </summary>
	    public Uri GenerateSmartEngagementTemplateUri(int binderId)
		{
			return new Uri($"{BaseSmartWebsiteUrl}/smart/engagement-setup/#/1/templates/{binderId}");
		}

		/// <summary>
		/// Creates a new CPE from the given Template
		/// </summary>
		/// <param name="binderId">New CPE (destination) binderId</param>
		/// <param name="smartBinderId">Template (source) smartBinderId</param>
		public Uri GenerateSmartEngagementFromCpeTemplateUri(int binderId, string smartBinderId)
		{
			return new Uri($"{BaseSmartWebsiteUrl}/smart/engagement-setup/#/1/{binderId}/fromtemplate/{smartBinderId}");
		}

		/// <summary>
		/// Edits a CPE Template based off the given binderId
		/// </summary>
		public Uri GenerateSmartEngagementPropertiesTemplateUri(int binderId, string smartBinderId)
		{
			// Gives the same address as GenerateSmartEngagementPropertiesUri for the same
			// arguments.
			return new Uri($"{BaseSmartWebsiteUrl}/smart/engagement-setup/#/1/{binderId}/{smartBinderId}/edit");
		}

		public Uri GenerateSmartEngagementPropertiesUri(int binderId, string smartBinderId)
		{
			return new Uri($"{BaseSmartWebsiteUrl}/smart/engagement-setup/#/1/{binderId}/{smartBinderId}/edit");
		}

		/// <summary>
		/// Redirects to the Roll Forward landing page for an engagement with the specified binder id
		/// </summary>
	    public Uri GenerateSmartRollForwardUri(int binderId, string smartBinderId)
	    {
			// '?rollForward=true' comes after the '#', so it belongs to the fragment and is not a
			// server query string; only script in the page can read it.
			return new Uri($"{BaseSmartWebsiteUrl}/smart/engagement-setup/#/1/{binderId}/{smartBinderId}?rollForward=true");
		}

		/// <summary>
		/// Redirects to the Roll Forward landing page for an engagement template with the specified binder id
		/// </summary>
		public Uri GenerateSmartTemplateRollForwardUri(int binderId, string smartBinderId)
	    {
			return new Uri($"{BaseSmartWebsiteUrl}/smart/engagement-setup/#/1/{binderId}/{smartBinderId}?rollForwardTemplate=true");
	    }

		public Uri GenerateSmartDiagnosticsUri(string smartBinderId)
		{
			// Keyed by the string smartBinderId, not the numeric binderId that the
			// engagement-setup routes use.
			return new Uri($"{BaseSmartWebsiteUrl}/smart/#/1/{smartBinderId}/diagnostics");
		}

		/// <summary>
		/// Opens the Guide Me window for the given binder id
		/// </summary>
	    public Uri GenerateGuideMeUri(string smartBinderId)
	    {
			return new Uri($"{BaseSmartWebsiteUrl}/smart/#/1/{smartBinderId}/guide-me");
		}

		public Uri GenerateSmartWorkpaperUri(string smartWpId, string mode, string childKey)
		{
			if (string.IsNullOrEmpty(childKey))
			{
				// A null or empty childKey leaves out that parameter, so 'wp1' with mode 'edit'
				// gives '.../smart/#/1/wp1?mode=edit'; a null mode still leaves 'mode='.
				return new Uri($"{BaseSmartWebsiteUrl}/smart/#/1/{smartWpId}?mode={mode}");
			}

			return new Uri($"{BaseSmartWebsiteUrl}/smart/#/1/{smartWpId}?mode={mode}&childKey={childKey}");
		}

		/// <summary>
		/// Opens the Add Workpaper modal to create a CPE Workpaper
		/// </summary>
		public Uri GenerateSmartAddWorkpaperUri(string smartBinderId, int folderId)
		{
			// Only folderId 0 leaves out the query; any other value, including a negative one, is
			// appended, so 12 gives '.../addworkpaper?folderId=12'.
			if (folderId == 0)
			{
				return new Uri($"{BaseSmartWebsiteUrl}/smart/#/1/{smartBinderId}/addworkpaper");
			}

			return new Uri($"{BaseSmartWebsiteUrl}/smart/#/1/{smartBinderId}/addworkpaper?folderId={folderId}");
		}
        /// <summary>
        /// Opens the Add Workpaper modal to create a Checkpoint Tools Workpaper
        /// </summary>
        public Uri GenerateAddCptOnlineWorkpaperUri(int binderId, int folderId)
        {
            // folderId is always appended here, so 0 gives 'folderId=0'.
            return new Uri($"{BaseSmartWebsiteUrl}/smart/checkpointtools/#/1/{binderId}/addcptworkpaper?folderId={folderId}");
        }

		/// <summary>
		/// Opens the CPT Roll Forward landing page for an engagement with the specified binder id
		/// </summary>
		public Uri GenerateCptRollForwardUri(int binderId)
		{
			return new Uri($"{BaseSmartWebsiteUrl}/smart/checkpointtools/#/1/{binderId}/rollforwardcheckpointtools");
		}

		public Uri GenerateSmartEmailLinkUri(string smartDocumentId)
        {
            // Built on BaseWebsiteUrl, not on BaseSmartWebsiteUrl.
            return new Uri($"{BaseWebsiteUrl}/ViewCpeWorkpaper/{smartDocumentId}");
        }

	    public Uri GenerateInfloEngagementLandingPageUri(string binderLinkId)
	    {
            // binderLinkId becomes the engagementId query value without escaping.
            return new Uri($"{BaseInfloWebsiteUrl}/Redirect/ViewEngagement?engagementId={binderLinkId}");
	    }

	    public Uri GenerateInfloEngagementViewModuleUri(string binderLinkId, string infloEngagementPhases = "", string infloEngagementModule = "")
	    {
            // The defaulted parameters still appear in the query: with only binderLinkId 'e1', it
            // ends in '&phases=&modules='.
            return new Uri($"{BaseInfloWebsiteUrl}/Redirect/viewModule?engagementId={binderLinkId}&phases={infloEngagementPhases}&modules={infloEngagementModule}");
        }

	    public Uri GenerateInfloEngagementViewRequestsUri(string requestId)
	    {
            return new Uri($"{BaseInfloWebsiteUrl}/Redirect/viewRequest?requestId={requestId}");
	    }

        public Uri GenerateInfloEngagementViewWizardUri(string binderLinkId,  string infloEngagementPhases = "")
	    {
            // When infloEngagementPhases is omitted, an empty 'phases=' stays in the query.
            return new Uri($"{BaseInfloWebsiteUrl}/Redirect/viewWizard?engagementId={binderLinkId}&phases={infloEngagementPhases}");
        }

        public Uri GenerateMELBETIXApiUri(string relativeUrl)
        {
            if (!string.IsNullOrEmpty(relativeUrl))
            {
                if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
                {
                    relativeUrl = relativeUrl.TrimStart('/');
                }
            }

            return new Uri($"{BaseMELBETIXApiUrl}/{relativeUrl}");
        }

        public Uri GenerateMELBETIXMemberServiceApiUri(string relativeUrl)
        {
            if (!string.IsNullOrEmpty(relativeUrl))
            {
                if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
                {
                    relativeUrl = relativeUrl.TrimStart('/');
                }
            }

            return new Uri($"{BaseMELBETIXMemberServiceApi}/{relativeUrl}");
        }

        public Uri GenerateMELBETIXWebUri(string relativeUrl)
        {
            if (!string.IsNullOrEmpty(relativeUrl))
            {
                if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
                {
                    relativeUrl = relativeUrl.TrimStart('/');
                }
            }

            // Joins onto the website base, not a service base, and is the only relative-path
            // builder for BaseMelbetixWebsiteUrl.
            return new Uri($"{BaseMelbetixWebsiteUrl}/{relativeUrl}");
        }

        public Uri GenerateMELBETIXFirmFlowApiUri(string relativeUrl)
        {
            if (!string.IsNullOrEmpty(relativeUrl))
            {
                if (relativeUrl.Length > 0 && relativeUrl.StartsWith("/"))
                {
                    relativeUrl = relativeUrl.TrimStart('/');
                }
            }

            // BaseMELBETIXFirmFlowApiUrl has a public setter, so this join uses whatever value was
            // set last.
            return new Uri($"{BaseMELBETIXFirmFlowApiUrl}/{relativeUrl}");
        }
    }
}
