/*
 * Turns DOCVARIABLE field text into formula strings and into lists of operands. GetFormula decodes
 * &nbsp; entities, strips a leading DOCVARIABLE keyword and a fixed currency format switch, then
 * passes the rest to ExtractMultipleFormulasFromDocVarible. That method splits the text at
 * arithmetic operators that directly follow a '>', and wraps each operand in AfText or AfAmount
 * depending on VariableTypeText. ExtractMultipleFormulas runs the same scan but returns
 * operand/operator pairs as FormulaList items instead of a string. All members are static, and the
 * only thing they share is the FormatValue constant.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace GarneBex.OfficeCommon.Rules
{
    public class VariableRules
    {
        /// <summary>
        /// Currency picture switch, including its leading space. GetFormula deletes every
        /// occurrence of it before splitting.
        /// </summary>
        const string FormatValue = " \\#\"$#,0.00;($#,0.00);$0.00;\"";

        /// <summary>
        /// To replace &nbsp with space. 
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>System.String.</returns>
        public static string NbspToSpace(string input)
        {
            // Null passes through as null. Only the exact entity "&nbsp;" is replaced; other
            // entities stay as they are.
            if (input != null)
            {
                return input.Replace("&nbsp;", " ");
            }
            return null;
        }

        /// <summary>
        /// Replace space with &nbsp.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>System.String.</returns>
        public static string SpaceToNbsp(string input)
        {
            if (input != null)
            {
                // Every single space becomes its own entity, so two adjacent spaces give two
                // entities.
                return input.Replace(" ", "&nbsp;");
            }
            return null;
        }

        /// <summary>
        /// To get the formula.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>System.String.</returns>
        public static string GetFormula(string text)
        {
            // NbspToSpace returns null for null text, and the Trim below then throws, so this
            // method needs non-null text.
            string formula = NbspToSpace(text);
            formula = formula.Trim();
            // Only a leading keyword is removed; the next Trim drops the space that followed it.
            if (formula.StartsWith("DOCVARIABLE"))
            {
                formula = formula.Substring("DOCVARIABLE".Length, formula.Length - "DOCVARIABLE".Length);
            }
            formula = formula.Trim();
            // Removing the switch here keeps the extractor's trailing-switch handling from copying
            // it back after the last operand.
            formula = formula.Replace(FormatValue, "");
            string originalFormula = formula;
            formula = ExtractMultipleFormulasFromDocVarible(originalFormula);
            
            // The result always starts with '='. Empty input, or a failed extraction, yields just
            // "=".
            formula = string.Format("={0}", formula);

            return formula;
        }

        /// <summary>
        /// To identifies the variable type is text or not.
        /// </summary>
        /// <param name="currentFormula">The current formula.</param>
        /// <returns>true if it is text, false otherwise.</returns>
        public static bool VariableTypeText(string currentFormula)
        {
            // Null gives false. The type name is read from the last '<' segment: for
            // "x<Text'foo'>" the segment is "Text'foo'>", dropping its last character gives
            // "Text'foo'", and the part before the first quote is "Text".
            if (currentFormula != null)
            {
                string[] strArray = currentFormula.Split('<');
                // A string ending in '<' leaves an empty last segment, and Substring(0, -1) then
                // throws; the extraction methods catch that.
                var formateDisplayFormula = WebUtility.HtmlDecode(strArray[strArray.Length - 1]
                    .Substring(0, strArray[strArray.Length - 1].Length - 1).Split('\'')[0]);
                // The comparison is exact and case-sensitive, so anything other than "Text" counts
                // as an amount.
                return (formateDisplayFormula == "Text");               
            }
            return false;
        }

        /// <summary>
        /// To extract the formula list from DOCVARIABLE.
        /// </summary>
        /// <param name="orginalFormula">The original formula.</param>
        /// <returns>System.String.</returns>
        public static string ExtractMultipleFormulasFromDocVarible(string orginalFormula)
        {
            string pDFExpression = string.Empty;
            // Operators include their surrounding spaces, so "a+b" is never split. All four are
            // three characters long and start with a space.
            string[] operators = { " + ", " - ", " * ", " / " };
            try
            {
                int operatorLength;
                int length = orginalFormula.Length;
                int last = 0;

                for (int i = 0; i < length; i++)
                {
                    for (int j = 0; j < operators.Length; j++)
                    {
                        string currentOperator = operators[j];
                        operatorLength = currentOperator.Length;
                        // Matching the first character is a quick filter before the full ordinal
                        // compare. The length check keeps that compare inside the string.
                        if (orginalFormula[i] == currentOperator[0] && operatorLength <= (length - i))
                        {
                            // The length-1 shortcut never applies here, because every operator has
                            // length 3.
                            if (operatorLength == 1 || string.CompareOrdinal(orginalFormula, i, currentOperator, 0, operatorLength) == 0)
                            {
                                if (i > 0)
                                {
                                    // An operator counts as a separator only when the text before
                                    // it ends with '>'. Operators inside a variable's own text
                                    // therefore stay in that operand.
                                    if (orginalFormula[i - 1] == '>')
                                    {
                                        // For "<Amount'a'> + <Text'b'>" the first operand is
                                        // "<Amount'a'>". VariableTypeText reads "Amount", so this
                                        // becomes AfAmount("<Amount'a'>") followed by " + ". The
                                        // tail later gives AfText("<Text'b'>").
                                        string currentFormulaValue = orginalFormula.Substring(last, i - last).Trim();
                                        string currentFormula;
                                        if (VariableTypeText(currentFormulaValue))
                                        {
                                             currentFormula = string.Format("{0}{1}{2}", "AfText(\"", currentFormulaValue, "\")");
                                        }
                                        else
                                        {
                                             currentFormula = string.Format("{0}{1}{2}", "AfAmount(\"", currentFormulaValue, "\")");
                                        }
                                       
                                        currentFormula = currentFormula.Trim();
                                        pDFExpression = pDFExpression + currentFormula + operators[j];
                                        // Moves i to the operator's last character so the loop
                                        // increment lands just past it; last marks where the next
                                        // operand starts. The break stops testing the remaining
                                        // operators at this position.
                                        i = (i + operatorLength) - 1;
                                        last = i + 1;
                                        break;
                                    }
                                }                              
                            }
                        }
                    }
                }
                //last string
                if (last != length)
                {
                    // This is the text after the last split, or the whole input when nothing
                    // split. Input ending right after an operator adds no final operand.
                    string lastExpressionValue = orginalFormula.Substring(last);
                    var format = new[] { "> \\" };
                    // A "> \" sequence marks a field switch after the final variable. The part
                    // before it gets its '>' back and is wrapped, and only the piece between the
                    // first and any second such sequence is re-appended after " \".
                    string[] lastExpressionResult = lastExpressionValue.Split(format, StringSplitOptions.None);
                    if (lastExpressionResult != null && lastExpressionResult.Length > 1)
                    {
                        string lastExpressionValueWithFormat = string.Format("{0}{1}", lastExpressionResult[0], ">");
                        string lastExpression;
                        if (VariableTypeText(lastExpressionValueWithFormat))
                        {
                            lastExpression = string.Format("{0}{1}{2}", "AfText(\"", lastExpressionValueWithFormat, "\")");
                        }
                        else
                        {
                            lastExpression = string.Format("{0}{1}{2}", "AfAmount(\"", lastExpressionValueWithFormat, "\")");
                        }
                       
                        lastExpression = lastExpression.Trim();
                        pDFExpression = pDFExpression + lastExpression;
                        pDFExpression = pDFExpression + " \\" + lastExpressionResult[1];
                    }
                    else
                    {
                        // Without a switch, the whole trimmed tail is wrapped.
                        string lastExpressionValueWithFormat = lastExpressionValue.Trim();
                        string lastExpression;
                        if (VariableTypeText(lastExpressionValueWithFormat))
                        {
                            lastExpression = string.Format("{0}{1}{2}", "AfText(\"", lastExpressionValueWithFormat, "\")");
                        }
                        else
                        {
                            lastExpression = string.Format("{0}{1}{2}", "AfAmount(\"", lastExpressionValueWithFormat, "\")");
                        }
                        
                        lastExpression = lastExpression.Trim();
                        pDFExpression = pDFExpression + lastExpression;
                    }                   
                }
            }
            catch (Exception)
            {
                // Any exception, such as null input or a segment VariableTypeText cannot cut,
                // discards the whole expression and yields an empty string.
                pDFExpression = string.Empty;
            }

            return pDFExpression;
        }


        /// <summary>
        /// To extract the formula list from DOCVARIABLE.
        /// </summary>
        /// <param name="orginalFormula">The original formula.</param>
        /// <returns>List&lt;FormulaList&gt;.</returns>
        public static List<FormulaList> ExtractMultipleFormulas(string orginalFormula)
        {
            string[] operators = { " + ", " - ", " * ", " / " };
            // Uses the same scan as ExtractMultipleFormulasFromDocVarible, but records pieces
            // instead of building AfText/AfAmount calls.
            List<FormulaList> formulaItems = new List<FormulaList>();
            try
            {
                int operatorLength;
                int length = orginalFormula.Length;
                int last = 0; /* start position of every part */

                for (int i = 0; i < length; i++)
                {
                    for (int j = 0; j < operators.Length; j++)
                    {
                        string currentOperator = operators[j];
                        operatorLength = currentOperator.Length;
                        if (orginalFormula[i] == currentOperator[0] && operatorLength <= (length - i))
                        {
                            if (operatorLength == 1 || string.CompareOrdinal(orginalFormula, i, currentOperator, 0, operatorLength) == 0)
                            {
                                if (i > 0)
                                {
                                    if (orginalFormula[i - 1] == '>')
                                    {
                                        FormulaList formulaItem = new FormulaList();
                                        // Name keeps the raw operand text and Operator holds the
                                        // bare symbol. "<A'x'> - <B'y'>" gives ("<A'x'>", "-") and
                                        // then ("<B'y'>", null).
                                        formulaItem.Name = orginalFormula.Substring(last, i - last);
                                        formulaItem.Operator = operators[j].Trim();
                                        formulaItems.Add(formulaItem);
                                        i = (i + operatorLength) - 1;
                                        last = i + 1;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }

                //last string
                if (last != length)
                {
                    // The final item never gets an Operator. A trailing switch after "> \" is
                    // dropped, and the tail is not trimmed when no switch is present.
                    FormulaList formulaItem = new FormulaList();
                    string lastExpression = orginalFormula.Substring(last);
                    var format = new[] { "> \\" };
                    string[] lastExpressionResult = lastExpression.Split(format, StringSplitOptions.None);
                    if (lastExpressionResult != null && lastExpressionResult.Length > 1)
                    {
                        formulaItem.Name = string.Format("{0}{1}", lastExpressionResult[0], ">");
                    }
                    else
                    {
                        formulaItem.Name = lastExpression;
                    }
                    formulaItems.Add(formulaItem);
                }
            }
            catch (Exception)
            {
                // On any exception the partial list is discarded and an empty list is returned.
                formulaItems = new List<FormulaList>();
            }

            return formulaItems;
        }

        /// <summary>
        /// Gets the Doc variable from AFCode.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>System.String.</returns>
        public static string GetDocVaribleFromAFCode(string text)
        {
            string[] docVaribleFormat = null;
            // Null text throws here. Text without the keyword returns an empty string.
            if (text.Contains("DOCVARIABLE"))
            {
                if (text.Contains(@"\"))
                {
                    // Only the part before the first backslash is kept, so "DOCVARIABLE Total \#
                    // \"0\"" gives "Total". The keyword is removed wherever it appears in that
                    // part, not only at the start.
                    docVaribleFormat = text.Split('\\');
                    docVaribleFormat[0] = docVaribleFormat[0].Replace("DOCVARIABLE", "");
                    return docVaribleFormat[0].Trim();
                }
                else
                {
                    text = text.Replace("DOCVARIABLE", "");
                    return text.Trim();
                }
                
            }
            return string.Empty;
        }      
    }

    /// <summary>
    /// One operand of a split formula together with the operator that follows it. Operator stays
    /// null on the last item.
    /// </summary>
    public class FormulaList
    {

        public string Name { get; set; }
        public string Operator { get; set; }
    }
}
