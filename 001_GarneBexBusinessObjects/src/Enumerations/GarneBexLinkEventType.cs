/*
 * Numbers link events by hundreds: 101 to 104 are the OpenSmartDesktop variants, 201 and 202 the
 * checkpoint tools workpaper events, 301 and 302 emailing, and 401 the configuration override. No
 * member is 0, so a default value matches none.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum GarneBexLinkEventType
    {
        OpenSmartDesktop = 101,
        OpenSmartDesktopLink = 102,
        OpenSmartDesktopAndRollforward = 103,
        OpenSmartDesktopWorkpaperInEditMode = 104,

        AddCheckpointToolsWorkpaper = 201,
        RollforwardCheckpointToolsWorkpapers = 202,

        OutlookEmailingSendingAsLink = 301,
        OutlookEmailingSendingAsAttachments = 302,

        OverrideUserConfigurationFile = 401
    }
}
