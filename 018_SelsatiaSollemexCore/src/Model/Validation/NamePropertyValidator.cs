/*
 * Checks names for uniqueness and builds unique display and logical names. Display names get "
 * (n)" suffixes. Logical names are limited to ASCII letters, digits and dashes and get "-n"
 * suffixes. Copy-paste works in two calls: SetCopyPasteLogicalNamePlaceholder tags an entity with
 * a key and a GUID, and ResolveCopyPasteLogicalNamePlaceholders later turns each tag into a unique
 * name within the repository.
 */
namespace Selsatia.Sollemex.Core.Model.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Contracts;
    using Contracts.Validation;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public class NamePropertyValidator : IPropertyValidator
    {
        private const string CopyPastePlaceholderKey = "-copypasteplaceholder-";

        private static readonly Regex IllegalLogicalNameChars =
            new Regex(@"[^A-Za-z0-9-]");

        /// <summary>
        /// Blank names and names with any other character fail. For example, "pump_1" is false and
        /// "pump-1" is true.
        /// </summary>
        public bool IsLogicalNameValid(string name)
        {
            var symbolCheck = new Regex(@"[^A-Za-z0-9-]");

            return !string.IsNullOrWhiteSpace(name) && !symbolCheck.IsMatch(name);
        }

        /// <summary>
        /// The value is valid when it is not blank and no entry equals it exactly (case-sensitive).
        /// Null entries are ignored.
        /// </summary>
        public bool Validate(IEnumerable<string> values, string validatingValue)
        {
            return !AnyViolations(values, validatingValue);
        }

        public string CreateValidValue(HashSet<string> values, string baseValue)
        {
            return TryResolve(values, baseValue);
        }

        public bool Validate<T>(IEnumerable<T> collection, T existingModel,
            Func<T, string> getProperty, string newValue)
        {
            // The edited model is excluded, so keeping its own current value still validates.
            var valueList = collection.Except(new[] { existingModel }).Select(getProperty);
            return Validate(valueList, newValue);
        }

        public bool ValidateCaseInsensitive<T>(IEnumerable<T> collection, T existingModel,
            Func<T, string> getProperty, string newValue)
        {
            // Both sides are lowered with the current culture, so "Pump" clashes with "pump". A
            // null property value or null newValue throws.
            var valueList = collection.Except(new[] { existingModel })
                .Select(m => getProperty(m).ToLower());
            return Validate(valueList, newValue.ToLower());
        }

        /// <summary>
        /// For example, ("My Pump", "A/B") gives "MyPump" and "A2FB", joined as "MyPump-A2FB". An
        /// empty first element adds no dash, but an empty later element leaves a trailing dash.
        /// </summary>
        public string CreateLogicalName(HashSet<string> existingNames, params string[] nameElements)
        {
            var finalName = nameElements
                .Select(ReplaceInvalidChars)
                .Aggregate(string.Empty, AppendLogicalNameElement);

            // An empty result is left unchanged.
            finalName = AviodToStartWithDigit(finalName);

            if (existingNames != null)
            {
                finalName = PreventDuplicatedName(existingNames, finalName);
            }

            return finalName;
        }

        public void SetEntityNameCopy(HashSet<string> existingNames, INamedEntity entity)
        {
            var newValidName = CreateValidValue(existingNames, entity.EntityName);
            entity.EntityName = newValidName;
        }

        public void SetCopyPasteLogicalNamePlaceholder(IGdsObject entity)
        {
            var trimmedLogicalName = TrimLogicalName(entity.LogicalName);
            entity.LogicalName = $"{trimmedLogicalName}{CopyPastePlaceholderKey}{Guid.NewGuid()}";
        }

        public void ResolveCopyPasteLogicalNamePlaceholders(IRepository repository)
        {
            var modelWithLogicalNames = repository.GetAllServiceObjects().OfType<IGdsObject>();
            var logicalNameList = new HashSet<string>();
            IDictionary<IGdsObject, int> placeholderStartIndizes = new Dictionary<IGdsObject, int>();

            foreach (var gdsObject in modelWithLogicalNames)
            {
                // A match at index 0 is not treated as a placeholder, so such a name is kept as an
                // ordinary name.
                var placeholderIndex = gdsObject.LogicalName.IndexOf(CopyPastePlaceholderKey, StringComparison.InvariantCulture);
                if (placeholderIndex > 0)
                {
                    placeholderStartIndizes.Add(gdsObject, placeholderIndex);
                    continue;
                }

                logicalNameList.Add(gdsObject.LogicalName);
            }

            // Resolving runs after every plain name is collected. Each resolved name joins the
            // set, so with "pump" present two pasted pumps become "pump-2" and then "pump-3".
            foreach (var o in placeholderStartIndizes)
            {
                o.Key.LogicalName = PreventDuplicatedName(logicalNameList, o.Key.LogicalName.Substring(0, o.Value));
                repository.Update(o.Key);
                logicalNameList.Add(o.Key.LogicalName);
            }
        }

        private static string TryResolve(HashSet<string> values, string baseValue)
        {
            var actualValue = baseValue;

            // An empty set returns baseValue unchanged, even when it is blank. Otherwise, with
            // {"Pump", "Pump (2)"} and base "Pump", the result is "Pump (3)".
            if (values.Any())
            {
                var i = 2;
                // A blank base value fails only as it is: the next candidate, " (2)", is not blank,
                // so the loop ends at the first candidate that values does not hold.
                while (AnyViolations(values, actualValue))
                {
                    actualValue = $"{baseValue} ({i})";
                    i++;
                }
            }

            return actualValue;
        }

        private static bool AnyViolations(IEnumerable<string> values, string actualValue)
        {
            return string.IsNullOrWhiteSpace(actualValue) || values.Any(name => name?.Equals(actualValue) == true);
        }

        private static string AppendLogicalNameElement(string finalName, string addedNameElement)
        {
            return finalName == string.Empty ? addedNameElement : $"{finalName}-{addedNameElement}";
        }

        private static string ReplaceInvalidChars(string name)
        {
            var finalName = string.Empty;
            foreach (var c in name)
            {
                // Spaces are dropped, and other characters become the uppercase hex of their
                // UTF-16 code without padding: '_' gives "5F" and a tab gives "9".
                if (IllegalLogicalNameChars.IsMatch(c.ToString(CultureInfo.InvariantCulture)))
                {
                    finalName += ReplaceChar(c);
                }
                else
                {
                    finalName += c.ToString();
                }
            }

            return finalName;
        }

        private static string ReplaceChar(char c)
        {
            switch (c)
            {
                case ' ':
                    return string.Empty;
                default:
                    return ReplaceCharWithHexRepresentation(c);
            }
        }

        private static string ReplaceCharWithHexRepresentation(char c)
        {
            int number = c;
            return number.ToString("X");
        }

        private static string PreventDuplicatedName(HashSet<string> existingNames, string newName = "")
        {
            // Before numbering, a trailing "-digits" is stripped. With existing {"pump",
            // "pump-2"}, both "pump" and "pump-2" resolve to "pump-3".
            if (existingNames.Any(e => e.Equals(newName)))
            {
                var i = 2;
                newName = TrimLogicalName(newName);
                string testString;
                do
                {
                    testString = $"{newName}-{i++}";
                } while (existingNames.Contains(testString));

                newName = testString;
            }

            return newName;
        }

        private static string AviodToStartWithDigit(string name)
        {
            // For example, "1st" becomes "l-1st".
            return name.Length > 0 && char.IsDigit(name[0]) ? "l-" + name : name;
        }

        private static string TrimLogicalName(string name)
        {
            var lastIndexOfDash = name.LastIndexOf('-');
            // A dash at index 0 is never treated as a separator. An empty tail counts as all
            // digits, so "pump-" trims to "pump".
            if (lastIndexOfDash > 0 && name.Substring(lastIndexOfDash + 1).All(char.IsDigit))
            {
                return name.Substring(0, lastIndexOfDash);
            }

            return name;
        }
    }
}
