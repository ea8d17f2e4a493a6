/*
 * Models a function entity and its parameters. Name-like values (SmartIndex, LogicalName,
 * FullName, IconId) are stored through the base class's Get/Set accessors, while the URN
 * addressing data is fixed per instance. Parameters holds the parameter model list.
 * AppSpecificData is a two-level keyed store: Parameters maps keys to ParameterSet objects, and
 * each ParameterSet maps keys to Parameter key/value pairs. Update replaces the whole store in one
 * call.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions
{
    public class GenericFunctionModel : EntityModelBase, IGenericFunctionModel, IParameterHostModel
    {
        public GenericFunctionModel(IIdObject idObject) : base(idObject)
        {
            // The foreign URN association is fixed to the single GdsFunction name here, and the
            // property has no setter, so it cannot be replaced later.
            ForeignUrnAssociationCollection = new[] { QualifiedName.GdsFunction };
            Parameters = new ParameterModelBaseList(null);
            // The store starts empty and is filled only when Parameters.Update is called.
            AppSpecificData = new Parameters();
        }

        /// <summary>
        /// The value is kept in base storage under the key produced by nameof, so renaming the
        /// property also renames its storage key.
        /// </summary>
        public string SmartIndex { get { return Get<string>(nameof(SmartIndex)); } set { Set(value, nameof(SmartIndex)); } }

        public string LogicalName { get { return Get<string>(nameof(LogicalName)); } set { Set(value, nameof(LogicalName));}}

        public string AddressingSchemePrefix => @"urn:gds:chv";

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Function;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        public string Urn { get; set; }

        /// <summary>
        /// Anyone can read DefaultIcon, but only code in this assembly can set it, for example
        /// through SetDefaultIcon.
        /// </summary>
        public string DefaultIcon { get; internal set; }

        public IParameterModelBaseList Parameters { get; }

        public string FullName { get { return Get<string>(nameof(FullName)); } set { Set(value, nameof(FullName)); } }

        public string IconId { get { return Get<string>(nameof(IconId)); } set { Set(value, nameof(IconId)); } }


        public string ChannelTypeUrn { get; set; }




        /// <summary>
        /// Only this class can swap the store instance, but the store's contents change through
        /// Update.
        /// </summary>
        internal Parameters AppSpecificData { get; private set; }

        public void SetForeignUrn(string urn)
        {
        }

        public void SetDefaultIcon(string value)
        {
            // The value is stored as given, with no check.
            DefaultIcon = value;
        }
    }

    /// <summary>
    /// Contains a collection <see cref="ParameterSet"/>
    /// </summary>
    internal class Parameters : IEnumerable<Parameters.ParameterSet>
    {
        /// <summary>
        /// Sets are keyed by ParameterSet.Key, as assigned when Update adds them.
        /// </summary>
        readonly IDictionary<string, ParameterSet> items = new Dictionary<string, ParameterSet>();

        internal ParameterSet this[string key]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown key, so call ContainsKey first when
                // the key may be absent.
                return items[key];
            }
        }
        /// <summary>
        /// Contains a collection of <see cref="Parameter"/>
        /// </summary>
        internal class ParameterSet : IEnumerable<Parameter>
        {
            readonly IDictionary<string, Parameter> items = new Dictionary<string, Parameter>();

            internal ParameterSet(IEnumerable<Parameter> parameters)
            {
                // Dictionary.Add throws ArgumentException when two parameters share a Key.
                parameters.ForEach(p => items.Add(p.Key, p));
            }

            /// <summary>
            /// The constructor does not set Key. It must be assigned before the set reaches
            /// Parameters.Update, where a null key makes Dictionary.Add throw.
            /// </summary>
            internal string Key { get; set; }

            internal Parameter this[string key]
            {
                get
                {
                    return items[key];
                }
            }

            public bool ContainsKey(string key)
            {
                return items.ContainsKey(key);
            }

            public IEnumerator<Parameter> GetEnumerator()
            {
                // Parameters come back in dictionary order, which is not guaranteed to match the
                // order passed to the constructor.
                return items.Values.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        internal class Parameter
        {
            public string Key { get; internal set; }

            public string Value { get; internal set; }
        }

        public IEnumerator<ParameterSet> GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }

        public bool ContainsKey(string key)
        {
            return items.ContainsKey(key);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Update(IEnumerable<ParameterSet> parsedParameters)
        {
            // Clearing first makes Update a full replacement. If a later Add throws on a duplicate
            // key, only the sets added before it remain.
            items.Clear();

            parsedParameters.ForEach(p => items.Add(p.Key, p));
        }
    }
}
