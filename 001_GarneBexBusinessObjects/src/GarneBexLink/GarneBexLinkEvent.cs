/*
 * Defines three plain data holders for link events: an event with its key, type and entry text,
 * settings for mailing documents, and the key, value and description of each document. They hold
 * no logic, so every property keeps whatever is assigned, and reference properties start as null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.GarneBexLink
{
    /// <summary>
    /// The GarneBexLinkEvent class defines characteristic details for the
    /// type of GarneBexLink Event and the specifics related to the type.
    /// </summary>

    public class GarneBexLinkEvent
    {

        public int GarneBexLinkKey { get; set; }

        /// <summary>
        /// Takes GarneBexLinkEventType values, which have no member at 0, so an unset Event holds a
        /// number outside the named members.
        /// </summary>
        public GarneBexLinkEventType Event { get; set; }

        public string Entry { get; set; }

    }

    public class GarneBexLinkOutlookMailDetails
    {

        public GarneBexLinkEmailAttachmentType EmailAttachType { get; set; }

        public Boolean SendAsPdf { get; set; }

        public Boolean IsIndividual { get; set; }

        public string HyperLinkData { get; set; }

        /// <summary>
        /// Not created by the class, so it stays null until a list is assigned; check for null
        /// before iterating.
        /// </summary>
        public List<GarneBexLinkDocumentDetails> DocumentDetails { get; set; }

        public string SmartUdsToken { get; set; }

        public Boolean SmartInclude { get; set; }

        public string ClientName { get; set; }

        public Boolean IsFitToPageOnPDF { get; set; }
    }

    public class GarneBexLinkDocumentDetails
    {

        public string Key { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }

    }

}
