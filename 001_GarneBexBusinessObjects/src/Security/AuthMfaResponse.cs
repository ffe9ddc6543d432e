/*
 * Carries the result of a multi-factor authentication check as a data contract. It holds a success
 * flag, a token, the IP address, the MFA status and device count as integers, and the paired
 * device list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.Security
{
    /// <summary>
    /// Order values 101 to 106 fix the member order when serialized. Name sets the camelCase wire
    /// names, so MfaDeviceDetails appears as mfaDetails.
    /// </summary>
    [DataContract(Name = "authMfaResponse")]
    public class AuthMfaResponse
    {
        [DataMember(Name = "success", Order = 101)]
        public bool Success { get; set; }

        [DataMember(Name = "authToken", Order = 102)]
        public string AuthToken { get; set; }

        [DataMember(Name = "ipAddress", Order = 103)]
        public string IpAddress { get; set; }

        [DataMember(Name = "mfaEnabled", Order = 104)]
        public int MfaEnabled { get; set; }

        [DataMember(Name = "mfaDeviceCount", Order = 105)]
        public int MfaDeviceCount { get; set; }

        [DataMember(Name = "mfaDetails", Order = 106)]
        public List<MelbetixCurrentUserMfaDevice> MfaDeviceDetails { get; set; }
    }
}
