namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum GarneBexLinkEmailAttachmentType
    {
        /// <summary>
        /// The values are implicit, running 0 to 3, so inserting a member would renumber the ones
        /// after it.
        /// </summary>
        None,
        EmailAsZip,
        EmailAsAttachment,
        EmailAsLink
    }
}
