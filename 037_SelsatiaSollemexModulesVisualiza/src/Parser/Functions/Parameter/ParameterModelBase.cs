/*
 * Common base of the parameter models. It holds the shared descriptive properties and declares the
 * abstract Type tag, ValueString and SetValue, which each subclass implements over its own typed
 * Value. It derives from DeferredModelEventsBase, whose Get and Set the subclasses use to store
 * Value.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    using System.Collections.Generic;
    using Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
    using Sollemex.Core.Contracts.Parameter;

    public abstract class ParameterModelBase : DeferredModelEventsBase, IParameterModel
    {
        public abstract string Type { get; }

        public string Id { get; set; }

        public string Key { get; set; }

        public string Label { get; set; }

        public int Index { get; set; }

        public IEnumerable<IParameterDependency> Dependencies { get; set; }

        public string DefaultValue { get; set; }

        public abstract string ValueString { get; }

        /// <summary>
        /// Generic so callers can pass input of any type; the subclasses here convert it to their
        /// own type through TypeConversion with the invariant culture.
        /// </summary>
        public abstract void SetValue<T>(T value);
    }
}
