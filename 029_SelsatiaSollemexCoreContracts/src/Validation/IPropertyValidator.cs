/*
 * Checks names and values against existing collections, and builds new ones from a base value or
 * name parts, given the names already in use as a HashSet<string>.
 */
using System;
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    public interface IPropertyValidator
    {
        bool IsLogicalNameValid(string name);
        bool Validate(IEnumerable<string> values, string validatingValue);
        string CreateValidValue(HashSet<string> names, string baseValue);
        bool Validate<T>(IEnumerable<T> collection, T existingModel, Func<T, string> getProperty, string newValue);
        bool ValidateCaseInsensitive<T>(IEnumerable<T> collection, T existingModel, Func<T, string> getProperty, string newValue);
        string CreateLogicalName(HashSet<string> existingNames, params string[] nameElements);
        void SetEntityNameCopy(HashSet<string> existingNames, INamedEntity entity);
        /// <summary>
        /// Copy-paste logical name placeholders are set on each entity, then resolved together
        /// across a repository.
        /// </summary>
        void SetCopyPasteLogicalNamePlaceholder(IGdsObject entity);
        void ResolveCopyPasteLogicalNamePlaceholders(IRepository repository);
    }
}
