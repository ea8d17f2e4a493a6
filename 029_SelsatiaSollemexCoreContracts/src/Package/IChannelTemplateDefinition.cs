using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines datapoints and associated settings for a channel which can not be found in the package.
    /// The ID of the template channel and any combinations of Field Type and URN are allowed.
    /// A combination of Field Type and URN is recommended.
    /// </summary>
    public interface IChannelTemplateDefinition
    {
        /// <summary>
        /// Template ID
        /// </summary>
        string TemplateUrn { get; }

        /// <summary>
        /// Channel URN
        /// </summary>
        string Urn { get; }

        /// <summary>
        /// Field Type
        /// </summary>
        string FieldType { get; }

        /// <summary>
        /// Parameter List
        /// </summary>
        IDictionary<string, IPackageParameterModelBase> Parameter { get; }

        /// <summary>
        /// Parameter set model
        /// </summary>
        IPackageParameterSetsModel ParameterSet { get; }

        /// <summary>
        /// Datapoint List
        /// </summary>
        IDictionary<int, IChannelDataPointTemplateDefinition> DataPoints { get; }
    }
}
