/*
 * Defines two small enums, one for misstatement type and one for difference type, each with a
 * public static list that pairs its members with fixed English labels. Neither list includes its
 * None member, so None serves as the unset value and is never offered as a choice. The labels are
 * literal strings and, unlike the journal entry type lists, do not pass through a translator.
 */
using System.Collections.Generic;

namespace GarneBex.BusinessObjects.JournalEntries
{
    /// <summary>
    /// Holds only the nested enum and its static list; there is no instance state.
    /// </summary>
    public class MisstatementTypes
    {
        #region Enums

        /// <summary>
        /// Implicit values from 0 in declaration order: None 0, KnownClassification 1,
        /// KnownMisstatement 2, ProjectedClassification 3, ProjectedMisstatement 4; reordering
        /// members changes these numbers.
        /// </summary>
        public enum MisstatementType
        {
            /// <summary>
            /// Value 0, so default(MisstatementType) and an unset field read as None; it has no
            /// entry in MisstatementTypeList.
            /// </summary>
            None,

            KnownClassification,

            KnownMisstatement,

            ProjectedClassification,

            ProjectedMisstatement
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// Four entries in enum order, from KnownClassification to ProjectedMisstatement. The field
        /// is public, static and not readonly, so any code can replace the list or change its
        /// contents, and every reader sees the change.
        /// </summary>
        public static List<KeyValuePair<MisstatementType, string>> MisstatementTypeList = new List<KeyValuePair<MisstatementType, string>>
                                                                                              {
                                                                                                  new KeyValuePair
                                                                                                      <MisstatementType
                                                                                                      , string
                                                                                                      >(
                                                                                                      MisstatementType
                                                                                                          .KnownClassification,
                                                                                                      "Known Classification"
                                                                                                      ),
                                                                                                  new KeyValuePair
                                                                                                      <MisstatementType
                                                                                                      , string
                                                                                                      >(
                                                                                                      MisstatementType
                                                                                                          .KnownMisstatement,
                                                                                                      "Known Misstatement"
                                                                                                      ),
                                                                                                  new KeyValuePair
                                                                                                      <MisstatementType
                                                                                                      , string
                                                                                                      >(
                                                                                                      MisstatementType
                                                                                                          .ProjectedClassification,
                                                                                                      "Projected Classification"
                                                                                                      ),
                                                                                                  new KeyValuePair
                                                                                                      <MisstatementType
                                                                                                      , string
                                                                                                      >(
                                                                                                      MisstatementType
                                                                                                          .ProjectedMisstatement,
                                                                                                      "Projected Misstatement"
                                                                                                      )
                                                                                              };

        #endregion

        
    }

    /// <summary>
    /// Same shape as MisstatementTypes for a three-member enum: a nested enum plus one static list
    /// of labels.
    /// </summary>
    public class DifferenceTypes
    {
        #region Enums

        /// <summary>
        /// Implicit values by declaration order: None 0, Permanent 1, Temporary 2.
        /// </summary>
        public enum DifferenceType
        {
            /// <summary>
            /// Default value, left out of DifferenceTypeList.
            /// </summary>
            None,

            Permanent,

            Temporary
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// Two entries, Permanent then Temporary, each labelled with its own member name; like
        /// MisstatementTypeList, it is a public static field that is not readonly and is shared by
        /// all readers.
        /// </summary>
        public static List<KeyValuePair<DifferenceType, string>> DifferenceTypeList = new List<KeyValuePair<DifferenceType, string>>
                                                                                          {
                                                                                              new KeyValuePair
                                                                                                  <DifferenceType,
                                                                                                  string>(
                                                                                                  DifferenceType
                                                                                                      .Permanent,
                                                                                                  "Permanent"),
                                                                                              new KeyValuePair
                                                                                                  <DifferenceType,
                                                                                                  string>(
                                                                                                  DifferenceType
                                                                                                      .Temporary,
                                                                                                  "Temporary")
                                                                                          };

        #endregion
    }
}
