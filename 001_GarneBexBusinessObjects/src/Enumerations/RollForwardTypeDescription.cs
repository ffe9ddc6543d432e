/*
 * Gives display labels for roll forward types from a fixed dictionary and converts roll forward
 * values to and from the integration enum. The dictionary supplies both the labels and the set of
 * keys offered to callers, while the two converters are separate switches that never consult it.
 * Only Include, Exclude, NotApplicable, NewWith and NewWithout come back unchanged from a round
 * trip through both converters; every other value comes back as DetermineInCpe.
 */
using System;
using System.Collections.Generic;

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// Defines the recognized roll forward types.
    /// </summary>
    public static class RollForwardTypeDescription
    {
        #region Fields

        /// <summary>
        /// Reference to the descriptions.
        /// </summary>
        private static readonly Dictionary<RollForwardType, string> _descriptions = new Dictionary<RollForwardType, string>
        {
            {RollForwardType.Include, "Include"},
            {RollForwardType.Exclude, "Exclude"},
            {RollForwardType.ReplaceFromCpt, "New without responses"},
            {RollForwardType.ReplaceFromSmart, "Replace from SMART"},
            {RollForwardType.ReplaceWithPlaceholder, "Replace with placeholder"},
            {RollForwardType.DetermineInCpe, "Set during Guided Assurance roll forward"},
            {RollForwardType.NewWith ,"New, with responses" },
            { RollForwardType.NewWithout,"New, without responses" },
            { RollForwardType.NotApplicable ,"Not applicable" }
        };

        #endregion

        #region Methods

        /// <summary>
        /// Gets the description of the roll forward.
        /// </summary>
        /// <param name="enumValue">The enum value.</param>
        /// <returns>The roll forward description.</returns>
        public static string GetDescription(RollForwardType enumValue)
        {
            // The indexer throws KeyNotFoundException for a value with no entry, unlike the report
            // type lookup, which falls back to an empty string.
            return _descriptions[enumValue];
        }

        /// <summary>
        /// Gets all roll forward types.
        /// </summary>
        public static IEnumerable<RollForwardType> GetEnumKeys()
        {
            // Returns the dictionary's own key collection, so only types that have a label are
            // listed.
            return _descriptions.Keys;
        }

        /// <summary>
        /// Convert AF enum to integration parameter enum
        /// </summary>
        /// <param name="rollForwardType">The roll forward type.</param>
        /// <returns>The matching integration type.</returns>
        public static RollForwardIntegrationType ConvertAfToIntegrationType(RollForwardType rollForwardType)
        {
            // Five values map by name. ReplaceFromCpt, ReplaceFromSmart, ReplaceWithPlaceholder,
            // DetermineInCpe and any value not listed all fall to the default.
            switch (rollForwardType)
            {
                case RollForwardType.Include:
                    return RollForwardIntegrationType.Include;
                case RollForwardType.Exclude:
                    return RollForwardIntegrationType.Exclude;
                case RollForwardType.NotApplicable:
                    return RollForwardIntegrationType.NotApplicable;
                case RollForwardType.NewWith:
                    return RollForwardIntegrationType.NewWith;
                case RollForwardType.NewWithout:
                    return RollForwardIntegrationType.NewWithout;
                default:
                    return RollForwardIntegrationType.DetermineInCpe;
            }
        }
        public static RollForwardType ConvertIntegrationtoAfType(RollForwardIntegrationType rollForwardIntegrationType)
        {
            // The reverse mapping sends DetermineInCpe and any unlisted integration value to
            // DetermineInCpe. So ReplaceFromSmart converted out and back returns DetermineInCpe,
            // not ReplaceFromSmart.
            switch (rollForwardIntegrationType)
            {
                case RollForwardIntegrationType.Include:
                    return RollForwardType.Include;
                case RollForwardIntegrationType.Exclude:
                    return RollForwardType.Exclude;
                case RollForwardIntegrationType.NotApplicable:
                    return RollForwardType.NotApplicable;
                case RollForwardIntegrationType.NewWith:
                    return RollForwardType.NewWith;
                case RollForwardIntegrationType.NewWithout:
                    return RollForwardType.NewWithout;
                // Listing DetermineInCpe beside default does not change the result, since both
                // return the same value.
                case RollForwardIntegrationType.DetermineInCpe:
                default:
                    return RollForwardType.DetermineInCpe;
            }
        }

        #endregion
    }
}
