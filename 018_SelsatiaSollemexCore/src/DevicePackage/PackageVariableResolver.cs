/*
 * Expands placeholder tokens in package texts and matches concrete texts back to templates.
 * GetTextValue replaces $auto$ with the item number and $parent.number$ with the parent number. It
 * then evaluates a leading $add(...) by summing its integer arguments.
 * SynchronizeTemplateWithVariable splits a template at its tokens and interleaves those pieces
 * with the digit groups of a concrete text. FindVariableTemplates goes the other way: it
 * substitutes tokens for digit groups of a concrete text, recursively, to find which candidate
 * templates could have produced it.
 */
namespace Selsatia.Sollemex.Core.DevicePackage
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Text.RegularExpressions;
   using Selsatia.Sollemex.Core.Contracts.Package;

   /// <summary>
   /// Resolves variable texts in device data.
   /// </summary>
   public class PackageVariableResolver : IPackageVariableResolver
   {
      private const string VarSymbol = "$";
      private const string VarNameAutoRaw = "auto";
      private const string VarNameParentNumberRaw = "parent.number";
      private const string VarNameAuto = VarSymbol + VarNameAutoRaw + VarSymbol;
      private const string VarNameParentNumber = VarSymbol + VarNameParentNumberRaw + VarSymbol;
      private const string VarMathOperationAdd = "add";
      /// <summary>
      /// Holds the bare "$add" prefix and the two full variable tokens. Detection, splitting and
      /// the reverse search all use this list, so a token absent from it is never recognized.
      /// </summary>
      private static readonly string[] Replacements = new[] { VarSymbol + VarMathOperationAdd, VarNameAuto, VarNameParentNumber };
      /// <summary>
      /// Digit groups mark where numbers stand in concrete texts; in "A12.3" it finds "12" and "3".
      /// </summary>
      private static readonly Regex FindReplacement = new Regex(@"\d+");

      /// <inheritdoc/>
      public int GetValue(string content, int lastIndex)
      {
         // For example, "$auto$" with lastIndex 4 gives 5, "7" gives 7, and any other non-numeric
         // text gives 0.
         return content == VarNameAuto ? lastIndex + 1 : (int.TryParse(content, out int result) ? result : 0);
      }

      /// <inheritdoc/>
      public string GetTextValue(string content, int number, int parentNumber)
      {
         // Null passes straight through; any other input always goes through token substitution.
         if (content == null)
         {
            return null;
         }

         var result = this.ReplaceVars(content, number, parentNumber);
         // For example, "$add($auto$,10)" with number 3 becomes "$add(3,10)" after ReplaceVars and
         // then "13".
         if (this.CheckForMathOperations(result))
         {
            result = this.ExecuteMathOperations(result);
         }

         return result;
      }

      /// <inheritdoc/>
      public bool TemplateContainsVariable(string template)
      {
         // This is a plain substring search, so "$add" anywhere in the template counts.
         return Replacements.Any(template.Contains);
      }

      /// <inheritdoc/>
      public string SynchronizeTemplateWithVariable(string template, string variable)
      {
         // Only tokens present in the template, ordered by first position, so splitting and
         // interleaving follow their order in the text.
         var templatePartsToFind = Replacements.Where(template.Contains).OrderBy(template.IndexOf).ToArray();
         if (templatePartsToFind.Any())
         {
            // For example, template "Out $auto$.x" splits into "Out " and ".x"; a token at the
            // very start yields an empty first part.
            var templateParts = template.Split(templatePartsToFind, System.StringSplitOptions.None);
            // A variable of the template's shape, with digits in place of the tokens, is what the
            // interleave would rebuild from its own digit groups.
            var templateMatch = Regex.Match(variable, "^" + string.Join(@"\d+", templateParts.Select(Regex.Escape)) + "$");
            if (templateMatch.Success)
            {
               return templateMatch.Value;
            }

            // Digit groups of the variable in order of position; for "In 7.z" this is just "7".
            var variableParts = FindReplacement.Matches(variable).OfType<Match>().OrderBy(match => match.Index).Select(match => match.Value).ToArray();
            // For example, template "Out $auto$.x" with variable "In 7.z" interleaves "Out ", "7",
            // ".x" into "Out 7.x". A template starting with a token puts the digits first. Since
            // the longer stack always leads, this choice matters only when both stacks have the
            // same length.
            var stringStacks = Replacements.Any(rep => template.IndexOf(rep, System.StringComparison.InvariantCulture) == 0) ?
                this.MergeStringStacks(variableParts, templateParts) :
                this.MergeStringStacks(templateParts, variableParts);
            // Aggregate without a seed needs at least one piece. The merge always yields one,
            // because Split returns at least one part.
            return stringStacks.Aggregate((result, part) => result + part);
         }

         return template;
      }

      /// <inheritdoc/>
      public IEnumerable<string> FindVariableTemplates(string variable, params string[] candidates)
      {
         // Only candidates that contain a token are searched. Distinct removes repeats, since the
         // recursive search can yield the same candidate more than once.
         return candidates
             .Where(TemplateContainsVariable)
             .SelectMany(candidate => this.FindVariableTemplatesFromCandidate(variable, candidate))
             .Distinct();
      }

      /// <summary>
      /// Merges stacks of strings by interleaving them, starting with the longer stack.
      /// </summary>
      /// <param name="startStack">Stack in which we merge stack.</param>
      /// <param name="mergeStack">Merging stack.</param>
      /// <returns>Merged result.</returns>
      private string[] MergeStringStacks(string[] startStack, string[] mergeStack)
      {
         // With equal lengths, longStack is startStack and shortStack is mergeStack, so the start
         // stack leads.
         var longStack = mergeStack.Length > startStack.Length ? mergeStack : startStack;
         var shortStack = startStack.Length < mergeStack.Length ? startStack : mergeStack;

         IList<string> result = new List<string>();
         for (int i = 0; i < shortStack.Length; i++)
         {
            result.Add(longStack[i]);
            result.Add(shortStack[i]);
         }

         // Only one leftover element of the longer stack is appended. With stacks of 4 and 1, the
         // result is long[0], short[0], long[1].
         if (longStack.Length > shortStack.Length)
         {
            result.Add(longStack[shortStack.Length]);
         }

         return result.ToArray();
      }

      /// <summary>
      /// Finds all variable templates, which are permunations of variable template and which fit to specific candidate.
      /// </summary>
      /// <param name="variable">
      /// Variable template, whose permutations should be searched, like '#' or 'xxx.#.yyy'.
      /// </param>
      /// <param name="candidate">
      /// Candidate, for which permutation should fit, like 'xxx.123.yyy'.
      /// </param>
      /// <returns>Collection of all permutations.</returns>
      private IEnumerable<string> FindVariableTemplatesFromCandidate(string variable, string candidate)
      {
         if (variable != null)
         {
            // Each digit group is replaced in turn by each token, and any result that still has
            // digits recurses. Tokens contain no digits, so each level removes one group and the
            // search ends. For example, "1.2" reaches "$auto$.$parent.number$" via "$auto$.2".
            var matches = FindReplacement.Matches(variable);
            for (int matchNo = 0; matchNo < matches.Count; matchNo++)
            {
               foreach (var replacement in Replacements)
               {
                  var replaced = variable.Substring(0, matches[matchNo].Index) +
                               replacement +
                               variable.Substring(matches[matchNo].Index + matches[matchNo].Length);
                  // A match is yielded and the search goes on, so one candidate can be yielded
                  // several times.
                  if (replaced.Equals(candidate))
                  {
                     yield return candidate;
                  }

                  if (FindReplacement.IsMatch(replaced))
                  {
                     foreach (var resultCandidate in this.FindVariableTemplatesFromCandidate(replaced, candidate))
                     {
                        yield return resultCandidate;
                     }
                  }
               }
            }
         }
      }

      private string ExecuteMathOperations(string text)
      {
         if (!this.CheckForAdd(text))
         {
            return text;
         }

         return this.CalcAdd(text);
      }

      private string CalcAdd(string text)
      {
         // Splitting on both parentheses turns "$add(3,10)" into "$add", "3,10" and an empty
         // string, hence the length check of 3.
         var results = text.Split('(', ')');

         if (results[0] == "$add" && results.Length == 3)
         {
            var work = results[1].Split(',');
            var num = 0;
            foreach (var item in work)
            {
               // Arguments that don't parse as integers are skipped, so "$add(2,x)" gives "2".
               if (int.TryParse(item, out var readOut))
               {
                  num += readOut;
               }
            }

            return num.ToString();
         }

         // Text starting with "$add" that doesn't split into exactly three parts, such as "$add 3"
         // or "$add(1)(2)", becomes an empty string.
         return string.Empty;
      }

      private bool CheckForMathOperations(string text)
      {
         return this.CheckForAdd(text);
      }

      private bool CheckForAdd(string text)
      {
         // Only a leading "$add" counts, so an addition elsewhere in the text stays unevaluated.
         return text.StartsWith("$add");
      }

      private string ReplaceVars(string content, int number, int parentNumber)
      {
         var result = content;
         if (result.Contains(VarNameAuto))
         {
            // Every occurrence is replaced; for example, "$auto$-$auto$" with number 2 gives
            // "2-2".
            result = result.Replace(VarNameAuto, number.ToString());
         }

         // The check looks at the original content while the replacement works on the partly
         // substituted result.
         if (content.Contains(VarNameParentNumber))
         {
            result = result.Replace(VarNameParentNumber, parentNumber.ToString());
         }

         return result;
      }
   }
}
