/*
 * Holds a host's parameter sets in an observable collection with deferred eventing, where each set
 * can be looked up by its key. Update replaces the whole content by clearing the collection first
 * and then adding each given set in order, so calling it with no arguments empties the collection.
 * The nested ParameterSet indexes its parameters by key in a dictionary. Parameter is a plain
 * key/value pair whose setters are internal.
 */
namespace Selsatia.Sollemex.Core.Parameter
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    internal class ParameterSets : DeferredEventingObservableCollection<IParameterSet>, IParameterSets
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Lookup is a linear scan that returns the first set with an equal key. A null key or no
        /// match gives null, and if keys are duplicated the earliest set wins.
        /// </summary>
        public IParameterSet? this[string key] => key == null ? null : this.FirstOrDefault(m => m.Key == key);

        /// <summary>
        /// Because this relies on the indexer, a null key returns false instead of throwing.
        /// </summary>
        public bool ContainsKey(string key) => this[key] != null;

        public void Update(params IParameterSet[] parameterSets)
        {
            // Clearing before adding makes the result exactly the given sets. For example, an
            // existing {A, B} updated with (C) ends as {C}.
            this.Clear();

            parameterSets.ForEach(parameterSet =>
            {
                this.Add(parameterSet);
                Log.Debug($"Adding parameterSet: {parameterSet}");
            });
        }

        internal class ParameterSet : IParameterSet
        {
            private readonly IDictionary<string, IParameter> items =
                new Dictionary<string, IParameter>();

            internal ParameterSet(IEnumerable<IParameter> parameters)
            {
                // Dictionary.Add throws on a duplicate or null parameter key, so each key may
                // appear only once per set.
                parameters.ForEach(p => this.items.Add(p.Key, p));
            }

            public string Key { get; set; }

            /// <summary>
            /// Unlike the outer indexer, a missing key throws KeyNotFoundException here, so callers
            /// should check ContainsKey first.
            /// </summary>
            public IParameter this[string key] => this.items[key];

            public bool ContainsKey(string key)
            {
                return this.items.ContainsKey(key);
            }

            public IEnumerator<IParameter> GetEnumerator() => this.items.Values.GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

            public override string ToString()
            {
                var builder = new StringBuilder();
                // The text starts with the default object text, followed by one "key:value" line
                // per parameter.
                builder.AppendLine(base.ToString());
                this.items.ForEach(i => builder.AppendLine($"{i.Key}:{i.Value}"));
                return builder.ToString();
            }

            internal class Parameter : IParameter
            {
                public string Key { get; internal set; }

                public string Value { get; internal set; }
            }
        }
    }
}
