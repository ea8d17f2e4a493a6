/*
 * Describes one channel of a package: state flags, sort index, field handler and type, index,
 * object id, count, optional icon, data points, parameter sets and parameters. Nested types model
 * the data points, including a KNX variant, and the immutable value and subtype descriptors those
 * data points reference. Parameters live in a dictionary supplied through the write-only
 * ParameterDictionary and are exposed as its values. Lookups by data point index and by parameter
 * id scan linearly, so the first match wins on duplicates.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    public class PackageChannelModel : PackageModelBase, IPackageChannelModel
    {
        /// <summary>
        /// Null until ParameterDictionary is assigned; Parameter and GetParameter then return null
        /// instead of an empty result.
        /// </summary>
        private IDictionary<string, IPackageParameterModelBase> parameter;

        /// <summary>
        /// Describes one data point. Every property except Index and ObjectId has an internal
        /// setter. Those two are public, so code outside the assembly can renumber a data point
        /// after it is built.
        /// </summary>
        public class DataPoint : PackageModelBase, IPackageDataPointModel
        {
            /// <summary>
            /// Nullable, so a data point can carry no hint at all.
            /// </summary>
            public ObvobexHintEnum? ObvobexHint { get; internal set; }

            public int CachedValueTimeout { get; internal set; }

            public string DefaultValue { get; internal set; }

            public string DefaultValueInit { get; internal set; }

            public string Description { get; internal set; }

            public bool EventAlways { get; internal set; }

            public bool Eventing { get; internal set; }

            public bool Read { get; internal set; }

            public string ValueEvent { get; internal set; }

            public ISubtypeDefinition Subtype { get; internal set; }

            public IValueDefinition Value { get; internal set; }

            public bool Write { get; internal set; }

            public bool Enabled { get; internal set; }

            public bool Visible { get; internal set; }

            public int Index { get; set; }

            public bool Mandatory { get; internal set; }

            public int ObjectId { get; set; }
        }

        /// <summary>
        /// Derives from DataPoint, so a KNX data point can sit in DataPoints and is found by the
        /// same index lookup. It adds a save-value flag and a data point type string.
        /// </summary>
        public class KnxDataPoint : DataPoint, IPackageKnxDataPointModel
        {
            public bool SaveValue { get; internal set; }
            public string DataPointType { get; internal set; }
        }

        /// <summary>
        /// Immutable once built. The constructor takes urn first, then name and description, which
        /// is a different order from the properties below.
        /// </summary>
        public class ValueDefinition : IValueDefinition
        {
            public ValueDefinition(string urn, string name, string description)
            {
                this.Urn = urn;
                this.Name = name;
                this.Description = description;
            }

            public string Name { get; }
            public string Description { get; }
            public string Urn { get; }
        }

        /// <summary>
        /// Same shape and argument order as ValueDefinition, but implements the subtype interface.
        /// </summary>
        public class SubtypeDefinition : ISubtypeDefinition
        {
            public SubtypeDefinition(string urn, string name, string description)
            {
                this.Urn = urn;
                this.Name = name;
                this.Description = description;
            }

            public string Name { get; }
            public string Description { get; }
            public string Urn { get; }
        }

        /// <inheritdoc />
        public bool Enabled { get; internal set; }

        /// <inheritdoc />
        public ObvobexHintEnum? ObvobexHint { get; internal set; }

        /// <inheritdoc />
        public string SortIndex { get; internal set; }

        /// <inheritdoc />
        public bool Visible { get; internal set; }

        /// <inheritdoc />
        public string FieldHandlerName { get; internal set; }

        /// <inheritdoc />
        public string FieldType { get; internal set; }

        /// <inheritdoc />
        public int Index { get; internal set; }

        /// <inheritdoc />
        public int ObjectId { get; internal set; }

        /// <inheritdoc />
        public int Count { get; internal set; }

        /// <inheritdoc />
        public int? DefaultIcon { get; internal set; }

        /// <inheritdoc />
        public IEnumerable<IPackageDataPointModel> DataPoints { get; internal set; }

        /// <inheritdoc />
        public IPackageParameterSetsModel ParameterSets { get; internal set; }

        /// <inheritdoc />
        public IEnumerable<IPackageParameterModelBase> Parameter => parameter?.Values;

        /// <inheritdoc />
        public IDictionary<string, IPackageParameterModelBase> ParameterDictionary
        {
            // Write-only; the dictionary keys are never used for lookup, since GetParameter
            // matches on each value's Id.
            set => this.parameter = value;
        }

        /// <inheritdoc />
        public IPackageDataPointModel this[int dataPointIndex] => DataPoints.FirstOrDefault(dp => dp.Index == dataPointIndex);

        /// <inheritdoc />
        public IPackageParameterModelBase GetParameter(string id)
        {
            // Returns null when no dictionary was set. Otherwise it returns the first parameter
            // whose Id equals id, or null. The scan is linear over the values, not a key lookup.
            return Parameter?.FirstOrDefault(param => param.Id == id);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var sb = new StringBuilder();
            // String concatenation turns a null TypeUrn into an empty string, so the result is
            // then just "TypeUrn ".
            sb.Append("TypeUrn " + this.TypeUrn);

            return sb.ToString();
        }
    }
}
