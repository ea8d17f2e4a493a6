/*
 * Describes a reference to a channel: ids, name, logical name template, package id, type and
 * reference URNs, icon, count, dependencies and parameter sets. Parameters are stored in a
 * dictionary that only this assembly can assign, and they are exposed as its values.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    /// <summary>
    /// The package channel ref model.
    /// </summary>
    public class PackageChannelRefModel : IPackageChannelRefModel
    {
        /// <summary>
        /// Null until ParameterDictionary is assigned; Parameter then returns null rather than an
        /// empty sequence.
        /// </summary>
        private IDictionary<string, IPackageParameterModelBase> parameter;

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public string LogicalNameTemplate { get; set; }

        /// <inheritdoc />
        public string PackageId { get; set; }

        /// <inheritdoc />
        public string TypeUrn { get; set; }

        /// <inheritdoc />
        public string ReferenceUrn { get; set; }

        /// <inheritdoc />
        public int DefaultIcon { get; set; }

        /// <inheritdoc />
        public int Count { get; set; }

        /// <inheritdoc />
        public IEnumerable<IPackageParameterModelBase> Parameter => this.parameter?.Values;

        /// <inheritdoc />
        public IEnumerable<IPackageParameterDependency> Dependencies { get; set; }

        /// <inheritdoc />
        public IPackageParameterSetsModel ParameterSets { get; set; }

        /// <summary>
        /// Unlike the channel model, the setter here is internal, so only this assembly can supply
        /// parameters.
        /// </summary>
        internal IDictionary<string, IPackageParameterModelBase> ParameterDictionary
        {
            set => this.parameter = value;
        }

        /// <inheritdoc />
        public IPackageParameterModelBase GetParameter(string id)
        {
            // Returns the first value whose Id equals id, or null if none matches or no dictionary
            // is set. It ignores the dictionary keys.
            return Parameter?.FirstOrDefault(param => param.Id == id);
        }
    }
}
