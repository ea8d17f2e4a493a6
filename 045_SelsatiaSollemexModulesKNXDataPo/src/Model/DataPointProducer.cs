/*
 * Builds KNX and internal data point models under a physical device's channels: empty points with
 * default settings, points built from imported group address information, and copies of existing
 * points. Each public entry point gets a repository from the factory and finds the channel by
 * going from the device to its first sub-device and then to that sub-device's channels. It then
 * creates models through the model creator or the duplicator. The batch paths make names unique
 * against the channel's existing names and fill type fields through UpdateDataPointByType. Only
 * Create and CopyFrom call SaveChanges, each with a change-log key and a localized argument.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class DataPointProducer : IDataPointProducer
    {
        /// <summary>
        /// Compared against a channel's TypeUrn to find the KNX group address channel. CopyFrom
        /// also uses it to choose between the KNX and the internal data point collection.
        /// </summary>
        public const string KnxChannelUrn = "de.selsatia.schema.channels.KnxGaChannel";
        private readonly IModelDuplicator modelDuplicator;
        private readonly IPropertyValidator nameValidator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IPackageDefinitionProvider packageDefinitionProvider;
        private readonly IKnx2GdsTypeMapper knx2GdsTypeMapper;
        private readonly IDataSizeConverter dataSizeConverter;
        private readonly IModelCreator modelCreator;

        public DataPointProducer
            (IModelDuplicator modelDuplicator, IPropertyValidator nameValidator, IRepositoryFactory repositoryFactory,
            IPackageDefinitionProvider packageDefinitionProvider, IKnx2GdsTypeMapper knx2GdsTypeMapper,
            IDataSizeConverter dataSizeConverter, IModelCreator modelCreator)
        {
            this.modelDuplicator = modelDuplicator;
            this.nameValidator = nameValidator;
            this.repositoryFactory = repositoryFactory;
            this.packageDefinitionProvider = packageDefinitionProvider;
            this.knx2GdsTypeMapper = knx2GdsTypeMapper;
            this.dataSizeConverter = dataSizeConverter;
            this.modelCreator = modelCreator;
        }

        /// <summary>
        /// The same repository is passed to the channel lookup, the channel overload and the type
        /// update, so all three steps work on one repository. The new point is set to the mapper's
        /// default type rather than one derived from an address.
        /// </summary>
        public IKnxDataPointModel CreateKnxDatapoint(IPhysicalDeviceModel physicalDevice, IRepository givenRepository = null)
        {
            using (var repository = repositoryFactory.CreateRepository(givenRepository))
            {
                var datapoint = CreateKnxDatapoint(GetKnxDpChannel(physicalDevice, repository), repository);
                UpdateDataPointByType(datapoint, knx2GdsTypeMapper.GetDefaultDatapointType(), repository);
                return datapoint;
            }
        }

        /// <summary>
        /// The point gets EventAlways, all three operation flags set to true, and the localized
        /// default name. Its name is not checked for uniqueness here and no changes are saved.
        /// </summary>
        public IKnxDataPointModel CreateKnxDatapoint(IChannelModel channelModel, IRepository givenRepository = null)
        {
            using (var repository = repositoryFactory.CreateRepository(givenRepository))
            {
                return modelCreator.Create<IKnxDataPointModel>(repository, channelModel.Id, QualifiedName.KnxDataPoints,
                    datapoint =>
                    {
                        datapoint.EventAlways = true;
                        datapoint.OperationFlags = new OperationFlags(true, true, true);
                        datapoint.EntityName = Properties.Resources.NewKnxGaDataPoint;
                    });
            }
        }

        /// <summary>
        /// The point goes into the channel whose LogicalName is "VAR-Channel". Its URN is the first
        /// entry of the package definition's data point collection for that channel, and First
        /// throws InvalidOperationException when that collection is empty. The value type and
        /// subtype URNs come from the definition looked up for that URN.
        /// </summary>
        public IInternalDataPointModel CreateVarDatapoint(IPhysicalDeviceModel physicalDevice)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                var varChannel = GetVarDpChannel(physicalDevice, repository);
                var urn = packageDefinitionProvider.GetDataPointCollection(varChannel).Select(dp => dp.Urn).First();
                var definition = packageDefinitionProvider.GetDataPoint(urn, varChannel, repository);
                return modelCreator.Create<IInternalDataPointModel>(repository, varChannel.Id, QualifiedName.InternalDataPoints,
                datapoint =>
                {
                    datapoint.EventAlways = true;
                    datapoint.OperationFlags = new OperationFlags(true, true, true);
                    datapoint.EntityName = global::Selsatia.Sollemex.Resources.Resources.NewInternalDataPoint;
                    datapoint.Urn = urn;
                    datapoint.ValueTypeUrn = definition.Value.Urn;
                    datapoint.ValueSubtypeUrn = definition.Subtype.Urn;
                });
            }
        }

        /// <summary>
        /// Only entries that are IGroupAddressInformationModel are used; OfType drops every other
        /// kind of address information. Each result point has its read and write group address set
        /// to the address value, and only points whose type could be resolved end up in the
        /// returned list.
        /// </summary>
        public IEnumerable<IKnxDataPointModel> Create(IEnumerable<IAddressInformation> addressInformationCollection,
            IPhysicalDeviceModel physicalDevice)
        {
            var resultFunctionModels = new List<IKnxDataPointModel>();
            using (var repository = repositoryFactory.CreateRepository())
            {
                var varChannel = GetKnxDpChannel(physicalDevice, repository);
                var dataPointsInChannel = GetKnxDataPoints(varChannel, repository).ToList();

                // The two sets start with the names already in the KNX channel and grow as points
                // are created. This lets the name validator avoid clashes both with existing
                // points and with earlier points in the same batch.
                var existingEntityNames = new HashSet<string>(dataPointsInChannel.Select(dp => dp.EntityName));
                var existingLogicalNames = new HashSet<string>(dataPointsInChannel.Select(m => m.LogicalName));

                foreach (var addressInformation in addressInformationCollection.OfType<IGroupAddressInformationModel>())
                {
                    // When the device has no KNX channel, every entry is skipped. SaveChanges
                    // still runs, with "0" as the count.
                    if (varChannel != null)
                    {
                        var datapointModel = modelCreator.Create<IKnxDataPointModel>(repository, varChannel.Id,
                            QualifiedName.KnxDataPoints, (datapoint) =>
                            {
                                datapoint.EntityName = nameValidator.CreateValidValue(existingEntityNames, addressInformation.EntityName);
                                // The logical name follows the entity name. When the imported name
                                // is blank, the default mapping for KNX data points under "Import"
                                // is used as the base instead.
                                datapoint.LogicalName = nameValidator.CreateLogicalName(existingLogicalNames,
                                    string.IsNullOrWhiteSpace(addressInformation.EntityName)
                                        ? LogicalNameDefaultMapping.GetLogicalName(EntityType.KnxDataPoint, "Import")
                                        : addressInformation.EntityName);
                                datapoint.OperationFlags = new OperationFlags(true, true, true);
                                datapoint.EventAlways = true;
                            });

                        // The names are added after creation so the next loop pass sees them as
                        // taken.
                        existingEntityNames.Add(datapointModel.EntityName);
                        existingLogicalNames.Add(datapointModel.LogicalName);
                        // The point already exists in the repository at this stage. A false result
                        // only keeps it out of the returned list and leaves its group addresses
                        // unset.
                        if (UpdateDataPointByAddressInformation(datapointModel, addressInformation, repository))
                        {
                            datapointModel.ReadGroupAddress = addressInformation.Value;
                            datapointModel.WriteGroupAddress = addressInformation.Value;
                            resultFunctionModels.Add(datapointModel);
                        }
                    }
                }

                repository.SaveChanges("ChangeLogCreateDataPointCollection",
                                                 new LocalizationElement(resultFunctionModels.Count.ToString(CultureInfo.InvariantCulture), false));
            }

            return resultFunctionModels;
        }

        /// <summary>
        /// Passes a null repository, so the package definition lookup inside UpdateDataPointByType
        /// receives null as well.
        /// </summary>
        public bool UpdateDataPointByAddressInformation(IDataPointModel dataPointModel,
                                                                IAddressInformationModel addressInformation)
        {
            return UpdateDataPointByAddressInformation(dataPointModel, addressInformation, null);
        }

        /// <summary>
        /// Returns true only when the model is not null, the information is a group address, and a
        /// KNX type could be resolved. In every other case the model is left unchanged.
        /// </summary>
        private bool UpdateDataPointByAddressInformation(IDataPointModel dataPointModel,
                                                                IAddressInformationModel addressInformation, IRepository repository)
        {
            var knxProjGroupAddress = addressInformation as IGroupAddressInformationModel;
            if (dataPointModel != null && knxProjGroupAddress != null)
            {
                var dataPointValueTypeInfo = CreateDataPointValueTypeInfo(knxProjGroupAddress);
                if (dataPointValueTypeInfo != null)
                {
                    UpdateDataPointByType(dataPointModel, dataPointValueTypeInfo, repository);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The mapper is first asked by data point type id. Only when that gives null and
        /// ObjectSize is non-empty is the size converted to bits and the mapper's size default
        /// used. When both steps fail the method returns null, and the caller then treats the
        /// address as unusable.
        /// </summary>
        private IKnxDataPointTypeInfo CreateDataPointValueTypeInfo(IGroupAddressInformationModel knxProjGroupAddress)
        {
            IKnxDataPointTypeInfo datapointTypeInfo = knx2GdsTypeMapper.GetDatapointTypeById(knxProjGroupAddress.DataPointTypeId);
            if (datapointTypeInfo == null && !string.IsNullOrEmpty(knxProjGroupAddress.ObjectSize))
            {
                var sizeInBits = dataSizeConverter.ConvertToInt(knxProjGroupAddress.ObjectSize);
                datapointTypeInfo = knx2GdsTypeMapper.GetDefaultDatapointTypeBySize(sizeInBits);
            }

            return datapointTypeInfo;
        }

        /// <summary>
        /// Ids that resolve to no data point are skipped. The name sets are built once, from the
        /// parent channel of the first point found, and then reused for every later id.
        /// </summary>
        public IList<IDataPointModel> CopyFrom(IEnumerable<IIdObject> ids,
            IPhysicalDeviceModel physicalDevice)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                HashSet<string> existingEntityNames = null;
                HashSet<string> existingLogicalNames = null;

                var resultFunctionModels =
                    new List<IDataPointModel>();

                foreach (var id in ids)
                {
                    var dataPoint = repository.GetById<IDataPointModel>(id);
                    if (dataPoint != null)
                    {
                        var channel = repository.GetParent<IChannelModel>(dataPoint);

                        if (existingEntityNames == null)
                        {
                            // The channel type decides whether the existing names come from the
                            // KNX or the internal data point collection.
                            var existingDataPoints = channel.TypeUrn == KnxChannelUrn ? GetKnxDataPoints(channel, repository).ToList() : GetVarDataPoints(channel, repository).ToList();
                            existingEntityNames = new HashSet<string>(existingDataPoints.Select(dp => dp.EntityName));
                            existingLogicalNames = new HashSet<string>(existingDataPoints.Select(m => m.LogicalName));
                        }

                        // The copy gets a new id under the same channel as its source, in the
                        // collection that matches the channel type.
                        var newIdObject = IdObject.CreateNewId(channel, channel.TypeUrn == KnxChannelUrn ? QualifiedName.KnxDataPoints : QualifiedName.InternalDataPoints);

                        var copiedElement =
                            modelDuplicator.Execute<IDataPointModel>(dataPoint, newIdObject);

                        if (copiedElement != null)
                        {
                            // The copy is added to the result before it is renamed. The list holds
                            // a reference, so it still shows the final unique names.
                            resultFunctionModels.Add(copiedElement);
                            copiedElement.EntityName =
                                nameValidator.CreateValidValue(existingEntityNames,
                                    dataPoint.EntityName);
                            copiedElement.LogicalName =
                                nameValidator.CreateLogicalName(existingLogicalNames,
                                    dataPoint.LogicalName);

                            existingEntityNames.Add(copiedElement.EntityName);
                            existingLogicalNames.Add(copiedElement.LogicalName);

                            // Only copies the duplicator actually produced are created in the
                            // repository. A null result adds nothing to the list or the name sets.
                            repository.Create(copiedElement);
                        }
                    }
                }

                // One copy logs its entity name, several log their count, and when nothing was
                // copied SaveChanges is not called at all.
                if (resultFunctionModels.Count == 1)
                {
                    repository.SaveChanges("ChangeLogPastedOneDataPointMessage",
                        new LocalizationElement(resultFunctionModels.Single()
                            .EntityName, false));
                }
                else if (resultFunctionModels.Count > 1)
                {
                    repository.SaveChanges("ChangeLogPastedManyDataPointsMessage",
                        new LocalizationElement(resultFunctionModels.Count.ToString(CultureInfo.InvariantCulture), false));
                }

                return resultFunctionModels;
            }
        }

        /// <summary>
        /// The KNX type fields are always written; for example, DataTypeKnx "1.001" with Name
        /// "Switch" gives the string "1.001 Switch". Device data points stop at that point. All
        /// other points also get URNs, format, bounds, length, resolution and unit from the type
        /// info.
        /// </summary>
        public void UpdateDataPointByType(IDataPointModel dataPointModel, IKnxDataPointTypeInfo dataPointValueTypeInfo, IRepository repository = null)
        {
            dataPointModel.DataTypeKnx = dataPointValueTypeInfo.DataTypeKnx;
            dataPointModel.DataTypeKnxString = dataPointValueTypeInfo.DataTypeKnx + " " + dataPointValueTypeInfo.Name;
            dataPointModel.SizeInBit = dataPointValueTypeInfo.SizeInBit;

            if (!(dataPointModel is IDeviceDataPointModel))
            {
                var definition = packageDefinitionProvider.GetDataPoint(
                    dataPointValueTypeInfo.DataPointTypeUrn, dataPointModel, repository);
                // When no definition is found, the value type and subtype URNs keep their earlier
                // values, while the data point URN below is still overwritten.
                if (definition != null)
                {
                    dataPointModel.ValueSubtypeUrn = definition.Subtype.Urn;
                    dataPointModel.ValueTypeUrn = definition.Value.Urn;
                }

                dataPointModel.Urn = dataPointValueTypeInfo.DataPointTypeUrn;
                dataPointModel.Format = dataPointValueTypeInfo.Format;

                // Min and Max are only replaced when the type info supplies them, so an empty
                // value keeps the model's previous bound. Both are converted by the model's own
                // Converter with the invariant culture, which makes the result independent of the
                // current culture.
                if (!string.IsNullOrEmpty(dataPointValueTypeInfo.Min))
                {
                    dataPointModel.Min = dataPointModel.Converter(dataPointValueTypeInfo.Min, CultureInfo.InvariantCulture);
                }

                if (!string.IsNullOrEmpty(dataPointValueTypeInfo.Max))
                {
                    dataPointModel.Max = dataPointModel.Converter(dataPointValueTypeInfo.Max, CultureInfo.InvariantCulture);
                }

                dataPointModel.MaxLen = dataPointValueTypeInfo.MaxLen;
                // A null resolution or unit is stored as an empty string.
                dataPointModel.Resolution = dataPointValueTypeInfo.Resolution ?? string.Empty;
                dataPointModel.Unit = dataPointValueTypeInfo.Unit ?? string.Empty;
            }
        }

        /// <summary>
        /// Copies the subtype, value type and data point URNs straight from the definition. None of
        /// them is checked for null.
        /// </summary>
        public void UpdateByDefinition(IDataPointModel model, IDataPointDefinition datapointDefinition)
        {
            model.ValueSubtypeUrn = datapointDefinition.Subtype.Urn;
            model.ValueTypeUrn = datapointDefinition.Value.Urn;
            model.Urn = datapointDefinition.Urn;
        }

        /// <summary>
        /// The null-conditional operator only covers a null collection. When the collection is
        /// empty, First throws InvalidOperationException.
        /// </summary>
        private ISubDeviceModel GetSubDevice(IPhysicalDeviceModel device, IRepository repository)
        {
            var subDevices = repository.GetChildCollection<ISubDeviceModel>(device, QualifiedName.SubDevices);
            return subDevices?.First();
        }

        private IChannelModel GetKnxDpChannel(IPhysicalDeviceModel device, IRepository repository)
        {
            var channels = repository.GetChildCollection<IChannelModel>(GetSubDevice(device, repository), QualifiedName.Channels);
            // Returns null when no channel has the KNX channel type URN, or when the channel
            // collection itself is null.
            return channels?.FirstOrDefault(cm => cm.TypeUrn == KnxChannelUrn);
        }

        private IChannelModel GetVarDpChannel(IPhysicalDeviceModel device, IRepository repository)
        {
            var channels = repository.GetChildCollection<IChannelModel>(GetSubDevice(device, repository), QualifiedName.Channels);
            // The internal channel is matched by its logical name, not by its type URN, and the
            // result is null when no channel matches.
            return channels?.FirstOrDefault(cm => cm.LogicalName == "VAR-Channel");
        }

        private IEnumerable<IDataPointModel> GetKnxDataPoints(IChannelModel channel, IRepository repository)
        {
            // Reads the child collection stored under the KNX data point qualified name.
            return repository.GetChildCollection<IDataPointModel>(channel, QualifiedName.KnxDataPoints);
        }

        private IEnumerable<IDataPointModel> GetVarDataPoints(IChannelModel channel, IRepository repository)
        {
            // Reads the child collection stored under the internal data point qualified name.
            return repository.GetChildCollection<IDataPointModel>(channel, QualifiedName.InternalDataPoints);
        }
    }
}
