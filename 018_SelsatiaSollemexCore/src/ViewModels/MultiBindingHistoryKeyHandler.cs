/*
 * Builds a history key and a list of localization names from a command parameter. The entity's
 * name always comes first. A two-item parameter (custom key, list of names) can add names and
 * replace the default key, and any other parameter yields the default key with the entity name
 * alone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.ViewModels
{
    public class MultiBindingHistoryKeyHandler : IMultiBindingHistoryKeyHandler
    {
        /// <summary>
        /// Handles multi binding values:
        /// value[0] -> string                  -> user defined key
        /// value[1] -> IEnumerable of strings  -> names that are equal in all enitities of inheritance branches
        /// </summary>
        public IHistoryElement GetHistoryKeyAndValues(INamedEntity namedEntity, object commandParameter, string defaultHistoryKey)
        {
            LocalizationElement initialName = new LocalizationElement(namedEntity.EntityName, false);
            IList<LocalizationElement> localizationNames = new List<LocalizationElement> { initialName };

            return GetHistoryKeyAndValues(commandParameter, defaultHistoryKey, localizationNames);
        }
        private IHistoryElement GetHistoryKeyAndValues(object historyKey, string defaultHistoryKey, IList<LocalizationElement> localizationElements)
        {
            // A plain string parameter is not an IEnumerable of object, so it falls through to the
            // default key.
            if (historyKey is IEnumerable<object> parameters)
            {
                object[] parameterArray = parameters.ToArray();
                // Requires at least two items in the parameter sequence. A string in the second
                // slot is enumerable, but OfType<string> finds no strings in its characters, so it
                // adds no names.
                if (parameterArray[1] is IEnumerable stringList)
                {
                    // A non-string first item gives null here, and the default key is used
                    // instead.
                    string additionalKey = parameterArray[0] as string;

                    // Appends to the list that already holds the entity name. For ["MyKey", ["A",
                    // "B"]] and entity "E" the result is key "MyKey" with elements E, A, B.
                    stringList.OfType<string>().Select(v => new LocalizationElement(v, false)).ForEach(localizationElements.Add);

                    return new HistoryKeyElements(additionalKey ?? defaultHistoryKey, localizationElements.ToArray());
                }
            }
            return new HistoryKeyElements(defaultHistoryKey, localizationElements.ToArray());
        }

        class HistoryKeyElements : IHistoryElement
        {
            public HistoryKeyElements(string historyKey, LocalizationElement[] localizationElements)
            {
                HistoryKey = historyKey;
                LocalizationElements = localizationElements;
            }
            public string HistoryKey { get; }

            public LocalizationElement[] LocalizationElements { get; }
        }
    }
}
