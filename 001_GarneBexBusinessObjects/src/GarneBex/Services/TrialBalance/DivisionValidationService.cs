/*
 * Validates division masks and the division names measured against them, and turns comma-separated
 * division id strings into selected Division lists, trial balance filters, display names and
 * remapped keys. All members are static and keep no state. The methods share one string form for a
 * division view: a comma-separated list of integer ids, or the sentinel keys "-1" for all
 * divisions and "0" for a non-division view. DivisionValid runs MaskValid first, then compares a
 * name's length with the mask's d count from GetDSequence. GetFilterDivision reads the selected
 * ids and passes them to the list overload of GetFilterDivsionDetail, while UpdateViewDivisionKey
 * and GetUpdatedViewDivisionKey translate stored ids through a source-to-destination map and fall
 * back to "-1".
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GarneBex.Services.TrialBalance
{
    public class DivisionValidationService
    {
        public const string AllDivisionViewHeader = " ";
        /// <summary>
        /// Sentinel for the unfiltered view of all divisions. GetSelectedDivisions and
        /// GetFilterDivision treat it as no selection, the remapping methods fall back to it, and
        /// GetValidatedDivisionKeyFromName returns it as -1 when no name matches.
        /// </summary>
        public const string AllDivisionViewKey = "-1";
        /// <summary>
        /// Sentinel for a non-division view; only the remapping methods check for it, and they
        /// replace it with AllDivisionViewKey.
        /// </summary>
        public const string NonDivisionViewKey = "0";

        /// <summary>
        /// Accepts two mask forms, chosen by whether any '*' is present. With '*', the mask may
        /// hold only '*' and d/D, with exactly one '*' at the start or end and one unbroken run of
        /// d: "*ddd" and "DDD*" pass, "*dd*" and "d*d" fail. Without '*', it may hold only c/C and
        /// d/D, at least one of each, with all d in one unbroken run: "ccddc" passes, "cdcd" fails.
        /// Null, empty and one-character masks fail.
        /// </summary>
        public static bool MaskValid(string mask)
        {
            // The checks below only ever clear this flag, so a step that runs after an earlier
            // failure cannot turn the result back to true.
            bool valid = true;

            //Step 1: Check for blanks
            if (string.IsNullOrEmpty(mask))
            {
                valid = false;
            }
            else
            {
                //Step 2: Chceck for the length of the mask string
                if (mask.Length < 2)
                {
                    valid = false;
                }
                else
                {
                    if (mask.Contains("*"))
                    {
                        // A star mask with no d has no division part, so it fails here without
                        // further checks.
                        if (mask.Contains("d") || mask.Contains("D"))
                        {
                            //Step 3: Check the characters to see if thay are the allowed type
                            foreach (char maskCharacter in mask)
                            {
                                if (maskCharacter.ToString() == "*" ||
                                    maskCharacter.ToString().ToLower() == "d")
                                {
                                    continue;
                                }
                                else
                                {
                                    valid = false;
                                    break;
                                }
                            }

                            // Step 4: Check the existences of mandatory characters.
                            // There should be atleast one of each type of mask mentioned above
                            bool anyCharacterMaskPresent = false;
                            bool divisionCharacterMaskPresent = false;
                            foreach (char maskCharacter in mask)
                            {
                                if (maskCharacter.ToString() == "*")
                                {
                                    anyCharacterMaskPresent = true;
                                }

                                if (maskCharacter.ToString().ToLower() == "d")
                                {
                                    divisionCharacterMaskPresent = true;
                                }
                            }

                            if (!anyCharacterMaskPresent || !divisionCharacterMaskPresent)
                            {
                                valid = false;
                            }

                            // Step 5: Check the positioning of the masks for occurance at the beggining and the end
                            if (!mask.StartsWith("*") && !mask.EndsWith("*"))
                            {
                                valid = false;
                            }

                            // Step 6: If till now the division mask is valid, then we check for the division sequence masks
                            if (valid == true)
                            {
                                // segmentGap becomes true at the first non-d after a d; any d
                                // after that means the d characters form more than one run.
                                bool sequenceStart = false;
                                bool segmentGap = false;
                                foreach (char maskCharacter in mask)
                                {
                                    if (maskCharacter.ToString().ToLower() == "d")
                                    {
                                        sequenceStart = true;
                                    }

                                    if (sequenceStart == true && maskCharacter.ToString().ToLower() != "d")
                                    {
                                        sequenceStart = false;
                                        segmentGap = true;
                                    }

                                    if (segmentGap == true && maskCharacter.ToString().ToLower() == "d")
                                    {
                                        valid = false;
                                        break;
                                    }
                                }
                                // The sequence of divsion has to be continuous
                                if (DivisionValidationService.GetDSequence(mask).Length + 1 != mask.Length)
                                {
                                    valid = false;
                                }
                            }
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        //Step 3: Check the characters to see if thay are the allowed type
                        foreach (char maskCharacter in mask)
                        {
                            // No '*' can reach this branch, so only c and d, in either case, are
                            // allowed.
                            if (maskCharacter.ToString().ToLower() == "c" ||
                                maskCharacter.ToString().ToLower() == "d")
                            {
                                continue;
                            }
                            else
                            {
                                valid = false;
                                break;
                            }
                        }

                        // Step 4: Check the existences of mandatory characters.
                        // There should be atleast one of each type of mask mentioned above
                        bool accountCharMaskPresent = false;
                        bool divCharMaskPresent = false;
                        foreach (char maskCharacter in mask)
                        {
                            if (maskCharacter.ToString().ToLower() == "c")
                            {
                                accountCharMaskPresent = true;
                            }

                            if (maskCharacter.ToString().ToLower() == "d")
                            {
                                divCharMaskPresent = true;
                            }
                        }

                        if (!accountCharMaskPresent || !divCharMaskPresent)
                        {
                            valid = false;
                        }

                        // Unlike the star form, the d run may sit anywhere, with c on either side;
                        // only the d run must be unbroken.
                        if (valid)
                        {
                            bool sequenceStart = false;
                            bool segmentGap = false;
                            foreach (char maskCharacter in mask)
                            {
                                if (maskCharacter.ToString().ToLower() == "d")
                                {
                                    sequenceStart = true;
                                }

                                if (sequenceStart == true && maskCharacter.ToString().ToLower() != "d")
                                {
                                    sequenceStart = false;
                                    segmentGap = true;
                                }

                                if (segmentGap == true && maskCharacter.ToString().ToLower() == "d")
                                {
                                    valid = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Collects every d or D character in order, keeping its case, and skips all others: "cDdc"
        /// gives "Dd" and "dcd" gives "dd". Callers here use only its length as the width of the
        /// division part. Null or empty input gives an empty string.
        /// </summary>
        public static string GetDSequence(string mask)
        {
            bool sequenceStart = false;
            string dSequenceString = string.Empty;
            if (!string.IsNullOrEmpty(mask))
            {
                foreach (char maskCharacter in mask)
                {
                    if (maskCharacter.ToString().ToLower() == "d")
                    {
                        sequenceStart = true;
                    }

                    if (sequenceStart == true)
                    {
                        if (maskCharacter.ToString().ToLower() != "d")
                        {
                            sequenceStart = false;
                            continue;
                        }

                        dSequenceString += maskCharacter.ToString();
                    }
                }
            }

            return dSequenceString;
        }

        /// <summary>
        /// A name is valid for a mask when the mask passes MaskValid and the name has exactly as
        /// many characters as the mask has d characters. With "cccdd", "AB" passes and "ABC" fails.
        /// The characters of the name are not checked.
        /// </summary>
        public static bool DivisionValid(string divsionName, string mask)
        {
            bool valid = true;

            if (string.IsNullOrEmpty(mask) || string.IsNullOrEmpty(divsionName))
            {
                valid = false;
            }
            else
            {
                valid = MaskValid(mask);
                if (valid && DivisionValidationService.GetDSequence(mask).Length != divsionName.Length)
                {
                    valid = false;
                }
            }

            return valid;
        }

        public static List<Division> GetSelectedDivisions(string divisionIds, List<Division> divisions)
        {
            List<Division> activeDivisions = new List<Division>();
            // Null or empty ids, a null list, or the "-1" all-division key give an empty list.
            if (!string.IsNullOrEmpty(divisionIds) && divisions != null && divisionIds != AllDivisionViewKey)
            {
                string[] divisionKeys = divisionIds.Split(',');
                if (divisionKeys != null)
                {
                    foreach (string divisionKey in divisionKeys)
                    {
                        // Each segment must parse as an int; an empty segment, such as one left by
                        // a trailing comma, makes Convert.ToInt32 throw FormatException.
                        int divisionId = Convert.ToInt32(divisionKey);
                        Division currentDivision = divisions.FirstOrDefault(x => x.Id == divisionId);
                        if (currentDivision != null)
                        {
                            // Marks the matching object from the caller's list, so the flag is
                            // also visible through that list. Ids not in the list are skipped, a
                            // repeated id adds the same object twice, and IsSelected is not
                            // cleared on divisions left out.
                            currentDivision.IsSelected = true;
                            activeDivisions.Add(currentDivision);
                        }
                    }
                }
            }

            return activeDivisions;
        }

        /// <summary>
        /// A negative key, such as -1 for all divisions, gives null, meaning no division filter.
        /// Keys of 0 and above give an equality filter on the division key column; for example, 5
        /// gives BaseComparisonValue "5".
        /// </summary>
        public static FilterDetail GetFilterDivsionDetail(int accountDivsionKey)
        {
            FilterDetail filterDivisionKeyDetails = null;
            if (accountDivsionKey >= 0)
            {
                filterDivisionKeyDetails = new FilterDetail();
                filterDivisionKeyDetails.Field = new FilterField()
                {
                    ColType = TbFieldType.DivisionKey
                };

                filterDivisionKeyDetails.Comparison = new FilterFieldComparison();
                filterDivisionKeyDetails.Comparison.Index = FilterFieldComparisonIndex.EqualsNumericValue;
                filterDivisionKeyDetails.IsTrialBalanceViewfilter = false;
                filterDivisionKeyDetails.BaseComparisonValue = accountDivsionKey.ToString();
            }

            return filterDivisionKeyDetails;
        }

        /// <summary>
        /// Builds an InTheList filter on the division key column, keeping ids in list order. [3, 7]
        /// becomes "3,7,", then "3,7" after the trailing comma is removed, and finally
        /// BaseComparisonValue "( 3,7 )". An empty list gives null, so the caller gets no filter.
        /// The list must not be null, because foreach over null throws.
        /// </summary>
        public static FilterDetail GetFilterDivsionDetail(List<int> accountDivsionKeys)
        {
            StringBuilder strIds = new StringBuilder();
            foreach (int divisionKey in accountDivsionKeys)
            {
                strIds.Append($"{divisionKey},");
            }

            if (strIds.Length > 0)
            {
                strIds.Remove(strIds.Length - 1, 1);
            }
            else
            {
                return null;
            }

            FilterDetail filterDivisionKeyDetails = new FilterDetail()
            {
                IsTrialBalanceViewfilter = false,
                Field = new FilterField()
                {
                    ColType = TbFieldType.DivisionKey
                },

                Comparison = new FilterFieldComparison()
                {
                    Index = FilterFieldComparisonIndex.InTheList
                },

                BaseComparisonValue = $"( {strIds} )"
            };

            return filterDivisionKeyDetails;
        }

        /// <summary>
        /// Reads the division selection from the first grid column of type AccountNumber and keeps
        /// only the ids that match an entry in activeDivisions, in stored order. When there is
        /// nothing to filter, such as no details, no active divisions, an empty selection or "-1",
        /// the list stays empty and GetFilterDivsionDetail returns null. currentconfig itself must
        /// not be null.
        /// </summary>
        public static GarneBex.BusinessObjects.TrialBalance.Filter.FilterDetail GetFilterDivision(TrialBalanceGridConfig currentconfig, List<Division> activeDivisions)
        {
            List<int> filterDivisionKeys = new List<int>();
            if (currentconfig.Details != null && activeDivisions != null && activeDivisions.Any())
            {
                TrialBalanceGridConfigDetail accountNumberDetails = currentconfig.Details.FirstOrDefault(x => x.ColumnType == TbFieldType.AccountNumber);
                if (accountNumberDetails != null && !string.IsNullOrEmpty(accountNumberDetails.DivisionsSelected) && accountNumberDetails.DivisionsSelected != DivisionValidationService.AllDivisionViewKey)
                {
                    // get gridconfigdetail view with the AccountNumber Column Type
                    // and get the Divisions selected from that view
                    // Add the divsion filter details for the Divisions selected
                    var splitArray = accountNumberDetails.DivisionsSelected.Split(',');
                    if (splitArray != null)
                    {
                        foreach (string divisionKey in splitArray)
                        {
                            // The "0" key is not excluded here; it contributes only if an active
                            // division has Id 0.
                            int divisionId = Convert.ToInt32(divisionKey);
                            Division currentDivision = activeDivisions.FirstOrDefault(x => x.Id == divisionId);
                            if (currentDivision != null)
                            {
                                filterDivisionKeys.Add(currentDivision.Id);
                            }
                        }
                    }
                }
            }

            return GetFilterDivsionDetail(filterDivisionKeys);
        }

        /// <summary>
        /// Rewrites, in place, the division selection of the first AccountNumber column so its ids
        /// refer to destination divisions through the source-to-destination map. For example, "4,9"
        /// with map {4→12} becomes "12", and ids without a mapping are dropped. If the map is null
        /// or empty, the stored value is empty, "0" or "-1", or no id maps, the selection becomes
        /// "-1". Nothing changes when the list is null or has no AccountNumber column.
        /// </summary>
        public static void UpdateViewDivisionKey(List<TrialBalanceGridConfigDetail> currentconfigDetails, Dictionary<int, int> mapSourceDetsinationKeys)
        {
            if (currentconfigDetails != null)
            {
                TrialBalanceGridConfigDetail accountNumberDetails = currentconfigDetails.FirstOrDefault(x => x.ColumnType == TbFieldType.AccountNumber);
                if (accountNumberDetails != null)
                {
                    if (mapSourceDetsinationKeys != null && mapSourceDetsinationKeys.Count > 0)
                    {
                        string sourceUserView = accountNumberDetails.DivisionsSelected;
                        // Cleared before the loop because mapped ids are appended to this same
                        // property.
                        accountNumberDetails.DivisionsSelected = string.Empty;

                        if (!string.IsNullOrEmpty(sourceUserView) && sourceUserView != DivisionValidationService.NonDivisionViewKey && sourceUserView != DivisionValidationService.AllDivisionViewKey)
                        {
                            var splitArray = sourceUserView.Split(',');
                            if (splitArray != null)
                            {
                                foreach (string divisionKey in splitArray)
                                {
                                    int sourceDivisionKey = Convert.ToInt32(divisionKey);
                                    if (mapSourceDetsinationKeys.ContainsKey(sourceDivisionKey))
                                    {
                                        accountNumberDetails.DivisionsSelected += Convert.ToString(mapSourceDetsinationKeys[sourceDivisionKey]) + ",";
                                    }
                                }

                                if (!string.IsNullOrEmpty(accountNumberDetails.DivisionsSelected))
                                {
                                    // Removes the comma left after the last mapped id.
                                    accountNumberDetails.DivisionsSelected = accountNumberDetails.DivisionsSelected.Trim(',');
                                }
                                else
                                {
                                    // If the user division is not a division of the destination workspace
                                    // then select the "Show all divisions (unfiltered" view
                                    accountNumberDetails.DivisionsSelected = DivisionValidationService.AllDivisionViewKey;
                                }
                            }
                        }
                        else
                        {
                            accountNumberDetails.DivisionsSelected = DivisionValidationService.AllDivisionViewKey;
                        }
                    }
                    else
                    {
                        accountNumberDetails.DivisionsSelected = DivisionValidationService.AllDivisionViewKey;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same mapping rules as UpdateViewDivisionKey to a single key string and
        /// returns the result instead of changing a column. "4,9" with map {4→12, 9→15} gives
        /// "12,15", and a sentinel, empty or wholly unmappable input, or an empty map, gives "-1".
        /// </summary>
        public static string GetUpdatedViewDivisionKey(string sourceDivisionKey, Dictionary<int, int> mapSourceDetsinationKeys)
        {
            string updatedDivsionKey = string.Empty;
            if (mapSourceDetsinationKeys != null && mapSourceDetsinationKeys.Count > 0)
            {
                if (!string.IsNullOrEmpty(sourceDivisionKey) && sourceDivisionKey != DivisionValidationService.NonDivisionViewKey && sourceDivisionKey != DivisionValidationService.AllDivisionViewKey)
                {
                    var splitArray = sourceDivisionKey.Split(',');
                    if (splitArray != null)
                    {
                        foreach (string divisionKey in splitArray)
                        {
                            int divisionKeyValue = Convert.ToInt32(divisionKey);
                            if (mapSourceDetsinationKeys.ContainsKey(divisionKeyValue))
                            {
                                updatedDivsionKey += Convert.ToString(mapSourceDetsinationKeys[divisionKeyValue]) + ",";
                            }
                        }

                        if (!string.IsNullOrEmpty(updatedDivsionKey))
                        {
                            updatedDivsionKey = updatedDivsionKey.Trim(',');
                        }
                        else
                        {
                            updatedDivsionKey = DivisionValidationService.AllDivisionViewKey;
                        }
                    }
                }
                else
                {
                    updatedDivsionKey = DivisionValidationService.AllDivisionViewKey;                    
                }
            }
            else
            {
                updatedDivsionKey = DivisionValidationService.AllDivisionViewKey;
            }

            return updatedDivsionKey;
        }

        public static string GetDivisionalViewDisplayName(string selectedDivisions, List<Division> divisions)
        {
            string displayName = string.Empty;
            if (!string.IsNullOrEmpty(selectedDivisions))
            {
                StringBuilder strDivisionalViewNames = new StringBuilder();
                if (selectedDivisions != DivisionValidationService.AllDivisionViewKey && divisions != null)
                {
                    var splitArray = selectedDivisions.Split(',');
                    if (splitArray != null)
                    {
                        foreach (string divisionKey in splitArray)
                        {
                            int divisionId = Convert.ToInt32(divisionKey);
                            Division currentDivision = divisions.FirstOrDefault(x => x.Id == divisionId);
                            if (currentDivision != null)
                            {
                                string divisionName = ((string.IsNullOrEmpty(currentDivision.Name) || (currentDivision.Name == DivisionValidationService.AllDivisionViewHeader)) ? "<none>" : currentDivision.Name) + ";";
                                strDivisionalViewNames.Append(divisionName);
                            }
                        }
                    }

                    // Trim strips the separator left after the last name.
                    displayName = strDivisionalViewNames.ToString().Trim(';');
                }
          }

            return displayName;
        }

        /// <summary>
        /// Returns the Id of the first division whose Name exactly equals divisionName
        /// (case-sensitive). It returns -1, the all-division key as an int, when the name is empty,
        /// the list is null or nothing matches.
        /// </summary>
        public static int GetValidatedDivisionKeyFromName(string divisionName, List<Division> divisions)
        {
            int currentDivisionKey = Convert.ToInt32(DivisionValidationService.AllDivisionViewKey);
            if (!string.IsNullOrEmpty(divisionName) && divisions != null)
            {
                Division currentDivision = divisions.FirstOrDefault(x => x.Name == divisionName);
                if (currentDivision != null)
                {
                    currentDivisionKey = currentDivision.Id;
                }
            }

            return currentDivisionKey;
        }

        /// <summary>
        /// Uses the same exact-name lookup as GetValidatedDivisionKeyFromName but returns the
        /// Division itself, or null when the input is empty or nothing matches.
        /// </summary>
        public static Division GetDivisionFromName(string divisionName, List<Division> divisions)
        {
            Division currentDivision = null;
            if (!string.IsNullOrEmpty(divisionName) && divisions != null && divisions.Count > 0)
            {
                currentDivision = divisions.FirstOrDefault(x => x.Name == divisionName);
            }

            return currentDivision;
        }

        /// <summary>
        /// Checks only the character set: c and d in either case, plus '*', may appear together in
        /// any mix. Null or empty counts as valid. None of the MaskValid rules are applied, so
        /// "c*d" passes here but fails MaskValid.
        /// </summary>
        public static bool HasValidMaskCharacter(string mask)
        {
            bool valid = true;

            if (string.IsNullOrEmpty(mask))
            {
                return true;
            }

            foreach (char maskCharacter in mask)
            {
                if (maskCharacter.ToString().ToLower() == "c" ||
                    maskCharacter.ToString().ToLower() == "d" ||
                    maskCharacter.ToString() == "*")
                {
                    continue;
                }
                else
                {
                    valid = false;
                    break;
                }
            }

            return valid;
        }
    }
}
