/*
 * Turns keyed change-log items into display text from a resource manager. CanLocalize accepts only
 * keyed items whose key has a non-empty resource string or a registered formatter. Localize parses
 * the item's XML parameter: Parameter elements typed "resource" are resolved through the same
 * resource manager, and any other element is kept as literal text. It then fills the key's
 * resource string with these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Extensions;

namespace Sollemex.LegacyModule.Contracts.ChangeLog
{
    public class ChangeLogItemLocalizer : IChangeLogItemLocalizer
    {
        private readonly ResourceManager resourceManager;

        private readonly Dictionary<string, Func<object[], string>> exceptions;

        public ChangeLogItemLocalizer(ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
            this.exceptions = new Dictionary<string, Func<object[], string>>();
        }

        public bool CanLocalize(IChangeLogItemModel instance)
        {
            var keyedModel = instance as IKeyedChangeLogItemModel;

            return keyedModel != null && this.IsKnownKey(keyedModel.Key);
        }

        public string Localize(IChangeLogItemModel instance)
        {
            var keyedModel = instance as IKeyedChangeLogItemModel;
            // An empty or null Parameter leaves parameters null, so the key's text is returned
            // unformatted; otherwise element order gives the {0}, {1} placeholder order.
            object[] parameters = string.IsNullOrEmpty(keyedModel.Parameter) ? null : XElement
                .Parse(keyedModel.Parameter)
                .Descendants(XmlNamespace.Configuration + "Parameter")
                .Select(p => p.Attribute("type").Value == "resource" ? this.resourceManager.GetString(p.Value.ToString()) : p.Value.ToString())
                .ToArray();

            parameters.ForEach(p => Console.WriteLine("{0}->{1}", keyedModel.Key, p));

            if (this.exceptions.ContainsKey(keyedModel.Key))
            {
                return exceptions[keyedModel.Key](parameters);
            }

            return parameters == null ? this.resourceManager.GetString(keyedModel.Key) : String.Format(this.resourceManager.GetString(keyedModel.Key), parameters);
        }

        private bool IsKnownKey(string key)
        {
            // A missing resource and an empty one both count as unknown.
            return this.exceptions.ContainsKey(key) || !string.IsNullOrEmpty(this.resourceManager.GetString(key));
        }
    }
}
