/*
 * Holds the journal entry type enum and the static lookups built on it. Two fixed lists pair types
 * with display text from EnumToTextTranslator.Convert, one for ordinary entries and one for
 * consolidated ones. GetJournalEntryTypes and GetDefaultJournalEntryTypes choose between them with
 * the same isConsolidated flag, and GetAllJournalEntryTypes joins them. GetConsolidatedType gives
 * fixed English labels for the consolidated members. ConvertDescriptionToJeTypeEnum maps balance
 * type strings from GarneBex.SharedResources to a member, again steered by isConsolidated. The
 * class has no instance state; every member is static.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.SharedResources.Enums;

namespace GarneBex.BusinessObjects.JournalEntries
{
    /// <summary>
    /// Has only static members and a nested enum; an instance carries no data, so callers go
    /// through the type name, as in JeTypes.GetJournalEntryTypes(false).
    /// </summary>
    public class JeTypes
    {
        #region Enums

        /// <summary>
        /// Members take implicit int values in declaration order: None is 0, Adjusting 1, Proposed
        /// 2, and so on up to ReclassifyingConsolidated at 14, so inserting or reordering a member
        /// renumbers every member after it. Members from EliminatingJe onward make up the
        /// consolidated list; those before it, except None and TaxCodeAdjustment, make up the
        /// ordinary list.
        /// </summary>
        public enum JeType
        {
            /// <summary>
            /// Value 0, so default(JeType) and an unset JeType field read as None; it is in neither
            /// list and is what ConvertDescriptionToJeTypeEnum returns when no string matches.
            /// </summary>
            [Description("Enum_None")]
            None,

            /// <summary>
            /// First entry of the ordinary list and the value GetDefaultJournalEntryTypes returns
            /// when isConsolidated is false; ConvertDescriptionToJeTypeEnum returns it for two
            /// different balance type strings whatever the flag is.
            /// </summary>
            [Description("JeType_Adjusting")]
            Adjusting,

            /// <summary>
            /// Second here but placed last in the ordinary list; ConvertDescriptionToJeTypeEnum
            /// yields it only when isConsolidated is false and gives ConsolidatedProposed for the
            /// same strings otherwise.
            /// </summary>
            [Description("JeType_Proposed")]
            Proposed,

            /// <summary>
            /// Reached from BalanceType_ReclassifyingJe only when isConsolidated is false; with
            /// true the same string maps to ReclassifyingConsolidated.
            /// </summary>
            [Description("JeType_Reclassifying")]
            Reclassifying,

            /// <summary>
            /// Both BalanceType_FederalTax and BalanceType_FedTaxAdjJe map here when isConsolidated
            /// is false, and to FederalTaxAdjustmentConsolidated when it is true.
            /// </summary>
            [Description("JeType_FedTaxAdj")]
            FederalTaxAdjustment,

            /// <summary>
            /// Both BalanceType_StateTax and BalanceType_StateTaxAdjJe map here when isConsolidated
            /// is false, and to StateTaxAdjustmentConsolidated when it is true.
            /// </summary>
            [Description("JeType_StateTaxAdj")]
            StateTaxAdjustment,

            /// <summary>
            /// The Other members ignore isConsolidated in ConvertDescriptionToJeTypeEnum, so a
            /// consolidated caller can still get this ordinary member back although the
            /// consolidated list does not contain it.
            /// </summary>
            [Description("JeType_Other")]
            Other,

            /// <summary>
            /// Mapped from BalanceType_Other2 or BalanceType_Other2Je whatever the flag is.
            /// </summary>
            [Description("JeType_Other2")]
            Other2,

            /// <summary>
            /// Mapped from BalanceType_Other3 or BalanceType_Other3Je whatever the flag is.
            /// </summary>
            [Description("JeType_Other3")]
            Other3,

            /// <summary>
            /// In neither list, so GetJournalEntryTypes and GetAllJournalEntryTypes never offer it;
            /// here the only path to it is ConvertDescriptionToJeTypeEnum with
            /// BalanceType_TaxCodeAdjJe, and GetConsolidatedType renders it as its enum name,
            /// "TaxCodeAdjustment".
            /// </summary>
            [Description("JeType_TaxCodeAdj")]
            TaxCodeAdjustment,

            /// <summary>
            /// First entry of the consolidated list and the consolidated default from
            /// GetDefaultJournalEntryTypes; ConvertDescriptionToJeTypeEnum maps
            /// BalanceType_EliminatingJe to it even when isConsolidated is false, and
            /// GetConsolidatedType labels it "Eliminating".
            /// </summary>
            [Description("JeType_Eliminating")]
            EliminatingJe,

            /// <summary>
            /// Shares its Description string with Proposed, so both carry the same attribute text;
            /// GetConsolidatedType labels it "Proposed".
            /// </summary>
            [Description("JeType_Proposed")]
            ConsolidatedProposed,

            /// <summary>
            /// Same Description string as FederalTaxAdjustment; GetConsolidatedType labels it
            /// "Federal Tax".
            /// </summary>
            [Description("JeType_FedTaxAdj")]
            FederalTaxAdjustmentConsolidated,

            /// <summary>
            /// Same Description string as StateTaxAdjustment; GetConsolidatedType labels it "State
            /// Tax".
            /// </summary>
            [Description("JeType_StateTaxAdj")]
            StateTaxAdjustmentConsolidated,

            /// <summary>
            /// Same Description string as Reclassifying and labelled "Reclassifying" by
            /// GetConsolidatedType; as the last member it has the highest value, 14.
            /// </summary>
            [Description("JeType_Reclassifying")]
            ReclassifyingConsolidated,
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// Ordinary entry types in the order callers receive them: Adjusting, Reclassifying,
        /// FederalTaxAdjustment, StateTaxAdjustment, Other, Other2, Other3, Proposed, eight in all.
        /// Each text is computed by EnumToTextTranslator.Convert once, when the class's static
        /// fields are initialized before first use, and then stored; later calls return the stored
        /// strings without converting again. An exception thrown by Convert at that point would
        /// surface as a TypeInitializationException on every later use of the class's statics.
        /// </summary>
        private static List<KeyValuePair<JeType, string>> JournalEntryTypes = new List<KeyValuePair<JeType, string>>
                                                                                   {
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType.Adjusting,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .Adjusting)),
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType.Reclassifying,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .Reclassifying)),
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType
                                                                                               .FederalTaxAdjustment,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .FederalTaxAdjustment)),
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType
                                                                                               .StateTaxAdjustment,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .StateTaxAdjustment)),
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType.Other,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .Other)),
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType.Other2,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .Other2)),
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType.Other3,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .Other3)),
                                                                                       new KeyValuePair
                                                                                           <JeType,
                                                                                           string
                                                                                           >(
                                                                                           JeType.Proposed,
                                                                                           EnumToTextTranslator
                                                                                               .Convert(
                                                                                                   JeType
                                                                                                       .Proposed))
                                                                                   };

        /// <summary>
        /// Consolidated entry types in order: EliminatingJe, ReclassifyingConsolidated,
        /// FederalTaxAdjustmentConsolidated, StateTaxAdjustmentConsolidated, ConsolidatedProposed,
        /// five in all. The texts are computed once at static initialization, as in the ordinary
        /// list, and no type appears in both lists.
        /// </summary>
        private static List<KeyValuePair<JeType, string>> ConsolidatedJournalEntryTypes = new List<KeyValuePair<JeType, string>>
                                                                                              {
                                                                                                  new KeyValuePair
                                                                                                      <JeType,
                                                                                                      string
                                                                                                      >(
                                                                                                      JeType
                                                                                                          .EliminatingJe,
                                                                                                      EnumToTextTranslator
                                                                                                          .Convert(
                                                                                                              JeType
                                                                                                                  .EliminatingJe)),
                                                                                                  new KeyValuePair
                                                                                                      <JeType,
                                                                                                      string
                                                                                                      >(
                                                                                                      JeType
                                                                                                          .ReclassifyingConsolidated,
                                                                                                      EnumToTextTranslator
                                                                                                          .Convert(
                                                                                                              JeType
                                                                                                                  .ReclassifyingConsolidated)),
                                                                                                  new KeyValuePair
                                                                                                      <JeType,
                                                                                                      string
                                                                                                      >(
                                                                                                      JeType
                                                                                                          .FederalTaxAdjustmentConsolidated,
                                                                                                      EnumToTextTranslator
                                                                                                          .Convert(
                                                                                                              JeType
                                                                                                                  .FederalTaxAdjustmentConsolidated)),
                                                                                                  new KeyValuePair
                                                                                                      <JeType,
                                                                                                      string
                                                                                                      >(
                                                                                                      JeType
                                                                                                          .StateTaxAdjustmentConsolidated,
                                                                                                      EnumToTextTranslator
                                                                                                          .Convert(
                                                                                                              JeType
                                                                                                                  .StateTaxAdjustmentConsolidated)),
                                                                                                  new KeyValuePair
                                                                                                      <JeType,
                                                                                                      string
                                                                                                      >(
                                                                                                      JeType
                                                                                                          .ConsolidatedProposed,
                                                                                                      EnumToTextTranslator
                                                                                                          .Convert(
                                                                                                              JeType
                                                                                                                  .ConsolidatedProposed))
                                                                                              };

        #endregion

        #region Public Methods

        #region Static Methods

        /// <summary>
        /// Returns one of the two static lists itself rather than a copy, so any Add, Remove or
        /// Clear a caller performs on the result changes what every later caller of this method,
        /// and of GetAllJournalEntryTypes, sees.
        /// </summary>
        public static List<KeyValuePair<JeType, string>> GetJournalEntryTypes(bool isConsolidated)
        {
            // false selects the eight ordinary types and true the five consolidated ones; for
            // example, GetJournalEntryTypes(true)[0] is EliminatingJe.
            if (!isConsolidated)
                return JournalEntryTypes;
            else
                return ConsolidatedJournalEntryTypes;
        }

        /// <summary>
        /// Builds a fresh list on each call, so a caller may change it without touching the static
        /// lists; the pairs are structs and are copied in. The result holds 13 entries, and None
        /// and TaxCodeAdjustment are absent.
        /// </summary>
        public static List<KeyValuePair<JeType, string>> GetAllJournalEntryTypes()
        {
            var combinedJeTypes = new List<KeyValuePair<JeType, string>>();
            // Consolidated types go in first, so indexes 0 to 4 hold EliminatingJe through
            // ConsolidatedProposed and indexes 5 to 12 hold Adjusting through Proposed.
            combinedJeTypes.AddRange(ConsolidatedJournalEntryTypes);
            combinedJeTypes.AddRange(JournalEntryTypes);

            return combinedJeTypes;
        }

        /// <summary>
        /// Gives a short fixed English label for each of the five consolidated members; these
        /// labels are literals and do not go through EnumToTextTranslator, unlike the list texts.
        /// </summary>
        public static string GetConsolidatedType(JeType jeType)
        {
            switch (jeType)
            {
                case JeType.EliminatingJe:
                    return "Eliminating";
                // This label equals the name the default branch returns for Reclassifying, so the
                // result alone cannot tell the consolidated member from the ordinary one; the same
                // holds for ConsolidatedProposed and Proposed.
                case JeType.ReclassifyingConsolidated:
                    return "Reclassifying";
                case JeType.FederalTaxAdjustmentConsolidated:
                    return "Federal Tax";
                case JeType.StateTaxAdjustmentConsolidated:
                    return "State Tax";
                case JeType.ConsolidatedProposed:
                    return "Proposed";
                // Any other value, ordinary members and None included, returns its enum name:
                // Adjusting gives "Adjusting", FederalTaxAdjustment gives "FederalTaxAdjustment",
                // None gives "None". A number cast to JeType that matches no member, such as
                // (JeType)99, gives its digits, "99".
                default:
                    return jeType.ToString();
            }
        }

        /// <summary>
        /// Each default is the first entry of the list GetJournalEntryTypes returns for the same
        /// flag, so a selection that starts at index 0 agrees with it.
        /// </summary>
        public static JeType GetDefaultJournalEntryTypes(bool isConsolidated)
        {
            if (!isConsolidated)
                return JeType.Adjusting;
            else
                return JeType.EliminatingJe;
        }

        /// <summary>
        /// Maps a balance type string to a JeType by testing it against resource strings from
        /// GarneBex.SharedResources.Enums.Enumerations in a fixed if/else chain, and the first
        /// match returns. The comparison is string ==, which is ordinal and case sensitive, so text
        /// that differs only in case or spacing falls through to None. isConsolidated decides
        /// between the ordinary and consolidated member only for the proposed, reclassifying,
        /// federal tax and state tax strings; every other string maps to the same member either
        /// way.
        /// </summary>
        public static JeType ConvertDescriptionToJeTypeEnum(string desc, bool isConsolidated)
        {
            // Where pairs exist, a string with the Je suffix and one without lead to the same
            // member; for example, BalanceType_FederalTax and BalanceType_FedTaxAdjJe with
            // isConsolidated true both give FederalTaxAdjustmentConsolidated. BalanceType_Adjusted
            // also gives Adjusting. Because the first match wins, if two of these resource strings
            // ever held equal text, the earlier branch would decide the result.
            if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_AdjustingJe)
                return JeType.Adjusting;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Adjusted)
                return JeType.Adjusting;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Proposed && !isConsolidated)
                return JeType.Proposed;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_ProposedJe && !isConsolidated)
                return JeType.Proposed;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Proposed && isConsolidated)
                return JeType.ConsolidatedProposed;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_ProposedJe && isConsolidated)
                return JeType.ConsolidatedProposed;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_ReclassifyingJe && 
                              !isConsolidated)
                return JeType.Reclassifying;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_ReclassifyingJe && 
                              isConsolidated)
                return JeType.ReclassifyingConsolidated;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_FederalTax && 
                              !isConsolidated)
                return JeType.FederalTaxAdjustment;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_FedTaxAdjJe && !isConsolidated)
                return JeType.FederalTaxAdjustment;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_FederalTax && 
                              isConsolidated)
                return JeType.FederalTaxAdjustmentConsolidated;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_FedTaxAdjJe && isConsolidated)
                return JeType.FederalTaxAdjustmentConsolidated;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_StateTax && 
                              !isConsolidated)
                return JeType.StateTaxAdjustment;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_StateTaxAdjJe && !isConsolidated)
                return JeType.StateTaxAdjustment;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_StateTax && 
                              isConsolidated)
                return JeType.StateTaxAdjustmentConsolidated;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_StateTaxAdjJe && isConsolidated)
                return JeType.StateTaxAdjustmentConsolidated;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Other)
                return JeType.Other;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_OtherJe)
                return JeType.Other;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Other2)
                return JeType.Other2;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Other2Je)
                return JeType.Other2;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Other3)
                return JeType.Other3;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_Other3Je)
                return JeType.Other3;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_TaxCodeAdjJe)
                return JeType.TaxCodeAdjustment;
            else if (desc == GarneBex.SharedResources.Enums.Enumerations.BalanceType_EliminatingJe)
                return JeType.EliminatingJe;
            else
                return JeType.None;
        }

        #endregion

        #endregion
    }
}
