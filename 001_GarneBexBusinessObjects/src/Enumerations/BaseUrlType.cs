/*
 * Enumerates URL kinds, grouped by comments into server or application URLs and external URLs. No
 * member has an explicit value, so each is numbered by position, with None at 0.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    public enum BaseUrlType
    {
        None,

        //Server/Application related URLs
		GarneBex,
        GarneBexApp,

        //External URLs
        GoFileRoom,
        Smart,
        InfloWebServices,
        InfloAuthentication,
        InfloAbsolute,
        ApigeeWebServices,
        ApigeeAuthentication,
        GoFileRoomLotus,
        Confirmation,
        MELBETIXApi,
        ClientCollaborationApigeeWebservices,
        MELBETIXMemberServiceApi,
        GarneBexRedisCacheService,
        MELBETIXWeb, 
        ValidisWebServices,
        MELBETIXFirmFlowApi,

    }
}
