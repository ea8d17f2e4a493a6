/*
 * Builds display text for change-log entries that carry a resource key and an optional XML
 * parameter list. CanLocalize accepts only keyed entries whose key has a registered formatter or a
 * non-empty resource string, and Localize is meant for those entries. Parameters are resolved
 * first. The key then selects either a custom formatter or a resource format string.
 */
namespace Selsatia.Sollemex.Core.ChangeLog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Infrastructure;

    public class ChangeLogItemLocalizer : IChangeLogItemLocalizer
    {
        private readonly ResourceManager resourceManager;
        /// <summary>
        /// Maps a key to a custom formatter that receives the resolved parameters instead of using
        /// a resource format string.
        /// </summary>
        private readonly Dictionary<string, Func<object[], string>> exceptions;

        public ChangeLogItemLocalizer(ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
            this.exceptions = new Dictionary<string, Func<object[], string>>();
        }

        public bool CanLocalize(IChangeLogItemModel instance)
        {
            var keyedChangeLogEntryModel = instance as IKeyedChangeLogItemModel;
            return keyedChangeLogEntryModel != null && IsKnownKey(keyedChangeLogEntryModel.Key);
        }

        public string Localize(IChangeLogItemModel instance)
        {
            var model = (IKeyedChangeLogItemModel)instance;

            // Each configuration-namespace Parameter element becomes one argument. When its type
            // is "resource", its text is itself a resource key to look up; otherwise the text is
            // used as it is. For example, a resource parameter and a literal "B12" fill {0} and
            // {1}.
            var parameters = string.IsNullOrEmpty(model.Parameter) ? null : XElement.Parse(model.Parameter).Descendants(XmlNamespace.Configuration + "Parameter")
                .Select(p => p.Attribute("type").Value == "resource" ? resourceManager.GetString(p.Value) : p.Value).ToArray();

            parameters.ForEach(p => { Console.WriteLine("{0}->{1}", model.Key, p); });
            if (exceptions.ContainsKey(model.Key))
            {
                return exceptions[model.Key].Invoke(parameters);
            }

            //wenn keine localized parameter vorhanden sind
            if (parameters == null)
            {
                return resourceManager.GetString(model.Key);
            }

            return string.Format(resourceManager.GetString(model.Key), parameters);
        }

        private bool IsKnownKey(string key)
        {
            return this.exceptions.ContainsKey(key) || !string.IsNullOrEmpty(this.resourceManager.GetString(key));
        }
    }
}
