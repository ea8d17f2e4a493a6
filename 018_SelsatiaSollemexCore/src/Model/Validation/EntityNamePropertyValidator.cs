/*
 * Checks whether a name is already taken among a set of values, and builds a unique name by
 * appending a counter. The Validate overloads pass when there is no exact match. The generic
 * overloads project names through getProperty and leave out the model being edited.
 * CreateValidValue appends " (n)" until the name is free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Model.Validation
{
    public class EntityNamePropertyValidator : IPropertyValidator
    {
        public bool Validate(IEnumerable<string> values, string validatingValue)
        {
            // A value is valid when no entry equals it exactly, comparing case-sensitively.
            return !AnyViolations(values, validatingValue);
        }

        public string CreateValidValue(IEnumerable<string> values, string baseValue)
        {
            List<string> list = values.ToList();

            return TryResolve(list, baseValue);
        }

        // Validate if given value is allowed to be changed to collection
        // except the original model itself
        public bool Validate<T>(IEnumerable<T> collection, T existingModel, Func<T, string> getProperty, string newValue)
        {
            // Except removes existingModel using default equality, so the model's own current name
            // does not count as a clash with itself.
            IEnumerable<string> values = collection.Except(new[] { existingModel }).Select(getProperty);
            return Validate(values, newValue);
        }

        public bool ValidateCaseInsensitive<T>(IEnumerable<T> collection, T existingModel, Func<T, string> getProperty, string newValue)
        {
            // Both sides are lowercased with the current culture, so "Pump" and "pump" are treated
            // as the same name.
            IEnumerable<string> values = collection.Except(new[] { existingModel }).Select((m) => { return getProperty(m).ToLower(); });
            return Validate(values, newValue.ToLower());
        }

        private static string TryResolve(IList<string> values, string baseValue)
        {
            string actualValue = baseValue;

            // With no existing values, baseValue comes back unchanged.
            if (values.Any())
            {
                int count = 1;
                while (AnyViolations(values, actualValue))
                {
                    // The suffix is always built from baseValue, not from the previous attempt.
                    // For example, with "Dev" and "Dev (1)" taken, it tries "Dev (1)" and then
                    // returns "Dev (2)".
                    actualValue = BuildValue(baseValue, count);
                    count++;
                }
            }

            return actualValue;
        }

        private static bool AnyViolations(IEnumerable<string> values, string actualValue)
        {
            return values.Any(name => name.Equals(actualValue));
        }

        private static string BuildValue(string value, int count)
        {
            return string.Format("{0} ({1})", value, count);
        }
    }
}
