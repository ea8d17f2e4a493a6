namespace Selsatia.Sollemex.Core.DataPoints.Models {
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Implements the <see cref="DataPointProducerBase{IInternalDataPointModel}"/>
    /// </summary>
    public class InternalDataPointProducer : DataPointProducerBase<IInternalDataPointModel>, IDataPointProducer {
        #region Fields

        /// <summary>
        /// The data point definitions service.
        /// </summary>
        private readonly IPackageDefinitionProvider dataPointDefinitionsService;

        #endregion Fields

        #region ConstructorS
        
        /// <summary>
        /// The package definition provider supplies the data point definitions and default types
        /// for a channel.
        /// </summary>
        public InternalDataPointProducer(IInternalChannelProvider channelProvider, IPackageDefinitionProvider packageDefinitionProvider, IModelDuplicator modelDuplicator, IPropertyValidator nameValidator, IRepositoryFactory repositoryFactory, IEntityHandler entityHandler) 
            : base(channelProvider, modelDuplicator, nameValidator, repositoryFactory, entityHandler) {
            this.dataPointDefinitionsService = packageDefinitionProvider;
        }

        #endregion ConstructorS

        #region IDataPointProducer Members

        /// <summary>
        /// Checks whether this instance can create the object from the specified type.
        /// </summary>
        /// <param name="type">The address information.</param>
        /// <returns>
        ///   <c>true</c> if this instance can create the specified object; otherwise, <c>false</c>.
        /// </returns>
        public bool CanCreateFrom(IAddressInformation type) {
            // Always false, so this producer is never chosen to create a point from address
            // information.
            return false;
        }

        /// <summary>
        /// Updates the multiple internal data points model datapoint type urn.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="datapointTypeUrn">The datapoint definition.</param>
        /// <param name="childOfDevice">The child of device.</param>
        public void UpdateByDatapointTypeUrn(
            IDataPointModel model, string datapointTypeUrn, IServiceObject childOfDevice) {
            // The definition is looked up in the context of the given service object, here the
            // owning channel.
            var definition = this.dataPointDefinitionsService.GetDataPoint(datapointTypeUrn, childOfDevice);

            this.UpdateByDefiniton(model, definition);
        }

        /// <summary>
        /// Updates the model by datapoint typeurn.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model">The model.</param>
        /// <param name="datapointDefinition">The datapointDefinition.</param>
        public void UpdateByDefiniton<T>(T model, IDataPointDefinition datapointDefinition)
            where T : IDataPointModel {
            // A null URN from the definition is stored as an empty string, so the model never
            // holds null URNs. Value and Subtype themselves must not be null.
            model.Urn = datapointDefinition.Urn ?? string.Empty;
            model.ValueTypeUrn = datapointDefinition.Value.Urn ?? string.Empty;
            model.ValueSubtypeUrn = datapointDefinition.Subtype.Urn ?? string.Empty;
        }

        #endregion IDataPointProducer Members

        #region Protected Methods

        /// <summary>
        /// Creates the datapoint.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <returns>
        /// A new created data point model.
        /// </returns>
        protected override IInternalDataPointModel CreateDatapoint(IChannelModel channelModel) {
            // The new ID is derived from the channel's URI, so the data point belongs to that
            // channel.
            IInternalDataPointModel dataPoint = new InternalDataPointModel(IdObject.CreateNewId(channelModel.Id.UriString, TypeCategoryUrn.InternalDataPoint))
            {
                EventAlways = true,
                OperationFlags = new OperationFlags(isCreatable: true, isDeletable: true, isModifiable: true),
                EntityName = Resources.NewInternalDataPoint,
                Urn = this.GetDefaultTypeUrn(channelModel)
            };
            // Fills the value type and subtype from the default definition; the Urn set in the
            // initializer is overwritten with the same value.
            this.UpdateByDatapointTypeUrn(dataPoint, this.GetDefaultTypeUrn(channelModel), channelModel);
            return dataPoint;
        }


        /// <summary>
        /// Throws InvalidOperationException if the channel has no data point definitions, because
        /// First is used on the collection.
        /// </summary>
        private string GetDefaultTypeUrn(IChannelModel channelModel) {
            return
                this.dataPointDefinitionsService.GetDataPointCollection(channelModel)
                    .Select(dp => dp.Urn)
                    .First();
        }

        #endregion Protected Methods

        /// <summary>
        /// These explicit members route the interface calls to the base implementations.
        /// </summary>
        bool IDataPointProducer.CanCreate<T>() {
            return base.CanCreate<T>();
        }

        IDataPointModel IDataPointProducer.CreateTemplate(IPhysicalDeviceModel physicalDevice) {
            return base.CreateTemplate(physicalDevice);
        }

        IList<IServiceObject> IDataPointProducer.CopyFrom(IEnumerable<IIdObject> ids, IPhysicalDeviceModel physicalDeviceModel) {
            return base.CopyFrom(ids, physicalDeviceModel);
        }
    }
}
