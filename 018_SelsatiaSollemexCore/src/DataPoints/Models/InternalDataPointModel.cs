/*
 * Data point model for internal data points; it adds no members of its own and takes all its state
 * and behaviour from DataPointModelBase.
 */
namespace Selsatia.Sollemex.Core.DataPoints.Models {
    using System.Runtime.CompilerServices;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Resources;

    /// <summary>
    /// Defines the InternalDataPointModel type.
    /// </summary>
    public class InternalDataPointModel : DataPointModelBase, IInternalDataPointModel {
        /// <summary>
        /// The identity object goes straight to the base class, which owns it; the internal
        /// producer builds it from the parent channel's URI.
        /// </summary>
        public InternalDataPointModel(IIdObject idObject) : base(idObject) {
        }
    }
}
