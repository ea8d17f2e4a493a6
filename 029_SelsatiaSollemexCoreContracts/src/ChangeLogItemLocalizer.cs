/*
 * Turns keyed change-log entries into display text by looking up the entry key in a
 * ResourceManager and filling in parameters parsed from the entry's XML. CanLocalize accepts an
 * entry only when it is keyed and its key is known. Localize depends on that check having been
 * made, because it casts without testing. Keys found in the exceptions map get their own
 * formatting function instead of the resource lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using log4net;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Change log item localizer.
    /// </summary>
    public class ChangeLogItemLocalizer : IChangeLogItemLocalizer
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChangeLogItemLocalizer));
        private readonly ResourceManager resourceManager;
        /// <summary>
        /// Private exceptions store.
        /// </summary>
        private readonly Dictionary<string, System.Func<object[], string>> exceptions; 

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLogItemLocalizer"/> class.
        /// </summary>
        public ChangeLogItemLocalizer(ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
            this.exceptions = new Dictionary<string, System.Func<object[], string>>
            {
            };
        }

        #region Definitions

        /// <summary>
        /// Determines whether this instance can localize the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public bool CanLocalize(IChangeLogItemModel instance)
        {
            var timerInstance = instance as IKeyedChangeLogItemModel;
            return timerInstance != null && this.IsKnownKey(timerInstance.Key);
        }

        /// <summary>
        /// Localizes the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public string Localize(IChangeLogItemModel instance)
        {
            var model = (IKeyedChangeLogItemModel)instance;
            // An empty Parameter yields null. Otherwise each Parameter element in the
            // configuration namespace gives one string, resolved through the ResourceManager when
            // its type attribute is "resource" and taken verbatim otherwise.
            var parameters = string.IsNullOrEmpty(model.Parameter)
                ? null
                : XElement.Parse(model.Parameter)
                    .Descendants(XmlNamespace.Configuration + "Parameter")
                    .Select(p => p.Attribute("type").Value == "resource" ? this.resourceManager.GetString(p.Value) : p.Value).ToArray();

            parameters.ForEach(p => System.Console.WriteLine("{0}->{1}", model.Key, p));

            if (this.exceptions.ContainsKey(model.Key))
            {
                return this.exceptions[model.Key].Invoke(parameters);
            }

            string localized = string.Empty;
            try
            {
                localized = this.resourceManager.GetString(model.Key);
                if (parameters != null)
                {
                    // Example: the resource "Moved {0} to {1}" with parameters ["A", "B"] gives
                    // "Moved A to B".
                    return string.Format(localized, parameters);
                }
            }
            catch (System.Exception ex)
            {
                // The failure is logged. If the lookup itself failed the result is the empty
                // string; if only formatting failed, for example a placeholder index beyond the
                // parameter count, the result is the unformatted resource text.
                Log.Error("Could not assemble localized history message " + model.Key, ex);
            }
            return localized;

        }
        /// <summary>
        /// Determines whether the specified key is known.
        /// </summary>
        /// <param name="key">The key.</param>
        private bool IsKnownKey(string key)
        {
            // A key counts as known if it has a custom function or the ResourceManager returns
            // non-empty text for it.
            return this.exceptions.ContainsKey(key) || !string.IsNullOrEmpty(this.resourceManager.GetString(key));
        }
        #endregion
    }
}
