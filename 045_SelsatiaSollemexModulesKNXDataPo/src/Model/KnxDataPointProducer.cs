/*
 * Builds KNX data point models from group address information and fills in their type details from
 * the type mapper. Create walks the group addresses for a device and gives each one an entity name
 * and a logical name that are unique among the device's data points. It then resolves a type
 * through UpdateDataPointByAddressInformation, tried first by type id and then by object size. All
 * new items are saved in one repository and then read back one by one. UpdateDataPointByType is
 * the shared step that copies type info onto a model; address-based updates, definition-based
 * updates and template creation all use it. Template, copy and CanCreate behaviour come from
 * DataPointProducerBase through explicit interface members.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    /// <summary>
    /// Creates KNX data points from imported group addresses and fills their type details from the
    /// KNX-to-Sollemex type map.
    /// </summary>
    public class KnxDataPointProducer : DataPointProducerBase<IKnxDataPointModel>, IKnxDataPointProducer
    {
        #region Fields

        private readonly IRepositoryFactory repositoryFactory;
        private readonly IKnx2GdsTypeMapper knx2GdsTypeMapper;
        private readonly IDataSizeConverter dataSizeConverter;
        private readonly IKnxGaChannelProvider channelProvider;
        /// <summary>
        /// Factory that turns a freshly created id into an empty model for Create; CreateDatapoint
        /// builds KnxDataPointModel directly instead.
        /// </summary>
        private readonly Func<IIdObject, IKnxDataPointModel> createDataPointModel;
        /// <summary>
        /// Supplies the package data point definition whose subtype and value URNs are copied onto
        /// a model.
        /// </summary>
        private readonly IPackageDefinitionProvider packageDefinitionProvider;

        #endregion

        #region Ctor

        /// <summary>
        /// channelProvider goes both to the base class and to a field here, while nameValidator,
        /// modelDuplicator and entityHandler go only to the base class.
        /// </summary>
        public KnxDataPointProducer(IRepositoryFactory repositoryFactory,
                                    IKnx2GdsTypeMapper knx2GdsTypeMapper,
                                    IDataSizeConverter dataSizeConverter,
                                    IKnxGaChannelProvider channelProvider,
                                    IPropertyValidator nameValidator,
                                    Func<IIdObject, IKnxDataPointModel> createDataPointModel,
                                    IModelDuplicator modelDuplicator,
                                    IEntityHandler entityHandler,
                                    IPackageDefinitionProvider builtindDefinitionsFactory)
            : base(channelProvider,
                   modelDuplicator,
                   nameValidator,
                   repositoryFactory,
                   entityHandler)
        {
            packageDefinitionProvider = builtindDefinitionsFactory;
            this.createDataPointModel = createDataPointModel;
            this.repositoryFactory = repositoryFactory;
            this.knx2GdsTypeMapper = knx2GdsTypeMapper;
            this.dataSizeConverter = dataSizeConverter;
            this.channelProvider = channelProvider;
        }

        #endregion

        #region Implementation of IDataPointProducer

        /// <summary>
        /// Only group address information qualifies, which matches the OfType filter in Create.
        /// </summary>
        public bool CanCreateFrom(IAddressInformation type)
        {
            return type is IGroupAddressInformationModel;
        }

        public IEnumerable<T> Create<T>(IEnumerable<IAddressInformation> addressInformationCollection, IPhysicalDeviceModel physicalDevice)
            where T : class, IServiceObject
        {
            // Ids are collected instead of models because each created item is read back from a
            // new repository after the save.
            IList<IIdObject> newEntityIds = new List<IIdObject>();
            IList<T> createdItem;

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Existing data point names on the device are taken as used, so new names never
                // collide with them.
                var projDataPoints = this.channelProvider.GetDataPointCollection<IKnxDataPointModel>(physicalDevice).ToList();
                var usedNames = projDataPoints.Select(dp => dp.EntityName).ToList();
                var usedLogicalNames = projDataPoints.Select(m => m.LogicalName).ToList();

                foreach (var groupAddress in addressInformationCollection.OfType<IGroupAddressInformationModel>())
                {
                    // The channel is looked up for each address; when it is null the address is
                    // skipped without any notice.
                    var channel = this.channelProvider.GetChannel(physicalDevice);
                    if (channel != null)
                    {
                        var newId = IdObject.CreateNewId(channel.Id.UriString, EntityType.DataPoint);
                        var dp = this.createDataPointModel(newId);
                        dp.EntityName = this.EntityNamePropertyValidator.CreateValidValue(usedNames, this.ConvertAddressName(groupAddress));
                        dp.LogicalName = this.EntityNamePropertyValidator.CreateLogicalName(usedLogicalNames, this.ConvertAddressLogicalName(groupAddress));
                        // Names are reserved before the type check, so they stay taken even if no
                        // type is found and the model is not created. Two addresses with the same
                        // name in one batch still get distinct names.
                        usedNames.Add(dp.EntityName);
                        usedLogicalNames.Add(dp.LogicalName);
                        dp.OperationFlags.Read = dp.OperationFlags.Event = dp.OperationFlags.Write = true;
                        dp.EventAlways = true;
                        // Without a resolvable type the model is dropped; addresses are only
                        // assigned and the model stored once a type is set.
                        if (this.UpdateDataPointByAddressInformation(dp, groupAddress))
                        {
                            dp.ReadGroupAddress = groupAddress.Value;
                            dp.WriteGroupAddress = groupAddress.Value;
                            repository.Create(dp);
                            newEntityIds.Add(dp.Id);
                        }
                    }
                }

                // A single save covers the whole batch and runs even when nothing was created,
                // with the count formatted in invariant culture as the change log argument.
                repository.SaveChanges("ChangeLogCreateDataPointCollection",
                                       new LocalizationElement(newEntityIds.Count.ToString(CultureInfo.InvariantCulture), false));
            }

            createdItem = new List<T>();
            // Each id is read back as T, so T must match the stored type for the lookup to return
            // it.
            foreach (var id in newEntityIds)
            {
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    createdItem.Add(repository.GetById<T>(id));
                }
            }

            return createdItem;
        }


        /// <summary>
        /// Returns true only when both casts succeed and a type is found. In that case the model is
        /// also passed as the service object, so subtype and value URNs are filled in from the
        /// package definition.
        /// </summary>
        public bool UpdateDataPointByAddressInformation(IDataPointModel dataPointModel, IAddressInformationModel addressInformation)
        {
            var knxDataPointModel = dataPointModel as IKnxDataPointModel;
            var groupAddress = addressInformation as IGroupAddressInformationModel;

            if (knxDataPointModel != null && groupAddress != null)
            {
                var dataPointValueTypeInfo = this.CreateDataPointValueTypeInfo(groupAddress);

                if (dataPointValueTypeInfo != null)
                {
                    this.UpdateDataPointByType(knxDataPointModel, dataPointValueTypeInfo, dataPointModel);
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Other data points on the device are matched by Id and exclude this one, so the model may
        /// keep its current name. The hard cast throws InvalidCastException for non-group
        /// addresses. The name is only returned, not assigned to the model.
        /// </summary>
        public string UpdateDataPointEntityName(IDataPointModel dataPointModel, IAddressInformationModel addressInformation, IPhysicalDeviceModel device)
        {
            var usedNames = new List<string>();
            foreach (var dp in this.channelProvider.GetDataPointCollection<IKnxDataPointModel>(device).Where(dp => !dp.Id.Equals(dataPointModel.Id)))
            {
                usedNames.Add(dp.EntityName);
            }
            return this.EntityNamePropertyValidator.CreateValidValue(usedNames, this.ConvertAddressName((IGroupAddressInformationModel)addressInformation));
        }


        /// <summary>
        /// First throws InvalidOperationException when no map entry has the definition's URN, and
        /// both casts throw if model is not a KNX service object.
        /// </summary>
        public void UpdateByDefiniton<T>(T model, IDataPointDefinition datapointDefinition) where T : IDataPointModel
        {
            var datapointTypeInfo = this.FindKnxDatapointTypeInfo(datapointDefinition.Urn);
            this.UpdateDataPointByType((IKnxDataPointModel)model, datapointTypeInfo, (IServiceObject)model);
        }

        #endregion

        public void UpdateDataPointByType(IKnxDataPointModel knxDataPointModel, IKnxDataPointTypeInfo dataPointValueTypeInfo, IServiceObject childOfDevice)
        {
            knxDataPointModel.Urn = dataPointValueTypeInfo.DataPointTypeUrn;
            // With no service object, ValueSubtypeUrn and ValueTypeUrn keep their previous values.
            if (childOfDevice != null)
            {
                var dpDefinition = this.packageDefinitionProvider.GetDataPoint(dataPointValueTypeInfo.DataPointTypeUrn, childOfDevice);
                knxDataPointModel.ValueSubtypeUrn = dpDefinition.Subtype.Urn;
                knxDataPointModel.ValueTypeUrn = dpDefinition.Value.Urn;
            }
            knxDataPointModel.DataTypeKnx = dataPointValueTypeInfo.DataTypeKnx;
            knxDataPointModel.DataTypeKnxString = dataPointValueTypeInfo.DataTypeKnxString;
            knxDataPointModel.Format = dataPointValueTypeInfo.Format;
            
            // Min and Max are parsed by the model's own converter in invariant culture, and empty
            // strings leave the old values. Resolution and Unit likewise keep old values when
            // empty, while the KNX data type, format, MaxLen and SizeInBit are always overwritten.
            if (!string.IsNullOrEmpty(dataPointValueTypeInfo.Min))
            {
                knxDataPointModel.Min = knxDataPointModel.Converter(dataPointValueTypeInfo.Min, CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(dataPointValueTypeInfo.Max))
            {
                knxDataPointModel.Max = knxDataPointModel.Converter(dataPointValueTypeInfo.Max, CultureInfo.InvariantCulture);
            }

            knxDataPointModel.MaxLen = dataPointValueTypeInfo.MaxLen;
            if (!string.IsNullOrEmpty(dataPointValueTypeInfo.Resolution))
            {
                knxDataPointModel.Resolution = dataPointValueTypeInfo.Resolution;
            }
            knxDataPointModel.SizeInBit = dataPointValueTypeInfo.SizeInBit;
            if (!string.IsNullOrEmpty(dataPointValueTypeInfo.Unit))
            {
                knxDataPointModel.Unit = dataPointValueTypeInfo.Unit;
            }


            knxDataPointModel.MaxLen = dataPointValueTypeInfo.MaxLen;
        }



        #region Private Methods

        private IKnxDataPointTypeInfo FindKnxDatapointTypeInfo(string datapointTypeUrn)
        {
            // Scans the full map on each call.
            return this.knx2GdsTypeMapper.GetAllKnxDatapointsFromMap().First((ti) => ti.DataPointTypeUrn == datapointTypeUrn);
        }

        /// <summary>
        /// Template for the base class, with all three operation flags on, events always sent, the
        /// localized default name and the mapper's default type. The channel serves as the service
        /// object for the definition lookup.
        /// </summary>
        protected override IKnxDataPointModel CreateDatapoint(IChannelModel channelModel)
        {
            IKnxDataPointModel projDataPoint = new KnxDataPointModel(IdObject.CreateNewId(channelModel.Id.UriString, EntityType.DataPoint))
            {
                EventAlways = true,
                OperationFlags = new OperationFlags(true, true, true)
            };
            projDataPoint.EntityName = Resources.NewKnxGaDataPoint;
            this.UpdateDataPointByType(projDataPoint, this.knx2GdsTypeMapper.GetDefaultDatapointType(), channelModel);
            return projDataPoint;
        }

        private IKnxDataPointTypeInfo CreateDataPointValueTypeInfo(IGroupAddressInformationModel knxProjGroupAddress)
        {
            // Yields null when the type id is unknown and ObjectSize is empty, or when no default
            // type exists for the converted size.
            var dataPointValueTypeInfo = this.knx2GdsTypeMapper.GetDatapointTypeById(knxProjGroupAddress.DataPointTypeId);
            if (dataPointValueTypeInfo == null && !string.IsNullOrEmpty(knxProjGroupAddress.ObjectSize))
            {
                // KNX DatapointType is missing, try to find a suitable K'fisher data point type based on the data size.
                var dataSizeInteger = this.dataSizeConverter.ConvertToInt(knxProjGroupAddress.ObjectSize);
                dataPointValueTypeInfo = this.knx2GdsTypeMapper.GetDefaultDatapointTypeBySize(dataSizeInteger);
            }
            return dataPointValueTypeInfo;
        }

        private string ConvertAddressName(IGroupAddressInformationModel addressInformation)
        {
            return addressInformation.EntityName;
        }

        /// <summary>
        /// Unlike ConvertAddressName, a blank or whitespace name falls back to the default logical
        /// name for an imported data point collection.
        /// </summary>
        private string ConvertAddressLogicalName(IGroupAddressInformationModel addressInformation)
        {
            if (!string.IsNullOrWhiteSpace(addressInformation.EntityName))
            {
                return addressInformation.EntityName;
            }
            return LogicalNameDefaultMapping.GetLogicalName(EntityType.DataPointCollection, "Import");
        }

        #endregion

        #region Explicit dispatching

        /// <summary>
        /// Explicit interface members that forward straight to the base class implementations.
        /// </summary>
        bool IDataPointProducer.CanCreate<T>()
        {
            return base.CanCreate<T>();
        }

        IDataPointModel IDataPointProducer.CreateTemplate(IPhysicalDeviceModel physicalDevice)
        {
            return base.CreateTemplate(physicalDevice);
        }

        IList<IServiceObject> IDataPointProducer.CopyFrom(IEnumerable<IIdObject> ids, IPhysicalDeviceModel physicalDeviceModel)
        {
            return base.CopyFrom(ids, physicalDeviceModel);
        }

        #endregion
    }
}
