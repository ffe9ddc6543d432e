/*
 * Validates fund-column masks and splits them into their fund (F) run and subcode (S) part, then
 * uses that split to decide whether fund selections work at code level or subcode level. It also
 * resolves saved selection strings against a FundGroupGrouping hierarchy of categories, types,
 * codes and subcodes, where ids are separated by ';' (fund sets by ',') and "0" means nothing
 * specific. From those selections it builds display names and "in the list" FilterDetail objects.
 * When a configuration moves to another grouping, it converts ids to names in the source grouping
 * and then back to ids in the destination grouping. Every member is static and keeps no state of
 * its own; the only side effects are on passed-in objects, such as FundGroupSet.IsSelected, the
 * account column's saved selection and caller-supplied result lists.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace GarneBex.Services.TrialBalance
{
    /// <summary>
    ///  this class contains common logic across the application to get/split selected funds info
    /// </summary>
    public class FundValidationService
    {
        /// <summary>
        /// Saved-selection value meaning no specific funds or sets are chosen. The string parsers
        /// below return empty lists for it, the remapping methods write it when nothing carries
        /// over, and HasAccountMatchFundSet treats it as matching only rows whose code key and
        /// subcode key are both 0.
        /// </summary>
        public const string AllFundViewKey = "0";
        /// <summary>
        /// Label that replaces blank or single-space code and subcode text in the display-name
        /// builders. It is also the SubcodeText of the code-only combinations made by
        /// GetAllFundCodeSubCode.
        /// </summary>
        private const string AllSubcodeString = "All Subcode";

        /// <summary>
        /// Builds a new grouping with only Description set. The getters below that null-check
        /// Categories or Sets return empty results for it whenever those members are null.
        /// </summary>
        public static FundGroupGrouping GetNoneFundGroupGrouping()
        {
            return new FundGroupGrouping { Description = "New" };
        }

        /// <summary>
        /// Accepts two mask syntaxes, chosen by whether the mask contains '*'. A wildcard mask may
        /// use only S, * and F, needs both * and F, must start or end with *, and may have only S
        /// characters after its single F run and one '*'. A plain mask may use only S, C and F,
        /// needs both C and F, and may have no S before the F run. In both syntaxes the F
        /// characters and the S characters must each form one unbroken run. Each check only ever
        /// sets the flag to false, so one failure can't be undone by a later check.
        /// </summary>
        public static bool MaskValid(string mask)
        {
            var isMaskValid = true;

            // A null or empty mask is invalid here, unlike HasValidMaskCharacter, which accepts
            // it. Masks of one character are also rejected because they can't hold both required
            // letters.
            if (String.IsNullOrEmpty(mask))
            {
                isMaskValid = false;
            }
            else
            {
                if (mask.Length < 2)
                {
                    // we must have at least 2 character
                    isMaskValid = false;
                }
                else
                {
                    var hasWild = false;
                    var hasF = false;

                    // The presence of '*' picks the rule set. Masks without it fall through to the
                    // C-based rules further down, and a '*' mask without F is rejected outright.
                    if (mask.Contains("*"))
                    {
                        if (mask.Contains("F"))
                        {
                            // Only S, '*' and F may appear. Any other character, including C or a
                            // lower-case letter, clears the flag, so "*FC" is rejected here even
                            // though it would pass HasValidMaskCharacter.
                            foreach (var currentChar in mask)
                            {
                                if (currentChar.ToString() != "S" && currentChar.ToString() != "*" && currentChar.ToString() != "F")
                                {
                                    isMaskValid = false;
                                    break;
                                }
                            }

                            hasWild = false;
                            hasF = false;

                            foreach (var currentChar in mask)
                            {
                                if (currentChar.ToString() == "*")
                                {
                                    hasWild = true;
                                }
                                if (currentChar.ToString() == "F")
                                {
                                    hasF = true;
                                }
                            }

                            if (!hasWild || !hasF)
                            {
                                // fund column mask contains both wild (*) and F character
                                // it must include wild and f character
                                // it can include indivudual digit (S) as well
                                isMaskValid = false;
                            }

                            // The wildcard has to sit at one end. For example, "F*FS" fails here
                            // while "*FFS" and "FFS*" pass on to the run checks.
                            if (!mask.StartsWith("*") && !mask.EndsWith("*"))
                            {
                                // it is required it starts or ends with wild
                                isMaskValid = false;
                            }

                            // it is madatory to inlcude both F and s with wild, we will run below test to validate format 
                            if (isMaskValid)
                            {
                                // This single pass finds broken runs. Once a non-F character
                                // follows an F, a later F means a second F run and the mask is
                                // invalid. The S flags work the same way. For example, "*FSF"
                                // fails on its last F and "*SFS" fails on its last S.
                                var fStart = false;
                                var fSegmentStarts = false;
                                var sStart = false;
                                var sCompleted = false;

                                foreach (var currentChar in mask)
                                {
                                    if (currentChar.ToString() == "F")
                                    {
                                        fStart = true;
                                    }

                                    if (fStart && currentChar.ToString() != "F")
                                    {
                                        fSegmentStarts = true;
                                        fStart = false;
                                    }

                                    if (fSegmentStarts && currentChar.ToString() == "F")
                                    {
                                        isMaskValid = false;
                                        break;
                                    }

                                    if (currentChar.ToString() == "S")
                                    {
                                        sStart = true;
                                    }

                                    if (sStart && currentChar.ToString() != "S")
                                    {
                                        sStart = false;
                                        sCompleted = true;
                                    }

                                    if (sCompleted && currentChar.ToString() == "S")
                                    {
                                        isMaskValid = false;
                                        break;
                                    }
                                }
                                // GetFGSequence returns the F run followed by every S that comes
                                // after it, and the +1 allows for exactly one '*'. So every other
                                // character must belong to that sequence. Traces: "*FFS" gives
                                // "FFS", and 3+1=4 is valid. "FFS*" gives "FFS" and is valid.
                                // "*FF" gives "" because the F run never closes, and 0+1≠3 is
                                // invalid. "SFF*" gives "FF", and 2+1≠4 is invalid because the
                                // leading S is not counted.
                                var gSequence = GarneBex.Services.TrialBalance.FundValidationService.GetFGSequence(mask);
                                if (gSequence.Length + 1 != mask.Length)
                                {
                                    isMaskValid = false;
                                }
                            }
                        }
                        else
                        {
                            // fund column mask contains wild (*) but not F character
                            isMaskValid = false;
                        }
                    }
                    else
                    {
                        // Plain masks use C instead of '*'. Only S, C and F pass this character
                        // check.
                        foreach (var currentChar in mask)
                        {
                            if (currentChar.ToString() != "S" && currentChar.ToString() != "C" && currentChar.ToString() != "F")
                            {
                                isMaskValid = false;
                                break;
                            }
                        }

                        hasWild = false;
                        hasF = false;

                        // hasWild is reused here to record a C rather than a '*'. Both C and F
                        // must be present, so "FFSS" is rejected even though its characters are
                        // all allowed.
                        foreach (var currentChar in mask)
                        {
                            if (currentChar.ToString() == "C")
                            {
                                hasWild = true;
                            }
                            if (currentChar.ToString() == "F")
                            {
                                hasF = true;
                            }
                        }

                        if (!hasWild || !hasF)
                        {
                            // fund column mask must include both C and F character
                            // it can include indivudual digit (S) as well
                            isMaskValid = false;
                        }

                        // validate the order of the F and S segments
                        if (isMaskValid)
                        {
                            // This order check rejects three cases: an S before the F run, a
                            // second F run and a second S run. Traces: "CFFSS" passes. "SCFF"
                            // fails when its first F is reached because an S came earlier. "CFCF"
                            // fails on its second F. "CFFSCS" fails on its final S. A C may sit
                            // before, between or after the runs.
                            var fStarts = false;
                            var fIsCompleted = false;

                            var hasSBeforeF = false;

                            var sStarts = false;
                            var sIsCompleted = false;

                            foreach (var currentChar in mask)
                            {
                                // The flag is also set by an S that comes after the F run has
                                // ended, because fStarts is false by then. That only matters if
                                // another F follows, and such a mask is rejected either way.
                                if (!fStarts && currentChar.ToString() == "S")
                                    hasSBeforeF = true;

                                // check if sub sequence is after f character in the mask
                                // f-character after s character in the mask is not supported
                                if (currentChar.ToString() == "F")
                                {
                                    fStarts = true;
                                }

                                if (fStarts)
                                {
                                    if (hasSBeforeF)
                                    {
                                        isMaskValid = false;
                                        break;
                                    }
                                    else
                                    {
                                        if (currentChar.ToString() != "F")
                                        {
                                            fStarts = false;
                                            fIsCompleted = true;
                                        }
                                    }
                                }

                                if (fIsCompleted && currentChar.ToString() == "F")
                                {
                                    isMaskValid = false;
                                    break;
                                }

                                if (currentChar.ToString() == "S")
                                {
                                    sStarts = true;
                                }

                                if (sStarts && currentChar.ToString() != "S")
                                {
                                    sStarts = false;
                                    sIsCompleted = true;
                                }

                                if (sIsCompleted && currentChar.ToString() == "S")
                                {
                                    isMaskValid = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return isMaskValid;
        }

        /// <summary>
        /// Returns the characters of the F run followed by every S that appears after the run ends.
        /// For example, "CFFSS" gives "FFSS" and "*FFS" gives "FFS". The F part is copied only when
        /// a non-F character closes the run, so a mask that ends in F gives "". An S before the run
        /// is never included, so "SFF*" gives "FF". A null or empty mask gives "".
        /// </summary>
        public static string GetFGSequence(string mask)
        {
            var fStarts = false;
            var fSequence = string.Empty;
            var fgSequence = string.Empty;
            var fgCompleted = false;
            if (!string.IsNullOrEmpty(mask))
            {
                foreach (var currentChar in mask)
                {
                    if (currentChar.ToString() == "F")
                    {
                        fStarts = true;
                    }

                    if (fStarts)
                    {
                        if (currentChar.ToString() != "F")
                        {
                            fStarts = false;
                            fgCompleted = true;
                            // This snapshot of the F run is taken at the first non-F character.
                            // The S characters that follow are appended to it, not to fSequence.
                            fgSequence = fSequence;
                        }
                        else
                        {
                            fSequence += currentChar.ToString();
                        }
                    }

                    if (fgCompleted && currentChar.ToString() == "S")
                    {
                        fgSequence += currentChar.ToString();
                    }
                }
            }
            return fgSequence;
        }

        /// <summary>
        /// Every F character is appended, because each F sets fStarts again before the append. So
        /// the result is one F per F in the mask, even across breaks: "CFFSS" gives "FF" and "FSF"
        /// also gives "FF". A null or empty mask gives "".
        /// </summary>
        public static string GetFSequence(string mask)
        {
            var fStarts = false;
            var fSequence = string.Empty;
            if (!string.IsNullOrEmpty(mask))
            {
                foreach (var currentChar in mask)
                {
                    if (currentChar.ToString() == "F")
                    {
                        fStarts = true;
                    }

                    if (fStarts)
                    {
                        if (currentChar.ToString() != "F")
                        {
                            fStarts = false;
                        }
                        else
                        {
                            fSequence += currentChar.ToString();
                        }
                    }
                }
            }
            return fSequence;
        }

        /// <summary>
        /// Collects the S characters that appear after the first F run has ended. For example,
        /// "CFFSS" gives "SS", "*FFS" gives "S", "SCFF" gives "" and "*FF" gives "". This is the
        /// subcode part of the mask that HasGSequence tests for.
        /// </summary>
        public static string GetGSequence(string mask)
        {
            var fStarts = false;
            var gSequence = string.Empty;
            var gCompleted = false;
            if (!string.IsNullOrEmpty(mask))
            {
                foreach (var currentChar in mask)
                {
                    if (currentChar.ToString() == "F")
                    {
                        fStarts = true;
                    }

                    if (fStarts && currentChar.ToString() != "F")
                    {
                        fStarts = false;
                        gCompleted = true;
                    }

                    if (gCompleted && currentChar.ToString() == "S")
                    {
                        gSequence += currentChar.ToString();
                    }
                }
            }
            return gSequence;
        }

        /// <summary>
        /// True when the mask has subcode S characters after its F run. Most callers below use this
        /// to choose subcode-level ids and the FundSubCodeKey column over code-level ids and
        /// FundCodeKey. A null mask gives false.
        /// </summary>
        public static bool HasGSequence(string mask)
        {
            var result = false;
            if (!String.IsNullOrEmpty(GetGSequence(mask)))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Checks only that each character is one of C, F, '*' or S; it does not check order or the
        /// required letters. A null or empty mask counts as valid here, so MaskValid is still
        /// needed for a full check.
        /// </summary>
        public static bool HasValidMaskCharacter(string mask)
        {
            var valid = true;

            if (string.IsNullOrEmpty(mask))
            {
                return true;
            }

            foreach (var currentChar in mask)
            {
                if (currentChar.ToString() != "C" && currentChar.ToString() != "F" && currentChar.ToString() != "*" && currentChar.ToString() != "S")
                {
                    valid = false;
                    break;
                }
            }

            return valid;
        }

        /// <summary>
        /// Flattens the hierarchy into every fund code, in category, then type, then code order. A
        /// null grouping or null Categories gives an empty list, and a type whose Types list is
        /// null is skipped. Each type's Codes must be non-null or the foreach throws. A code listed
        /// under two types appears twice. Most lookups and remappings below start from this list.
        /// </summary>
        public static List<FundGroupCode> GetFundGroupCodes(FundGroupGrouping fundGroupGrouping)
        {
            var results = new List<FundGroupCode>();

            if (fundGroupGrouping != null)
            {
                if (fundGroupGrouping.Categories != null)
                {
                    foreach (var currnetCategory in fundGroupGrouping.Categories)
                    {
                        if (currnetCategory.Types != null)
                        {
                            foreach (var currentType in currnetCategory.Types)
                            {
                                foreach (var currentCode in currentType.Codes)
                                {
                                    results.Add(currentCode);
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Uses the same traversal as GetFundGroupCodes but only reports whether any type holds at
        /// least one code. It gives false for a null grouping, null Categories or types with empty
        /// code lists. Once set, the result stays true for the rest of the loops.
        /// </summary>
        public static bool HasFundGroupCodes(FundGroupGrouping fundGroupGrouping)
        {
            var result = false;
            if (fundGroupGrouping != null)
            {
                if (fundGroupGrouping.Categories != null)
                {
                    foreach (var currentCategory in fundGroupGrouping.Categories)
                    {
                        if (currentCategory.Types != null)
                        {
                            foreach (var currentType in currentCategory.Types)
                            {
                                foreach (var currentCode in currentType.Codes)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same flattening as GetFundGroupCodes, but each code is wrapped together with the Id of
        /// its category and of its type. So a code that appears under several types yields one
        /// entry per placement, each with different ids.
        /// </summary>
        public static List<FundCategoryTypeCodeId> GetAllCodeWithCategoryAndType(FundGroupGrouping fundGroupGrouping)
        {
            var results = new List<FundCategoryTypeCodeId>();

            if (fundGroupGrouping != null)
            {
                if (fundGroupGrouping.Categories != null)
                {
                    foreach (var currentCategory in fundGroupGrouping.Categories)
                    {
                        if (currentCategory.Types != null)
                        {
                            foreach (var currentType in currentCategory.Types)
                            {
                                foreach (var currentCode in currentType.Codes)
                                {
                                    var item = new FundCategoryTypeCodeId();

                                    item.CategoryId = currentCategory.Id;
                                    item.TypeId = currentType.Id;
                                    item.FundGroupCode = currentCode;

                                    results.Add(item);
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Turns a saved ';'-separated id string into FundSelected items for display and filtering.
        /// It returns empty when the string is null, empty or "0", or when there are no codes. When
        /// hasSubCodeInMask is true each token is a subcode id and CodeText comes from the parent
        /// code. Otherwise each token is a code id and SubcodeText stays empty. Output order
        /// follows the tokens, repeated tokens give repeated items, and ids that are not found are
        /// dropped.
        /// </summary>
        public static List<FundSelected> GetSelectedFundCodeSubCodes(string fundCodeSubCodeIds, List<FundGroupCode> fundGroupCodes, bool hasSubCodeInMask)
        {
            var selected = new List<FundSelected>();

            if (!String.IsNullOrEmpty(fundCodeSubCodeIds))
            {
                if (fundGroupCodes != null)
                {
                    if (fundGroupCodes.Count > 0)
                    {
                        if (fundCodeSubCodeIds != "0")
                        {
                            // Empty tokens are skipped, so "5;;9;" yields only 5 and 9. A
                            // non-empty token must parse as Int32, or Convert.ToInt32 throws
                            // FormatException when the lookup compares it.
                            var ids = fundCodeSubCodeIds.Split(';');

                            foreach (var fundCodeSubCode in ids)
                            {
                                if (!String.IsNullOrEmpty(fundCodeSubCode))
                                {
                                    var savedId = Convert.ToInt32("0");
                                    string savedCodeText = string.Empty;
                                    string savedSubcodeText = string.Empty;
                                    string savedDescription = string.Empty;

                                    // Codes are searched in order, and the first code whose
                                    // Subcodes contain the id supplies the parent code text. The
                                    // search stops at that match even when the subcode's Id is not
                                    // positive, in which case nothing is added for the token. A
                                    // "0" token is never matched in this branch.
                                    if (hasSubCodeInMask)
                                    {
                                        // all fund subcode (subcode id = 0 - currently not supporting individual fund subcode)
                                        foreach (var currentCode in fundGroupCodes)
                                        {
                                            if (fundCodeSubCode != "0" && currentCode.Subcodes != null)
                                            {
                                                var subcode = currentCode.Subcodes.FirstOrDefault(x => x.Id == Convert.ToInt32(fundCodeSubCode));
                                                if (subcode != null)
                                                {
                                                    savedId = subcode.Id;
                                                    savedCodeText = currentCode.Code;
                                                    savedSubcodeText = subcode.Code;
                                                    savedDescription = subcode.Description;

                                                    if (savedId > 0)
                                                    {
                                                        var newItem = new FundSelected();

                                                        newItem.Id = savedId;
                                                        newItem.CodeText = savedCodeText;
                                                        newItem.SubcodeText = savedSubcodeText;
                                                        newItem.Description = savedDescription;

                                                        selected.Add(newItem);
                                                    }

                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // all fund
                                        var currentCode = fundGroupCodes.FirstOrDefault(x => x.Id == Convert.ToInt32(fundCodeSubCode));
                                        // In code mode the token is matched against code Ids. Only
                                        // positive ids are kept, and SubcodeText stays empty
                                        // because the code has no subcode here.
                                        if (currentCode != null)
                                        {
                                            savedId = currentCode.Id;
                                            savedCodeText = currentCode.Code;
                                            savedDescription = currentCode.Description;

                                            if (savedId > 0)
                                            {
                                                var newItem = new FundSelected();

                                                newItem.Id = savedId;
                                                newItem.CodeText = savedCodeText;
                                                newItem.SubcodeText = savedSubcodeText;
                                                newItem.Description = savedDescription;

                                                selected.Add(newItem);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return selected;
        }

        /// <summary>
        /// Same resolution as the string overload, but the input is a list of Code texts and the
        /// output is ids. The remapping methods use it to find, in a destination grouping, the
        /// codes or subcodes whose text matches names taken from a source grouping. For example,
        /// ["A01","B02"] in code mode gives the Ids of the codes whose Code equals those strings.
        /// Text that is not found, and ids that are not positive, are skipped.
        /// </summary>
        public static List<int> GetSelectedFundCodeSubCodes(List<string> fundCodeSubCodeIds, List<FundGroupCode> fundGroupCodes, bool hasSubCodeInMask)
        {
            var result = new List<int>();

            if (fundCodeSubCodeIds != null)
            {
                if (fundGroupCodes != null)
                {
                    if (fundGroupCodes.Count > 0)
                    {
                        foreach (var fundCodeSubCode in fundCodeSubCodeIds)
                        {
                            if (!String.IsNullOrEmpty(fundCodeSubCode))
                            {
                                var savedId = Convert.ToInt32("0");

                                if (hasSubCodeInMask)
                                {
                                    // all fund subcode (subcode id = 0 - currently not supporting individual fund subcode)
                                    foreach (var currentCode in fundGroupCodes)
                                    {
                                        if (fundCodeSubCode != "0" && currentCode.Subcodes != null)
                                        {
                                            // Subcode text is compared with ordinal,
                                            // case-sensitive equality. If several parent codes
                                            // have a subcode with the same text, the first parent
                                            // in list order wins. Only a "0" entry is skipped in
                                            // this branch; the code-level branch below looks it up
                                            // like any other text.
                                            var subcode = currentCode.Subcodes.FirstOrDefault(x => x.Code == fundCodeSubCode);
                                            if (subcode != null)
                                            {
                                                savedId = subcode.Id;

                                                if (savedId <= 0)
                                                {
                                                    break;
                                                }

                                                result.Add(savedId);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // all fund
                                    var currentCode = fundGroupCodes.FirstOrDefault(x => x.Code == fundCodeSubCode);
                                    if (currentCode != null)
                                    {
                                        savedId = currentCode.Id;

                                        if (savedId > 0)
                                        {
                                            result.Add(savedId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a ';'-separated string of fund type ids. Categories are searched in order, and
        /// the first type with a matching Id supplies the item. CodeText gets the category
        /// Description, and both SubcodeText and Description get the type Description.
        /// GetDisplayNameSelectedType and GetFundNameFromSelected read SubcodeText. The method
        /// returns empty for "0", empty input, a null grouping or no categories.
        /// </summary>
        public static List<FundSelected> GetSelectedFundTypes(string fundCategoryTypeIds, FundGroupGrouping fundGroupGrouping)
        {
            var selected = new List<FundSelected>();

            if (!String.IsNullOrEmpty(fundCategoryTypeIds))
            {
                if (fundGroupGrouping != null)
                {
                    if (fundGroupGrouping.Categories != null)
                    {
                        if (fundGroupGrouping.Categories.Count > 0)
                        {
                            if (fundCategoryTypeIds != "0")
                            {
                                var ids = fundCategoryTypeIds.Split(';');

                                foreach (var fundCodeSubCode in ids)
                                {
                                    if (!String.IsNullOrEmpty(fundCodeSubCode))
                                    {
                                        var savedId = Convert.ToInt32("0");
                                        string savedCodeText = string.Empty;
                                        string savedSubcodeText = string.Empty;
                                        string savedDescription = string.Empty;

                                        // all fund type
                                        foreach (var category in fundGroupGrouping.Categories)
                                        {
                                            if (fundCodeSubCode != "0" && category.Types != null)
                                            {
                                                // Tokens must be Int32 text or the comparison
                                                // throws. A category with null Types is skipped, and
                                                // a matched type with a non-positive Id stops the
                                                // search without adding an item.
                                                var type = category.Types.FirstOrDefault(x => x.Id == Convert.ToInt32(fundCodeSubCode));
                                                if (type != null)
                                                {
                                                    savedId = type.Id;
                                                    savedCodeText = category.Description;
                                                    savedSubcodeText = type.Description;
                                                    savedDescription = type.Description;

                                                    if (savedId > 0)
                                                    {
                                                        var newItem = new FundSelected();

                                                        newItem.Id = savedId;
                                                        newItem.CodeText = savedCodeText;
                                                        newItem.SubcodeText = savedSubcodeText;
                                                        newItem.Description = savedDescription;

                                                        selected.Add(newItem);
                                                    }

                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return selected;
        }

        /// <summary>
        /// List overload that matches type Description text instead of Id and returns the type Ids.
        /// A description shared by types in several categories resolves to the first match in
        /// category order. Entries equal to "0" are skipped.
        /// </summary>
        public static List<int> GetSelectedFundTypes(List<string> fundCategoryTypeIds, FundGroupGrouping fundGroupGrouping)
        {
            var result = new List<int>();

            if (fundCategoryTypeIds != null)
            {
                if (fundGroupGrouping != null)
                {
                    if (fundGroupGrouping.Categories != null)
                    {
                        if (fundGroupGrouping.Categories.Count > 0)
                        {
                            foreach (var fundCodeSubCode in fundCategoryTypeIds)
                            {
                                if (!String.IsNullOrEmpty(fundCodeSubCode))
                                {
                                    var savedId = Convert.ToInt32("0");

                                    // all fund type
                                    foreach (var category in fundGroupGrouping.Categories)
                                    {
                                        if (fundCodeSubCode != "0" && category.Types != null)
                                        {
                                            var type = category.Types.FirstOrDefault(x => x.Description == fundCodeSubCode);
                                            if (type != null)
                                            {
                                                savedId = type.Id;

                                                if (savedId <= 0)
                                                {
                                                    break;
                                                }

                                                result.Add(savedId);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a ';'-separated string of category ids against Categories. Matched categories
        /// give an item whose CodeText is the category Description. Description is left empty and
        /// SubcodeText is not set. Non-positive ids and tokens that are not found are dropped, and
        /// "0" or empty input gives an empty list.
        /// </summary>
        public static List<FundSelected> GetSelectedFundCategories(string fundCategoryTypeIds, FundGroupGrouping fundGroupGrouping)
        {
            var selected = new List<FundSelected>();

            if (!String.IsNullOrEmpty(fundCategoryTypeIds))
            {
                if (fundGroupGrouping != null)
                {
                    if (fundGroupGrouping.Categories != null)
                    {
                        if (fundGroupGrouping.Categories.Count > 0)
                        {
                            if (fundCategoryTypeIds != "0")
                            {
                                var ids = fundCategoryTypeIds.Split(';');

                                foreach (var fundCodeSubCode in ids)
                                {
                                    if (!String.IsNullOrEmpty(fundCodeSubCode))
                                    {
                                        var savedId = Convert.ToInt32("0");
                                        string savedCodeText = string.Empty;
                                        string savedDescription = string.Empty;

                                        // all fund category
                                        var category = fundGroupGrouping.Categories.FirstOrDefault(x => x.Id == Convert.ToInt32(fundCodeSubCode));
                                        if (category != null)
                                        {
                                            savedId = category.Id;
                                            savedCodeText = category.Description;

                                            if (savedId > 0)
                                            {
                                                var newItem = new FundSelected();

                                                newItem.Id = savedId;
                                                newItem.CodeText = savedCodeText;
                                                newItem.Description = savedDescription;

                                                selected.Add(newItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return selected;
        }

        /// <summary>
        /// List overload that matches category Description text and returns the category Ids.
        /// Duplicate descriptions resolve to the first category in order. Unlike the type overload,
        /// a "0" entry is looked up like any other text.
        /// </summary>
        public static List<int> GetSelectedFundCategories(List<string> fundCategoryTypeIds, FundGroupGrouping fundGroupGrouping)
        {
            var result = new List<int>();

            if (fundCategoryTypeIds != null)
            {
                if (fundGroupGrouping != null)
                {
                    if (fundGroupGrouping.Categories != null)
                    {
                        if (fundGroupGrouping.Categories.Count > 0)
                        {
                            foreach (var fundCodeSubCode in fundCategoryTypeIds)
                            {
                                if (!String.IsNullOrEmpty(fundCodeSubCode))
                                {
                                    var savedId = Convert.ToInt32("0");

                                    // all fund category
                                    var category = fundGroupGrouping.Categories.FirstOrDefault(x => x.Description == fundCodeSubCode);
                                    if (category != null)
                                    {
                                        savedId = category.Id;

                                        if (savedId > 0)
                                        {
                                            result.Add(savedId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lists every selectable fund for a picker. In subcode mode there is one entry per
        /// subcode, carrying both the code and the subcode keys and text and the subcode's display
        /// index. In code mode there is one entry per code with SubcodeKey -1 and the code's
        /// DisplayIndex. fundGroupCodes must be non-null, and in subcode mode each code's Subcodes
        /// must be non-null, because both are iterated without checks.
        /// </summary>
        public static List<FundCodeSubcodeCombination> GetAllFundCodeSubCode(List<FundGroupCode> fundGroupCodes, bool hasSubCodeInMask)
        {
            var result = new List<FundCodeSubcodeCombination>();

            if (fundGroupCodes.Count == 0)
            {
                return result;
            }

            foreach (var currentCode in fundGroupCodes)
            {
                if (hasSubCodeInMask)
                {
                    foreach (var subcode in currentCode.Subcodes)
                    {
                        var fundCodeSubCode = new FundCodeSubcodeCombination
                        {
                            CodeKey = currentCode.Id,
                            CodeDescription = currentCode.Description,
                            CodeText = currentCode.Code,
                            SubcodeKey = subcode.Id,
                            SubcodeDescription = subcode.Description,
                            SubcodeText = subcode.Code,
                            SubcodeDisplayIndex = subcode.DisplayIndex
                        };

                        result.Add(fundCodeSubCode);
                    }
                }
                else
                {
                    var fundCodeSubCode = new FundCodeSubcodeCombination
                    {
                        CodeKey = currentCode.Id,
                        CodeDescription = currentCode.Description,
                        CodeText = currentCode.Code,
                        SubcodeKey = -1,
                        SubcodeDescription = " ",
                        SubcodeText = " ",
                        DisplayIndex = currentCode.DisplayIndex
                    };

                    // This replaces the " " set in the initializer, so code-only rows show the
                    // all-subcode label in the subcode column.
                    fundCodeSubCode.SubcodeText = AllSubcodeString;
                    result.Add(fundCodeSubCode);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one combination per type, where CodeKey and CodeText are the category Id and
        /// Description and SubcodeKey and SubcodeText are the type Id and Description. Null
        /// grouping, null Categories or an empty category list give an empty result. Each
        /// category's Types must be non-null here.
        /// </summary>
        public static List<FundCodeSubcodeCombination> GetAllFundTypes(FundGroupGrouping fundGroupGrouping)
        {
            var result = new List<FundCodeSubcodeCombination>();

            if (fundGroupGrouping == null)
            {
                return result;
            }

            if (fundGroupGrouping.Categories == null)
            {
                return result;
            }

            if (fundGroupGrouping.Categories.Count == 0)
            {
                return result;
            }

            foreach (var category in fundGroupGrouping.Categories)
            {
                foreach (var type in category.Types)
                {
                    var fundCodeSubCode = new FundCodeSubcodeCombination
                    {
                        CodeKey = category.Id,
                        CodeText = category.Description,

                        SubcodeKey = type.Id,
                        SubcodeText = type.Description,
                        SubcodeDisplayIndex = type.DisplayIndex
                    };

                    result.Add(fundCodeSubCode);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one combination per category, with CodeKey and CodeText taken from the category.
        /// The category's DisplayIndex goes into SubcodeDisplayIndex, and the subcode fields are
        /// left unset.
        /// </summary>
        public static List<FundCodeSubcodeCombination> GetAllCategories(FundGroupGrouping fundGroupGrouping)
        {
            var result = new List<FundCodeSubcodeCombination>();

            if (fundGroupGrouping == null)
            {
                return result;
            }

            if (fundGroupGrouping.Categories == null)
            {
                return result;
            }

            if (fundGroupGrouping.Categories.Count == 0)
            {
                return result;
            }

            foreach (var category in fundGroupGrouping.Categories)
            {
                var fundCodeSubCode = new FundCodeSubcodeCombination
                {
                    CodeKey = category.Id,
                    CodeText = category.Description,
                    SubcodeDisplayIndex = category.DisplayIndex
                };

                result.Add(fundCodeSubCode);
            }

            return result;
        }

        /// <summary>
        /// Joins the selection for display. With subcodes each item becomes "code,subcode;" and
        /// without them "code;". Blank or single-space text becomes the all-subcode label, and the
        /// final ';' is trimmed. For example, items (A, 01) and (B, blank) with hasSubCode give
        /// "A,01;B,All Subcode". A null list gives "".
        /// </summary>
        public static string GetDisplayNameSelectedCodeSubCode(List<FundSelected> selectedCodeSubcodes, bool hasSubCode)
        {
            var convertedCodeSubCode = new StringBuilder();

            var displayName = string.Empty;

            if (selectedCodeSubcodes != null)
            {
                foreach (var currentCodeSubCode in selectedCodeSubcodes)
                {
                    if (hasSubCode)
                    {
                        var codeText = (string.IsNullOrEmpty(currentCodeSubCode.CodeText) || currentCodeSubCode.CodeText == " ") ? GarneBex.Services.TrialBalance.FundValidationService.AllSubcodeString : currentCodeSubCode.CodeText;
                        codeText = codeText + ",";

                        convertedCodeSubCode.Append(codeText);

                        var subcodeText = (string.IsNullOrEmpty(currentCodeSubCode.SubcodeText) || currentCodeSubCode.SubcodeText == " ") ? GarneBex.Services.TrialBalance.FundValidationService.AllSubcodeString : currentCodeSubCode.SubcodeText;
                        subcodeText = subcodeText + ";";

                        convertedCodeSubCode.Append(subcodeText);
                    }
                    else
                    {
                        var codeText = (string.IsNullOrEmpty(currentCodeSubCode.CodeText) || currentCodeSubCode.CodeText == " ") ? GarneBex.Services.TrialBalance.FundValidationService.AllSubcodeString : currentCodeSubCode.CodeText;
                        codeText = codeText + ";";

                        convertedCodeSubCode.Append(codeText);
                    }
                }
                displayName = convertedCodeSubCode.ToString().Trim(',');
            }

            displayName = displayName.ToString().Trim(';');

            return displayName;
        }

        /// <summary>
        /// Joins each item's SubcodeText with ';'. For items from GetSelectedFundTypes this is the
        /// type Description. Blank or single-space text becomes the all-subcode label, and a null
        /// list gives "".
        /// </summary>
        public static string GetDisplayNameSelectedType(List<FundSelected> selectedCodeSubcodes)
        {
            var convertedCodeSubCode = new StringBuilder();

            var displayName = string.Empty;

            if (selectedCodeSubcodes != null)
            {
                foreach (var currentCodeSubCode in selectedCodeSubcodes)
                {
                    var subcodeText = (string.IsNullOrEmpty(currentCodeSubCode.SubcodeText) || currentCodeSubCode.SubcodeText == " ") ? GarneBex.Services.TrialBalance.FundValidationService.AllSubcodeString : currentCodeSubCode.SubcodeText;
                    subcodeText = subcodeText + ";";

                    convertedCodeSubCode.Append(subcodeText);
                }
                displayName = convertedCodeSubCode.ToString().Trim(',');
            }

            displayName = displayName.ToString().Trim(';');

            return displayName;
        }

        /// <summary>
        /// Joins each item's CodeText with ';'. For items from GetSelectedFundCategories this is
        /// the category Description. Blank or single-space text becomes the all-subcode label, and
        /// a null list gives "".
        /// </summary>
        public static string GetDisplayNameSelectedCategoy(List<FundSelected> selectedCodeSubcodes)
        {
            var convertedCodeSubCode = new StringBuilder();

            var displayName = string.Empty;

            if (selectedCodeSubcodes != null)
            {
                foreach (var currentCodeSubCode in selectedCodeSubcodes)
                {
                    var codeText = (string.IsNullOrEmpty(currentCodeSubCode.CodeText) || currentCodeSubCode.CodeText == " ") ? GarneBex.Services.TrialBalance.FundValidationService.AllSubcodeString : currentCodeSubCode.CodeText;
                    codeText = codeText + ";";

                    convertedCodeSubCode.Append(codeText);
                }
                displayName = convertedCodeSubCode.ToString().Trim(',');
            }

            displayName = displayName.ToString().Trim(';');

            return displayName;
        }

        /// <summary>
        /// Serialises the selection back into the ';'-separated id form that the string overloads
        /// above parse. A non-positive Id is written as "0", so ids 5, -1 and 7 give "5;0;7". A
        /// null or empty list gives "".
        /// </summary>
        public static string GetSavedCodeSubCode(List<FundSelected> selectedCodeSubcodes)
        {
            var convertedCodeSubCode = new StringBuilder();

            var ids = string.Empty;

            if (selectedCodeSubcodes != null)
            {
                foreach (var currentCodeSubCode in selectedCodeSubcodes)
                {
                    var subcodeText = (currentCodeSubCode.Id <= 0 ? "0" : currentCodeSubCode.Id.ToString()) + ";";

                    convertedCodeSubCode.Append(subcodeText);
                }
                ids = convertedCodeSubCode.ToString().Trim(';');
            }

            return ids;
        }

        /// <summary>
        /// Builds the fund filter for a grid configuration from its AccountNumber column, which
        /// holds the fund filter type and the saved selection. The subcode mode comes from the
        /// grouping's mask. currentconfig must be non-null. If Details is null, the grouping is
        /// null or there is no AccountNumber column, the id list stays empty and the result is
        /// null.
        /// </summary>
        public static FilterDetail GetFilterFund(TrialBalanceGridConfig currentconfig, FundGroupGrouping fundGrouping)
        {
            var ids = new List<int>();
            var fundFilterType = FundFilterType.None;
            var hasSubCode = false;

            if (currentconfig.Details != null)
            {
                if (fundGrouping != null)
                {
                    var accountConfigDetail = currentconfig.Details.FirstOrDefault(x => x.ColumnType == TbFieldType.AccountNumber);
                    if (accountConfigDetail != null)
                    {
                        fundFilterType = accountConfigDetail.FundFilterType;
                        var savedSelectedFundItems = accountConfigDetail.SavedSelectedFundItems;

                        hasSubCode = HasGSequence(fundGrouping.Mask);

                        GarneBex.Services.TrialBalance.FundValidationService.GetFilterFundMain(fundGrouping, fundFilterType, savedSelectedFundItems, hasSubCode, ids);
                    }
                }
            }

            return GarneBex.Services.TrialBalance.FundValidationService.GetFilterFundDetail(fundFilterType, ids, hasSubCode);
        }

        /// <summary>
        /// Same as the configuration overload, but the caller supplies the filter type, the saved
        /// string and the subcode mode directly. GetFormulaFundFilter and GetFormulaFundSetFilter
        /// use this to turn a single id into a filter.
        /// </summary>
        public static FilterDetail GetFilterFund(FundFilterType fundFilterType, string savedSelectedFundItems, FundGroupGrouping fundGrouping, bool hasSubFund)
        {
            var ids = new List<int>();

            if (fundGrouping != null)
            {
                GarneBex.Services.TrialBalance.FundValidationService.GetFilterFundMain(fundGrouping, fundFilterType, savedSelectedFundItems, hasSubFund, ids);
            }

            return GarneBex.Services.TrialBalance.FundValidationService.GetFilterFundDetail(fundFilterType, ids, hasSubFund);
        }

        /// <summary>
        /// Wraps the ids in an "in the list" comparison whose value is "( 1,2,3 )". The last comma
        /// is removed before wrapping. No ids, or a filter type other than the four handled below
        /// (for example None), gives null, so callers must null-check the result.
        /// </summary>
        public static FilterDetail GetFilterFundDetail(FundFilterType fundFilterType, List<int> fileterIds, bool hasSubCode = false)
        {
            var filterItemIds = new StringBuilder();

            foreach (var currentId in fileterIds)
            {
                filterItemIds.Append(string.Format("{0},", currentId));
            }

            if (filterItemIds.Length > 0)
            {
                filterItemIds.Remove(filterItemIds.Length - 1, 1);
            }
            else
            {
                return null;
            }

            // For code/subcode selections the ids are subcode keys when the mask has a subcode
            // part and fund code keys otherwise. So hasSubCode must match the way the ids were
            // resolved.
            if (fundFilterType == FundFilterType.FundCodeSubcode)
            {
                var colType = (hasSubCode == true) ? TbFieldType.FundSubCodeKey : TbFieldType.FundCodeKey;

                return new FilterDetail
                {
                    IsTrialBalanceViewfilter = false,
                    Field = new FilterField { ColType = colType },
                    Comparison = new FilterFieldComparison
                    {
                        Index = FilterFieldComparisonIndex.InTheList
                    },
                    BaseComparisonValue = string.Format("( {0} )", filterItemIds)
                };
            }

            if (fundFilterType == FundFilterType.FundType)
            {
                return new FilterDetail
                {
                    IsTrialBalanceViewfilter = false,
                    Field = new FilterField { ColType = TbFieldType.FundTypeKey },
                    Comparison = new FilterFieldComparison
                    {
                        Index = FilterFieldComparisonIndex.InTheList
                    },
                    BaseComparisonValue = string.Format("( {0} )", filterItemIds)
                };
            }

            if (fundFilterType == FundFilterType.FundCategory)
            {
                return new FilterDetail
                {
                    IsTrialBalanceViewfilter = false,
                    Field = new FilterField { ColType = TbFieldType.FundCategoryKey },
                    Comparison = new FilterFieldComparison
                    {
                        Index = FilterFieldComparisonIndex.InTheList
                    },
                    BaseComparisonValue = string.Format("( {0} )", filterItemIds)
                };
            }

            if (fundFilterType == FundFilterType.FundCode)
            {
                return new FilterDetail
                {
                    IsTrialBalanceViewfilter = false,
                    Field = new FilterField { ColType = TbFieldType.FundCodeKey },
                    Comparison = new FilterFieldComparison
                    {
                        Index = FilterFieldComparisonIndex.InTheList
                    },
                    BaseComparisonValue = string.Format("( {0} )", filterItemIds)
                };
            }

            return null;
        }

        /// <summary>
        /// Only an AccountNumber column carries fund settings; any other column is left untouched.
        /// </summary>
        public static void UpdateFundViewKeys(TrialBalanceGridConfigDetail accountConfigDetail, Dictionary<FundGroupGrouping, FundGroupGrouping> mapSourceDetsinationFundGroupGroupingsKeys)
        {
            if (accountConfigDetail.ColumnType == TbFieldType.AccountNumber)
            {
                GarneBex.Services.TrialBalance.FundValidationService.UpdateFundViewKeyMain(mapSourceDetsinationFundGroupGroupingsKeys, accountConfigDetail);
            }
        }

        /// <summary>
        /// Only the first AccountNumber detail in the list is remapped. A null list is ignored.
        /// </summary>
        public static void UpdateFundViewKeys(List<TrialBalanceGridConfigDetail> currentconfigDetails, Dictionary<FundGroupGrouping, FundGroupGrouping> mapSourceDetsinationFundGroupGroupingsKeys)
        {
            if (currentconfigDetails != null)
            {
                var accountConfigDetail = currentconfigDetails.FirstOrDefault(x => x.ColumnType == TbFieldType.AccountNumber);
                if (accountConfigDetail != null)
                {
                    GarneBex.Services.TrialBalance.FundValidationService.UpdateFundViewKeyMain(mapSourceDetsinationFundGroupGroupingsKeys, accountConfigDetail);
                }
            }
        }

        /// <summary>
        /// Adds at most one fund filter for a single fund named in a formula. When hasId is true,
        /// fundName is an id and must be Int32 text. Otherwise it is resolved by Code, type
        /// Description or category Description, depending on the filter type. fundGroupGrouping
        /// must be non-null because its Mask is read first. For FundCode the subcode part of the
        /// mask is ignored and only code texts are matched.
        /// </summary>
        public static void GetFormulaFundFilter(List<FilterDetail> filters, FundFilterType fundFilterType, string fundName, FundGroupGrouping fundGroupGrouping, bool hasId = false)
        {
            var fundNames = new List<string>();
            fundNames.Add(fundName);

            var idsResult = new List<int>();

            var hasSubCode = HasGSequence(fundGroupGrouping.Mask);

            if (fundFilterType == FundFilterType.FundCodeSubcode)
            {
                if (hasId)
                {
                    idsResult.Add(Convert.ToInt32(fundName));
                }
                else
                {
                    var fundGroupCodes = GarneBex.Services.TrialBalance.FundValidationService.GetFundGroupCodes(fundGroupGrouping);

                    idsResult = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCodeSubCodes(fundNames, fundGroupCodes, hasSubCode);
                }
            }
            else if (fundFilterType == FundFilterType.FundType)
            {
                if (hasId)
                {
                    idsResult.Add(Convert.ToInt32(fundName));
                }
                else
                {
                    idsResult = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundTypes(fundNames, fundGroupGrouping);
                }
            }
            else if (fundFilterType == FundFilterType.FundCategory)
            {
                if (hasId)
                {
                    idsResult.Add(Convert.ToInt32(fundName));
                }
                else
                {
                    idsResult = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCategories(fundNames, fundGroupGrouping);
                }
            }

            else if (fundFilterType == FundFilterType.FundCode)
            {
                if (hasId)
                {
                    idsResult.Add(Convert.ToInt32(fundName));
                }
                else
                {
                    var fundGroupCodes = GarneBex.Services.TrialBalance.FundValidationService.GetFundGroupCodes(fundGroupGrouping);

                    idsResult = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCodeSubCodes(fundNames, fundGroupCodes, false);
                }
            }

            if (idsResult.Count > 0)
            {
                // Only the first resolved id is used. It is passed back as a string through
                // GetFilterFund, which checks it again against the grouping, so an id that is not
                // found there yields null and no filter is added.
                var filterDetail = GarneBex.Services.TrialBalance.FundValidationService.GetFilterFund(fundFilterType, idsResult[0].ToString(), fundGroupGrouping, hasSubCode);

                if (filterDetail != null)
                {
                    filters.Add(filterDetail);
                }
            }
        }

        /// <summary>
        /// Decides whether an account row belongs to a fund set. For "0" only a row with code key 0
        /// and subcode key 0 matches. For a Fund set the ';'-separated list is compared with the
        /// code key, and for a SubFund set with the subcode key. For example, "3;7" with Fund and
        /// code key 7 gives true. Any other set type gives false. A token that is not Int32 text
        /// throws.
        /// </summary>
        public static bool HasAccountMatchFundSet(int fundGroupCodeKey, int fundGroupSubcodeKey, FundSetFilterType fundSetFilterType, string fundSetSelected)
        {
            var result = false;

            if (fundSetSelected == GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
            {
                if (fundGroupCodeKey == 0 && fundGroupSubcodeKey == 0)
                {
                    result = true;
                }
            }
            else if (fundSetFilterType == FundSetFilterType.Fund)
            {
                var funfGroupSetCodeKeys = fundSetSelected.Split(';');

                foreach (var currentCodeKey in funfGroupSetCodeKeys)
                {
                    if (fundGroupCodeKey == Convert.ToInt32(currentCodeKey))
                    {
                        result = true;
                        break;
                    }
                }
            }
            else if (fundSetFilterType == FundSetFilterType.SubFund)
            {
                var funfGroupSetSubcodeKeys = fundSetSelected.Split(';');

                foreach (var currentSubcodeKey in funfGroupSetSubcodeKeys)
                {
                    if (fundGroupSubcodeKey == Convert.ToInt32(currentSubcodeKey))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a ','-separated list of set ids (unlike the ';' used for fund items) to the
        /// matching sets, in token order. Each match has IsSelected set to true on the caller's
        /// collection, so this marks the selection as well as reading it. It returns empty for
        /// null, empty or "0" input, and a token that is not Int32 text throws.
        /// </summary>
        public static List<FundGroupSet> GetSelectedfFundGroupSets(string fundSetIds, ObservableCollection<FundGroupSet> fundGroupSets)
        {
            var result = new List<FundGroupSet>();

            if (!String.IsNullOrEmpty(fundSetIds))
            {
                if (fundGroupSets != null)
                {
                    if (!String.IsNullOrEmpty(fundSetIds))
                    {
                        if (fundSetIds != "0")
                        {
                            var fundSetIdArray = fundSetIds.Split(',');

                            foreach (var currentId in fundSetIdArray)
                            {
                                var fundGroupSetId = Convert.ToInt32(currentId);
                                var item = fundGroupSets.FirstOrDefault(x => x.Id == fundGroupSetId);

                                if (item != null)
                                {
                                    item.IsSelected = true;

                                    result.Add(item);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        public static string GetFundSetViewDisplayName(string selectedfunddSets, List<FundGroupSet> fundGroupSets)
        {
            var displayName = string.Empty;

            if (!String.IsNullOrEmpty(selectedfunddSets))
            {
                var convertedFundGroupSets = new StringBuilder();

                if (selectedfunddSets != "0")
                {
                    if (fundGroupSets != null)
                    {
                        var fundSetIdArray = selectedfunddSets.Split(',');

                        foreach (var currentId in fundSetIdArray)
                        {
                            var fundGroupSetId = Convert.ToInt32(currentId);
                            var item = fundGroupSets.FirstOrDefault(x => x.Id == fundGroupSetId);

                            if (item != null)
                            {
                                var itemText = (string.IsNullOrEmpty(item.Name) || item.Name == " ") ? "<none>" : item.Name;
                                itemText = itemText + ";";

                                convertedFundGroupSets.Append(itemText);
                            }
                        }
                        displayName = convertedFundGroupSets.ToString().Trim(';');
                    }
                }
            }

            return displayName;
        }

        // use map from source account configuration to destination account configuration
        public static string UpdateFundSetAssignFundSubFundKeys(
            Dictionary<FundGroupGrouping, FundGroupGrouping> mapSourceDetsinationFundGroupGroupingsKeys,
            FundSetFilterType currentFundSetFilterType,
            string currentSelectedFundSetString)
        {
            // Both a fund set's contents and its saved string use the FundCodeSubcode form, and a
            // SubFund set works at subcode level. The ids go through the same name-based
            // conversion as account columns: source ids become code or subcode text, and that text
            // becomes destination ids. For example, "12;15" naming subcodes "A01" and "A02"
            // becomes "40;41" if the destination has those subcodes with Ids 40 and 41. An empty
            // or null map gives "0".
            var savedMappedFundSets = currentSelectedFundSetString;

            if (mapSourceDetsinationFundGroupGroupingsKeys != null && mapSourceDetsinationFundGroupGroupingsKeys.Count > 0)
            {
                FundGroupGrouping sourceFundGroupGrouping = null;
                FundGroupGrouping destinationFundGroupGrouping = null;

                // Each iteration overwrites both variables, so the last pair in the map is the one
                // used; with a one-entry map that is the only pair.
                foreach (var fundGroupGroupingMapItem in mapSourceDetsinationFundGroupGroupingsKeys)
                {
                    sourceFundGroupGrouping = fundGroupGroupingMapItem.Key;
                    destinationFundGroupGrouping = fundGroupGroupingMapItem.Value;
                }

                var savedFundSelectedType = FundFilterType.FundCodeSubcode;
                var destinationAllFundCodesSubcodes = GarneBex.Services.TrialBalance.FundValidationService.GetFundGroupCodes(destinationFundGroupGrouping);
                var hasSubCode = false;

                if (currentFundSetFilterType == FundSetFilterType.SubFund)
                {
                    hasSubCode = true;
                }

                // Ids are converted to names in the source grouping first, because ids differ
                // between groupings while Code texts can be matched.
                var filterSelectedFundCodeSubcodeItemIds = GarneBex.Services.TrialBalance.FundValidationService.GetFundNameFromSelected(sourceFundGroupGrouping, savedFundSelectedType, savedMappedFundSets, hasSubCode);

                // The default result is "0", so an empty saved string, or one whose ids are all
                // unknown in the source, comes back as "0".
                currentSelectedFundSetString = GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey;

                if (savedFundSelectedType == FundFilterType.FundCodeSubcode)
                {
                    if (!string.IsNullOrEmpty(savedMappedFundSets))
                    {
                        // If names were found but none exist in the destination, the loop below
                        // produces "", not "0".
                        var newFundCodeSubcodeItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCodeSubCodes(filterSelectedFundCodeSubcodeItemIds, destinationAllFundCodesSubcodes, hasSubCode);

                        if (filterSelectedFundCodeSubcodeItemIds.Count > 0)
                        {
                            var newSingleItemString = string.Empty;

                            foreach (var currentFundCodeSubCode in newFundCodeSubcodeItems)
                            {
                                newSingleItemString = newSingleItemString + currentFundCodeSubCode + ";";
                            }
                            newSingleItemString = newSingleItemString.Trim(';');

                            currentSelectedFundSetString = newSingleItemString;
                        }
                    }
                }
            }
            else
            {
                currentSelectedFundSetString = GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey;
            }

            return currentSelectedFundSetString;
        }

        /// <summary>
        /// Pairs fund sets of a source and a destination grouping by equal Name and returns source
        /// Id to destination Id. Only the first map entry is processed. A source set with no
        /// same-named destination is left out. For duplicate names the first destination set wins,
        /// and a repeated source Id keeps its first mapping. For example, source {3:"North"} and
        /// destination {10:"North"} give 3→10.
        /// </summary>
        public static Dictionary<int, int> GetMapSourceDetsinationFundSetKeys(Dictionary<FundGroupGrouping, FundGroupGrouping> mapSourceDetsinationFundGroupGroupingsKeys)
        {
            var mapSourceDetsinationKeys = new Dictionary<int, int>();

            if (mapSourceDetsinationFundGroupGroupingsKeys != null)
            {
                if (mapSourceDetsinationFundGroupGroupingsKeys.Count > 0)
                {
                    var allSourceFundSets = new ObservableCollection<FundGroupSet>();
                    var allDestinationFundSets = new ObservableCollection<FundGroupSet>();

                    foreach (var fundGroupGroupingMapItem in mapSourceDetsinationFundGroupGroupingsKeys)
                    {
                        allSourceFundSets = fundGroupGroupingMapItem.Key.Sets;
                        allDestinationFundSets = fundGroupGroupingMapItem.Value.Sets;

                        foreach (var sourceFundSet in allSourceFundSets)
                        {
                            var destinationFundSet = allDestinationFundSets.FirstOrDefault(x => x.Name == sourceFundSet.Name);
                            if (destinationFundSet != null)
                            {
                                if (!mapSourceDetsinationKeys.ContainsKey(sourceFundSet.Id))
                                {
                                    mapSourceDetsinationKeys.Add(sourceFundSet.Id, destinationFundSet.Id);
                                }
                            }
                        }
                        // Processing stops after the first map entry, so any further entries in
                        // the map are ignored.
                        break;
                    }
                }
            }

            return mapSourceDetsinationKeys;
        }

        /// <summary>
        /// Rewrites a ','-separated set-id string through the map, dropping ids that have no
        /// mapping. For example, "3,8" with {3→10} gives "10". Every path that yields nothing, such
        /// as a null or empty map, empty or "0" input, or no mapped ids, returns "0". Tokens must
        /// be Int32 text.
        /// </summary>
        public static string UpdateFundSetKey(string selectedFundSetString, Dictionary<int, int> mapSourceDetsinationKeys)
        {
            var result = string.Empty;

            if (mapSourceDetsinationKeys != null)
            {
                if (mapSourceDetsinationKeys.Count > 0)
                {
                    if (!string.IsNullOrEmpty(selectedFundSetString))
                    {
                        if (selectedFundSetString != "0")
                        {
                            var groupBySheetSelected = selectedFundSetString.Split(',');

                            foreach (var currentSelectedGroupSheetKey in groupBySheetSelected)
                            {
                                var groupBySheetKey = Convert.ToInt32(currentSelectedGroupSheetKey);
                                if (mapSourceDetsinationKeys.ContainsKey(groupBySheetKey))
                                {
                                    result = result + Convert.ToString(mapSourceDetsinationKeys[groupBySheetKey]) + ",";
                                }
                            }

                            if (!string.IsNullOrEmpty(result))
                            {
                                result = result.Trim(',');
                            }
                            else
                            {
                                result = "0";
                            }
                        }
                        else
                        {
                            result = "0";
                        }
                    }
                    else
                    {
                        result = "0";
                    }                    
                }
                else
                {
                    result = "0";
                }
            }
            else
            {
                result = "0";
            }

            return result;
        }

        /// <summary>
        /// Expands the selected fund sets into one sheet entry per fund item, via
        /// GetSelectedfFundGroupSets (which also marks those sets IsSelected) and
        /// GetFundMultiSheetSheet. A null grouping, null or empty Sets, or no selected sets gives
        /// an empty list.
        /// </summary>
        public static List<FundSheetSelected> GetActiveFundSheets(string groupByFundSheetsSelectedString, FundGroupGrouping fundGroupGrouping)
        {
            var fundSheetsSelected = new List<FundSheetSelected>();

            if (fundGroupGrouping != null)
            {
                var allFundGroupSets = fundGroupGrouping.Sets;
                if (allFundGroupSets != null)
                {
                    if (allFundGroupSets.Count > 0)
                    {
                        var currentFundGroupSheets = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedfFundGroupSets(groupByFundSheetsSelectedString, allFundGroupSets);
                        if (currentFundGroupSheets != null)
                        {
                            if (currentFundGroupSheets.Count > 0)
                            {
                                foreach (var currentFundGroupSheet in currentFundGroupSheets)
                                {
                                    // The size check runs before each set is expanded, so a set is
                                    // skipped only once more than 12 entries already exist. One
                                    // set can add many entries, so the result can exceed 13. For
                                    // example, two sets of 10 items give 20, because the count is
                                    // 10 when the second set starts.
                                    if (fundSheetsSelected.Count > 12)
                                    {
                                        return fundSheetsSelected;
                                    }

                                    GarneBex.Services.TrialBalance.FundValidationService.GetFundMultiSheetSheet(fundSheetsSelected, currentFundGroupSheet, fundGroupGrouping);
                                }
                            }
                        }
                    }
                }
            }

            return fundSheetsSelected;
        }

        /// <summary>
        /// Fills the caller's fileterIds list with the saved ids that still exist in the grouping,
        /// for the given filter type. The saved string is first parsed by the matching GetSelected*
        /// overload, which already drops ids that are not found. "0" and empty strings add nothing.
        /// The filter type matches exactly one of the four branches below, and FundFilterType.None
        /// matches none.
        /// </summary>
        private static void GetFilterFundMain(FundGroupGrouping fundGrouping, FundFilterType fundFilterType, string savedSelectedFundItems, bool hasSubcode, List<int> fileterIds)
        {
            var allFundGroupCodes = GarneBex.Services.TrialBalance.FundValidationService.GetFundGroupCodes(fundGrouping);

            if (fundFilterType == FundFilterType.FundCodeSubcode)
                if (!string.IsNullOrEmpty(savedSelectedFundItems))
                {
                    var savedFundCodeSubCodeItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCodeSubCodes(savedSelectedFundItems, allFundGroupCodes, hasSubcode);
                    if (savedSelectedFundItems != GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
                    {
                        if (savedFundCodeSubCodeItems != null)
                        {
                            foreach (var currentfundItem in savedFundCodeSubCodeItems)
                            {
                                if (hasSubcode)
                                {
                                    var currentfundItemId = currentfundItem.Id;
                                    var isValidFund = false;

                                    foreach (var currentfundGroupCode in allFundGroupCodes)
                                    {
                                        // Each code's Subcodes must be non-null here. The break
                                        // leaves only the inner loop, but the flag stays true, so
                                        // a subcode id found under any code is accepted.
                                        foreach (var currentfundGroupCodeSubCode in currentfundGroupCode.Subcodes)
                                        {
                                            if (currentfundGroupCodeSubCode.Id == currentfundItemId)
                                            {
                                                isValidFund = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (isValidFund)
                                    {
                                        fileterIds.Add(currentfundItemId);
                                    }
                                }
                                else
                                {
                                    var currentfundItemId = currentfundItem.Id;
                                    var isFundCodeValid = false;

                                    foreach (var currentfundGroupCode in allFundGroupCodes)
                                    {
                                        if (currentfundGroupCode.Id == currentfundItemId)
                                        {
                                            isFundCodeValid = true;
                                            break;
                                        }
                                    }

                                    if (isFundCodeValid)
                                    {
                                        fileterIds.Add(currentfundItemId);
                                    }
                                }
                            }
                        }
                    }
                }

            // Type ids are resolved through GetSelectedFundTypes and appended after a pass over
            // the grouping's non-zero categories and their types. Null or empty Categories adds
            // nothing.
            if (fundFilterType == FundFilterType.FundType)
                if (!string.IsNullOrEmpty(savedSelectedFundItems))
                {
                    var savedFundTypeItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundTypes(savedSelectedFundItems, fundGrouping);
                    if (savedSelectedFundItems != GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
                    {
                        if (savedFundTypeItems != null)
                        {
                            foreach (var currentfundItem in savedFundTypeItems)
                            {
                                var currentfundItemId = currentfundItem.Id;
                                var allFundsIsValid = false;

                                if (fundGrouping.Categories != null)
                                {
                                    if (fundGrouping.Categories.Count > 0)
                                    {
                                        foreach (var currentfundGroupCategory in fundGrouping.Categories)
                                        {
                                            if (currentfundGroupCategory.Id != Convert.ToInt32("0"))
                                            {
                                                if (currentfundGroupCategory.Types != null)
                                                {
                                                    foreach (var currentfundGroupType in currentfundGroupCategory.Types)
                                                    {
                                                        if (Convert.ToInt32(currentfundGroupType.Id) == currentfundGroupType.Id)
                                                        {
                                                            allFundsIsValid = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (allFundsIsValid)
                                        {
                                            fileterIds.Add(currentfundItemId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            // A category id is kept only if a category with that Id is present in Categories.
            if (fundFilterType == FundFilterType.FundCategory)
                if (!string.IsNullOrEmpty(savedSelectedFundItems))
                {
                    var savedFundCategoryItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCategories(savedSelectedFundItems, fundGrouping);
                    if (savedSelectedFundItems != GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
                    {
                        if (savedFundCategoryItems != null)
                        {
                            foreach (var currentfundItem in savedFundCategoryItems)
                            {
                                var currentfundItemId = currentfundItem.Id;
                                var allFundsIsValid = false;

                                if (fundGrouping.Categories != null)
                                {
                                    if (fundGrouping.Categories.Count > 0)
                                    {
                                        foreach (var currentfundGroupCategory in fundGrouping.Categories)
                                        {
                                            if (Convert.ToInt32(currentfundItemId) == currentfundGroupCategory.Id)
                                            {
                                                allFundsIsValid = true;
                                                break;
                                            }

                                        }

                                        if (allFundsIsValid)
                                        {
                                            fileterIds.Add(currentfundItemId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            // Always resolved at code level, whatever the mask says, so these ids go with the
            // FundCodeKey column.
            if (fundFilterType == FundFilterType.FundCode)
                if (!string.IsNullOrEmpty(savedSelectedFundItems))
                {
                    var savedFundCodeSubCodeItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCodeSubCodes(savedSelectedFundItems, allFundGroupCodes, false);
                    if (savedSelectedFundItems != GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
                    {
                        if (savedFundCodeSubCodeItems != null)
                        {
                            foreach (var currentfundItem in savedFundCodeSubCodeItems)
                            {
                                var currentfundFundCodeId = currentfundItem.Id;
                                var isFundCodeValid = false;

                                foreach (var currentfundGroupCode in allFundGroupCodes)
                                {
                                    if (currentfundGroupCode.Id == currentfundFundCodeId)
                                    {
                                        isFundCodeValid = true;
                                        break;
                                    }
                                }

                                if (isFundCodeValid)
                                {
                                    fileterIds.Add(currentfundFundCodeId);
                                }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Inverse of the name-based GetSelected* overloads: turns saved ids from one grouping into
        /// unique names. Code/subcode selections give Code or subcode text, types give their
        /// Description and categories give theirs. The remapping methods then look these names up
        /// in another grouping. "0", empty input or ids that are not found give an empty list.
        /// Order follows the saved string, with duplicates removed.
        /// </summary>
        private static List<string> GetFundNameFromSelected(FundGroupGrouping fundGrouping, FundFilterType fundFilterType, string savedSelectedFundItems, bool hasSubcode)
        {
            var results = new List<string>();

            var allFundGroupCodes = GarneBex.Services.TrialBalance.FundValidationService.GetFundGroupCodes(fundGrouping);

            if (fundFilterType == FundFilterType.FundCodeSubcode || fundFilterType == FundFilterType.FundCode)
                if (!string.IsNullOrEmpty(savedSelectedFundItems))
                {
                    // FundCode selections are parsed as code ids even when the mask has subcodes.
                    // FundCodeSubcode selections follow hasSubcode.
                    var savedFundCodeSubCodeItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCodeSubCodes(savedSelectedFundItems, allFundGroupCodes, (fundFilterType == FundFilterType.FundCode) ? false : hasSubcode);
                    if (savedSelectedFundItems != GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
                    {
                        if (savedFundCodeSubCodeItems != null)
                        {
                            foreach (var currentfundItem in savedFundCodeSubCodeItems)
                            {
                                if (hasSubcode)
                                {
                                    var currentfundItemId = currentfundItem.Id;
                                    var currentfundSubcodeText = currentfundItem.SubcodeText;

                                    var isValidFund = false;

                                    foreach (var currentfundGroupCode in allFundGroupCodes)
                                    {
                                        foreach (var currentfundGroupCodeSubCode in currentfundGroupCode.Subcodes)
                                        {
                                            if (currentfundGroupCodeSubCode.Id == currentfundItemId)
                                            {
                                                isValidFund = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (isValidFund)
                                    {
                                        if (!String.IsNullOrEmpty(currentfundSubcodeText))
                                        {
                                            // A name is added once even if several saved ids
                                            // resolve to it, for example the same subcode text
                                            // under two parent codes.
                                            if (!results.Contains(currentfundSubcodeText))
                                            {
                                                results.Add(currentfundSubcodeText);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    var currentfundItemId = currentfundItem.Id;
                                    var currentfundCodeText = currentfundItem.CodeText;

                                    var isFundCodeValid = false;

                                    foreach (var currentfundGroupCode in allFundGroupCodes)
                                    {
                                        if (currentfundGroupCode.Id == currentfundItemId)
                                        {
                                            isFundCodeValid = true;
                                            break;
                                        }
                                    }

                                    if (isFundCodeValid)
                                    {
                                        if (!String.IsNullOrEmpty(currentfundCodeText))
                                        {
                                            if (!results.Contains(currentfundCodeText))
                                            {
                                                results.Add(currentfundCodeText);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            // For types, the name is the item's SubcodeText, which GetSelectedFundTypes fills with
            // the type Description. Empty text is skipped.
            if (fundFilterType == FundFilterType.FundType)
                if (!string.IsNullOrEmpty(savedSelectedFundItems))
                {
                    var savedFundTypeItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundTypes(savedSelectedFundItems, fundGrouping);
                    if (savedSelectedFundItems != GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
                    {
                        if (savedFundTypeItems != null)
                        {
                            foreach (var currentfundItem in savedFundTypeItems)
                            {
                                var currentfundItemSubcodeText = currentfundItem.SubcodeText;
                                var allFundsIsValid = false;

                                if (fundGrouping.Categories != null)
                                {
                                    if (fundGrouping.Categories.Count > 0)
                                    {
                                        foreach (var currentfundGroupCategory in fundGrouping.Categories)
                                        {
                                            if (currentfundGroupCategory.Id != Convert.ToInt32("0"))
                                            {
                                                if (currentfundGroupCategory.Types != null)
                                                {
                                                    foreach (var currentfundGroupType in currentfundGroupCategory.Types)
                                                    {
                                                        if (Convert.ToInt32(currentfundGroupType.Id) == currentfundGroupType.Id)
                                                        {
                                                            allFundsIsValid = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (allFundsIsValid)
                                        {
                                            if (!String.IsNullOrEmpty(currentfundItemSubcodeText))
                                            {
                                                if (!results.Contains(currentfundItemSubcodeText))
                                                {
                                                    results.Add(currentfundItemSubcodeText);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            // For categories, the name is CodeText, which is the category Description, and the id
            // must still be present in Categories.
            if (fundFilterType == FundFilterType.FundCategory)
                if (!string.IsNullOrEmpty(savedSelectedFundItems))
                {
                    var savedFundCategoryItems = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCategories(savedSelectedFundItems, fundGrouping);
                    if (savedSelectedFundItems != GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey)
                    {
                        if (savedFundCategoryItems != null)
                        {
                            foreach (var currentfundItem in savedFundCategoryItems)
                            {
                                var currentfundItemId = currentfundItem.Id;
                                var currentfundItemCodeText = currentfundItem.CodeText;
                                var allFundsIsValid = false;

                                if (fundGrouping.Categories != null)
                                {
                                    if (fundGrouping.Categories.Count > 0)
                                    {
                                        foreach (var currentfundGroupCategory in fundGrouping.Categories)
                                        {
                                            if (Convert.ToInt32(currentfundItemId) == currentfundGroupCategory.Id)
                                            {
                                                allFundsIsValid = true;
                                                break;
                                            }

                                        }

                                        if (allFundsIsValid)
                                        {
                                            if (!String.IsNullOrEmpty(currentfundItemCodeText))
                                            {
                                                if (!results.Contains(currentfundItemCodeText))
                                                {
                                                    results.Add(currentfundItemCodeText);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            return results;
        }

        /// <summary>
        /// Moves an account column's saved fund selection from a source grouping to a destination
        /// grouping. Ids are converted to names in the source and then back to ids in the
        /// destination. An empty or null map, or a filter type of None, resets the column to None
        /// with "0". The last pair in the map is used. The column's SavedSelectedFundItems is
        /// overwritten in every path.
        /// </summary>
        private static void UpdateFundViewKeyMain(Dictionary<FundGroupGrouping, FundGroupGrouping> mapSourceDetsinationFundGroupGroupingsKeys, TrialBalanceGridConfigDetail accountConfigDetail)
        {
            if (mapSourceDetsinationFundGroupGroupingsKeys != null && mapSourceDetsinationFundGroupGroupingsKeys.Count > 0 && accountConfigDetail.FundFilterType != FundFilterType.None)
            {
                FundGroupGrouping sourceFundGroupGrouping = null;
                FundGroupGrouping destinationFundGroupGrouping = null;

                foreach (var fundGroupGroupingMapItem in mapSourceDetsinationFundGroupGroupingsKeys)
                {
                    sourceFundGroupGrouping = fundGroupGroupingMapItem.Key;
                    destinationFundGroupGrouping = fundGroupGroupingMapItem.Value;
                }

                var savedFundSelectedType = accountConfigDetail.FundFilterType;
                var savedMappedFundItems = accountConfigDetail.SavedSelectedFundItems;

                var allDestinationFundGroupCodes = GarneBex.Services.TrialBalance.FundValidationService.GetFundGroupCodes(destinationFundGroupGrouping);

                // Subcode mode is taken from the source grouping's mask, because the saved ids
                // belong to the source and must be read at the same level they were written.
                var hasDestinationGroupMask = HasGSequence(sourceFundGroupGrouping.Mask);

                var filterSelectedFundNames = GarneBex.Services.TrialBalance.FundValidationService.GetFundNameFromSelected(sourceFundGroupGrouping, savedFundSelectedType, savedMappedFundItems, hasDestinationGroupMask);

                // The saved string is reset before the remap. The old value survives in
                // savedMappedFundItems and the names were already extracted, so an empty
                // selection, or one with no names in the source, ends as "0".
                accountConfigDetail.SavedSelectedFundItems = GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey;

                if (savedFundSelectedType == FundFilterType.FundCodeSubcode || savedFundSelectedType == FundFilterType.FundCode)
                {
                    if (!string.IsNullOrEmpty(savedMappedFundItems))
                    {
                        // Names are matched against the destination codes or subcodes. If none
                        // match, the string written back is "" rather than "0".
                        var filterSelectedFundItemIds = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCodeSubCodes(filterSelectedFundNames, allDestinationFundGroupCodes, (savedFundSelectedType == FundFilterType.FundCode) ? false : hasDestinationGroupMask);

                        if (filterSelectedFundNames.Count > 0)
                        {
                            var newSingleItemString = string.Empty;

                            foreach (var currentOldItemId in filterSelectedFundItemIds)
                            {
                                newSingleItemString = newSingleItemString + currentOldItemId + ";";
                            }
                            newSingleItemString = newSingleItemString.Trim(';');

                            accountConfigDetail.SavedSelectedFundItems = newSingleItemString;
                        }
                    }
                }
                else if (savedFundSelectedType == FundFilterType.FundType)
                {
                    if (!string.IsNullOrEmpty(savedMappedFundItems))
                    {
                        // Type names are type Descriptions, so a type carries over only if the
                        // destination has a type with the same Description.
                        var filterSelectedFundItemIds = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundTypes(filterSelectedFundNames, destinationFundGroupGrouping);

                        if (filterSelectedFundNames.Count > 0)
                        {
                            var newSingleItemString = string.Empty;

                            foreach (var currentOldItemId in filterSelectedFundItemIds)
                            {
                                newSingleItemString = newSingleItemString + currentOldItemId + ";";
                            }
                            newSingleItemString = newSingleItemString.Trim(';');

                            accountConfigDetail.SavedSelectedFundItems = newSingleItemString;
                        }
                    }
                }
                else if (savedFundSelectedType == FundFilterType.FundCategory)
                {
                    if (!string.IsNullOrEmpty(savedMappedFundItems))
                    {
                        // Category names are Descriptions, so a category carries over only if the
                        // destination has a category with the same Description.
                        var filterSelectedFundItemIds = GarneBex.Services.TrialBalance.FundValidationService.GetSelectedFundCategories(filterSelectedFundNames, destinationFundGroupGrouping);

                        if (filterSelectedFundNames.Count > 0)
                        {
                            var newSingleItemString = string.Empty;

                            foreach (var currentOldItemId in filterSelectedFundItemIds)
                            {
                                newSingleItemString = newSingleItemString + currentOldItemId + ";";
                            }
                            newSingleItemString = newSingleItemString.Trim(';');

                            accountConfigDetail.SavedSelectedFundItems = newSingleItemString;
                        }
                    }
                }
            }
            else
            {
                // With no map or no filter type, the fund filter is turned off rather than left
                // pointing at ids from another grouping.
                accountConfigDetail.FundFilterType = FundFilterType.None;
                accountConfigDetail.SavedSelectedFundItems = GarneBex.Services.TrialBalance.FundValidationService.AllFundViewKey;
            }
        }

        /// <summary>
        /// Adds one filter that covers every fund in the set named fundSetName. A set is found only
        /// by exact Name, and fundGroupGrouping must be non-null. The set's saved string is
        /// resolved at code or subcode level depending on its type, each id is turned into a
        /// single-id filter, and those filters are merged into one list value.
        /// </summary>
        public static void GetFormulaFundSetFilter(List<FilterDetail> filters, string fundSetName, FundGroupGrouping fundGroupGrouping)
        {
            var allFundSets = fundGroupGrouping.Sets;
            if (allFundSets != null)
            {
                var currentSet = allFundSets.FirstOrDefault(x => x.Name == fundSetName);
                if (currentSet != null)
                {
                    var fundSetValue = currentSet.FundSelected;
                    var fundSetType = currentSet.FundSelectedType;

                    var hasSubCode = false;

                    if (fundSetType == FundSetFilterType.SubFund)
                    {
                        hasSubCode = true;
                    }

                    var currentFundItems = GetFundGroupCodes(fundGroupGrouping);
                    var fundSetItems = GetSelectedFundCodeSubCodes(fundSetValue, currentFundItems, hasSubCode);

                    FilterDetail filterDetail = null;

                    // The merge works by editing strings and reuses the first filter object. For
                    // ids 4, 9 and 11 the single filters are "( 4 )", "( 9 )" and "( 11 )". The
                    // first becomes "( 4 ," and a middle one becomes "9 ,". The last becomes "11
                    // )", and appending gives "( 4 ,9 ,11 )". With a single item the filter is
                    // used unchanged.
                    for (var i = 0; i < fundSetItems.Count; i++)
                    {
                        var currentFund = GarneBex.Services.TrialBalance.FundValidationService.GetFilterFund(FundFilterType.FundCodeSubcode, fundSetItems[i].Id.ToString(), fundGroupGrouping, hasSubCode);
                        if (currentFund != null)
                        {
                            if (fundSetItems.Count == 1)
                            {
                                filterDetail = currentFund;
                            }
                            else if (i == 0)
                            {
                                filterDetail = currentFund;
                                filterDetail.BaseComparisonValue = currentFund.BaseComparisonValue.Replace(')', ',').Trim();
                            }
                            else if (i == fundSetItems.Count - 1)
                            {
                                filterDetail.BaseComparisonValue += currentFund.BaseComparisonValue.Replace('(', ' ').Trim();
                            }
                            else
                            {
                                currentFund.BaseComparisonValue = currentFund.BaseComparisonValue.Replace('(', ' ').Replace(')', ',').Trim();
                                filterDetail.BaseComparisonValue += currentFund.BaseComparisonValue;
                            }
                        }
                    }

                    if (filterDetail != null)
                    {
                        // The filter is added only if the merged value has both parentheses. If
                        // the last item produced no filter, the closing ')' is missing and nothing
                        // is added.
                        if (filterDetail.BaseComparisonValue.IndexOf('(') != -1 && filterDetail.BaseComparisonValue.IndexOf(')') != -1)
                        {
                            filters.Add(filterDetail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks the set up by Id in the grouping's Sets instead of using the passed instance's own
        /// data. It then appends one sheet entry per fund item in that set to the caller's list.
        /// SubFund sets use the subcode text and subcode ids, and other sets use the code text and
        /// code ids. If Sets is null or the Id is not found, nothing is added.
        /// </summary>
        public static void GetFundMultiSheetSheet(List<FundSheetSelected> fundSheetsSelected, FundGroupSet currenFundGroupSet, FundGroupGrouping fundGroupGrouping)
        {
            var allFundSets = fundGroupGrouping.Sets;
            if (allFundSets != null)
            {
                var currentSet = allFundSets.FirstOrDefault(x => x.Id == currenFundGroupSet.Id);
                if (currentSet != null)
                {
                    var currentSetValue = currentSet.FundSelected;
                    var currentSetType = currentSet.FundSelectedType;

                    var hasSubCode = false;
                    if (currentSetType == FundSetFilterType.SubFund)
                    {
                        hasSubCode = true;
                    }

                    var currentFundItems = GetFundGroupCodes(fundGroupGrouping);
                    var selectedFundItems = GetSelectedFundCodeSubCodes(currentSetValue, currentFundItems, hasSubCode);

                    foreach (var currentFundItem in selectedFundItems)
                    {
                        var newFundSheetSelected = new FundSheetSelected();
                        newFundSheetSelected.Id = currentFundItem.Id;
                        newFundSheetSelected.FundSetFilterType = currentSetType;

                        if (hasSubCode)
                        {
                            newFundSheetSelected.Text = currentFundItem.SubcodeText;
                        }
                        else
                        {
                            newFundSheetSelected.Text = currentFundItem.CodeText;
                        }

                        fundSheetsSelected.Add(newFundSheetSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the zero-based positions of F in the mask. The mask is lower-cased first, so 'F'
        /// and 'f' both count. For example, "*FFS" gives [1, 2]. Null or empty input gives an empty
        /// list.
        /// </summary>
        public static List<int> AllIndexesOfF(string mask)
        {
            var allIndexesOfF = new List<int>();
            if (string.IsNullOrEmpty(mask))
            {
                return allIndexesOfF;
            }

            mask = mask.ToLower();

            const string toCheck = "f";

            var i = 0;

            for (; ; )
            {
                i = mask.IndexOf(toCheck, i, StringComparison.Ordinal);
                if (i == -1)
                {
                    return allIndexesOfF;
                }
                else
                {
                    allIndexesOfF.Add(i);
                }

                // The next search starts just past the match, so each position is reported once.
                // The loop ends only when IndexOf returns -1.
                i += toCheck.Length;
            }
        }

        /// <summary>
        /// Returns the zero-based positions of S, matching 'S' and 's' alike after lower-casing.
        /// For example, "CFFSS" gives [3, 4]. Null or empty input gives an empty list.
        /// </summary>
        public static List<int> AllIndexesOfS(string mask)
        {
            var allIndexesOfS = new List<int>();
            if (string.IsNullOrEmpty(mask))
            {
                return allIndexesOfS;
            }

            mask = mask.ToLower();

            const string toCheck = "s";

            var i = 0;

            for (; ; )
            {
                i = mask.IndexOf(toCheck, i, StringComparison.Ordinal);
                if (i == -1)
                {
                    return allIndexesOfS;
                }
                else
                {
                    allIndexesOfS.Add(i);
                }

                i += toCheck.Length;
            }
        }
    }
}
