/*
 * Builds the device section of a project from a template configuration. It walks the location tree
 * depth-first to pair each device template with the location that directly holds it, indexes those
 * pairs by device id, and then attaches each configuration datapoint to its device by DeviceId.
 * Each pair becomes a Device with one KNX group-address channel holding the datapoints that
 * convert successfully. Problems do not stop the run: each failing item adds an error to the
 * shared validation result, sets IsValid to false and is left out, while the remaining items are
 * still processed.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Parser;
using System;
using System.Collections.Generic;
using System.Linq;
using IDevice = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IDevice;
using IDatapoint = Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models.IDatapoint;
using IFunction = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IFunction;
using IParameter = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IParameter;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Factories
{
    public class ProjectTemplateDevicesFactory : IProjectTemplatePartFactory
    {
        /// <summary>
        /// Type URN given to every KNX group-address channel this factory creates.
        /// </summary>
        private const string KnxGaChannelTypeUrn                        =   "de.selsatia.schema.channels.KnxGaChannel";
        /// <summary>
        /// Fallback DPT used when a datapoint template has a null or whitespace Dpt; it is stored
        /// on the datapoint and also passed to the type mapper.
        /// </summary>
        private const string KnxDpDefaultType                           =   "1.x";

        /// <summary>
        /// Maps a KNX DPT string to a type whose DataTypeKnxString is copied onto the datapoint; a
        /// null result makes that datapoint fail.
        /// </summary>
        private readonly IKnx2GdsTypeMapper                             knx2GdsTypeService                  ;

        public ProjectTemplateDevicesFactory(IKnx2GdsTypeMapper knx2GdsTypeService)
        {
            this.knx2GdsTypeService = knx2GdsTypeService;
        } //  Constructor

        /// <summary>
        /// All results are reported through the validation object rather than through a return
        /// value.
        /// </summary>
        public void CreateItems(IProjectTemplateValidationResult validation, IConfiguration configuration, IProject project)
        {
            CreateDevices(validation, configuration, project);
        } //  CreateItems(IProjectTemplateValidationResult, IConfiguration, IProject)

        private void CreateDevices(IProjectTemplateValidationResult validation, IConfiguration configuration, IProject project)
        {
            try
            {
                // Devices can only be assigned on the concrete Project model, so any other
                // IProject implementation gets an error and no devices.
                if (project is Project.ProjectCreation.Models.Project casted)
                {
                    var devices                     =   CollectDevices(validation, configuration);
                    // ToArray runs the lazy iterator inside this try, so exceptions from
                    // per-device creation reach the catch below. Failed devices are skipped, so
                    // the array can be shorter than the collected list, and any existing Devices
                    // value is replaced, not extended.
                    casted.Devices                  =   CreateDevices(validation, devices).ToArray();
                }
                else
                {
                    // The "{Type}" placeholder is filled with the device creation-type text so the
                    // generic message names this part.
                    validation.Details.AddError(ProjectTemplateConverterResource.GenericProjectTypeDoesNotMatch.Replace("{Type}", ProjectTemplateConverterResource.CreationTypeDevice));
                    validation.IsValid          =   false;
                }
            } //  try
            catch (Exception exception)
            {
                // If an exception occurs, Devices is not assigned here and keeps whatever value it
                // had before.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericCreationExceptionOccured).Replace("{Type}", ProjectTemplateConverterResource.CreationTypeDevice).Replace(exception).Build());
                validation.IsValid              =   false;
            } //  catch (Exception)
        } //  CreateDevices(IProjectTemplateValidationResult, IConfiguration, IProject)
    
        /// <summary>
        /// Lazy: devices are built, and their errors recorded, only while the caller enumerates,
        /// and each failed device is left out of the sequence.
        /// </summary>
        private IEnumerable<IDevice> CreateDevices(IProjectTemplateValidationResult validation, IList<DeviceDependencies> devices)
        {
            foreach (var item in devices)
            {
                if (TryCreateDevice(validation, item, out var device))
                {
                    yield return device;
                } //  if (TryCreateDevice(ProjectTemplateValidationResult, DeviceDependencies, out IDevice))
            } //  foreach (var item in devices)
        } //  CreateDevices(IProjectTemplateValidationResult, IList<DeviceDependencies>)
        
        private bool TryCreateDevice(IProjectTemplateValidationResult validation, DeviceDependencies deviceDependencies, out IDevice device)
        {
            // Creation needs every listed condition: a location id, a device template, a device id
            // and a non-blank package id. Because && short-circuits, BuildPackageId is only called
            // once the template and its id are present.
            if (deviceDependencies.Location.Id is int locationId && deviceDependencies.Device is { } deviceTemplate && deviceTemplate.Id is int deviceId && ProjectTemplateHelper.BuildPackageId(deviceTemplate) is { } packageId && string.IsNullOrWhiteSpace(packageId) == false)
            {
                // The name falls back to the first used firmware with the same PackageId, then to
                // the creation-type text. RefIds holds only the id of the directly containing
                // location. A channel is added even when the device has no datapoints, and
                // Channels stays empty only when no unused channel id is available.
                device                          =   new Device()
                                                    {
                                                        Id          = deviceId                                                                      ,
                                                        Name        = deviceTemplate.Name ?? validation.UsedFirmwares.FirstOrDefault(fw => fw.Firmware.PackageId == packageId)?.Firmware?.Name ?? ProjectTemplateConverterResource.CreationTypeDevice ,
                                                        RefIds      = new int[]{ locationId }       ,
                                                        PackageId   = packageId                     ,
                                                        Channels    = TryCreateKnxGaChannel(validation, out var knxGaChannel, deviceDependencies.KnxGaDatapoints.ToArray()) ? new IChannel[]{ knxGaChannel } : new IChannel[0],
                                                        Components  = new IComponent[0]             ,
                                                        Functions   = new IFunction[0]
                                                    };
            } //  if (deviceDependencies.Location.Id is int locationId && deviceDependencies.Device is { } deviceTemplate && deviceTemplate.Id is int deviceId && ProjectTemplateHelper.BuildPackageId(deviceTemplate) is { } packageId && string.IsNullOrWhiteSpace(packageId) == false)
            else
            {
                device                          =   null;
                // The device template is passed to the message even when it is null, so the error
                // can still be reported.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.DeviceCreationFailure).Replace(deviceDependencies.Device).Build());
                validation.IsValid              =   false;
            } //  else (deviceDependencies.Location.Id is int locationId && deviceDependencies.Device is { } deviceTemplate && deviceTemplate.Id is int deviceId && ProjectTemplateHelper.BuildPackageId(deviceTemplate) is { } packageId && string.IsNullOrWhiteSpace(packageId) == false)
            // Success follows from whether a device was built, so both branches share this single
            // return.
            return device != null;
        } //  TryCreateDevice(IProjectTemplateValidationResult, DeviceDependencies, out IDevice)
    
        /// <summary>
        /// The channel id comes from the validation's pool of unused ids. Datapoints that fail to
        /// convert are dropped and marked invalid, but the channel is still built from the others
        /// and true is returned. Only a missing id makes it fail.
        /// </summary>
        private bool TryCreateKnxGaChannel(IProjectTemplateValidationResult validation, out IChannel knxGaChannel, params  IDatapoint[] datapoints)
        {
            if (validation.TryGetUnusedId(out var knxGaChannelId))
            {
                // Holds only the successful conversions, which become the channel's datapoints.
                IList<IKnxDatapoint> knxGaDatapoints    =   new List<IKnxDatapoint>();
                foreach (var datapoint in datapoints)
                {
                    if (TryCreateKnxGaDp(validation, datapoint, out var knxGaDatapoint))
                    {
                        knxGaDatapoints.Add(knxGaDatapoint);
                    } //  if (TryCreateKnxGaDp(ProjectTemplateValidationResult, IDatapoint, out IKnxDatapoint datapoint))
                    else
                    {
                        validation.IsValid      =   false;
                    } //  else (TryCreateKnxGaDp(ProjectTemplateValidationResult, IDatapoint, out IKnxDatapoint datapoint))
                } //  foreach (var item in datapoints)
                // The channel carries no parameters, only the converted datapoints.
                knxGaChannel                    =   new Channel()
                                                    {
                                                        Id          = knxGaChannelId            ,
                                                        TypeUrn     = KnxGaChannelTypeUrn       ,
                                                        Datapoints  = knxGaDatapoints.ToArray() ,
                                                        Parameters  = new IParameter[ 0 ]
                                                    };
                return true;
            } //  if (validation.TryGetUnusedId(out var id))
            else
            {
                knxGaChannel                    =   null;
                validation.Details.AddError(ProjectTemplateConverterResource.DeviceKnxGaChannelFailure);
                validation.IsValid              =   false;
                return false;
            } //  else (validation.TryGetUnusedId(out var id))
        } //  TryCreateKnxGaChannel(IProjectTemplateValidationResult, out IChannel, IDatapoint[]? datapoints)
    
        private bool TryCreateKnxGaDp(IProjectTemplateValidationResult validation, IDatapoint template, out IKnxDatapoint datapoint)
        {
            // For example, a Dpt of null or "  " becomes "1.x", while "9.001" is kept as given.
            var dpType                          =   string.IsNullOrWhiteSpace(template.Dpt) ? KnxDpDefaultType : template.Dpt;
            // Because of short-circuiting, the listener addresses are converted before the read
            // and write addresses, and those are only tried if all listeners parsed. An empty read
            // or write address counts as success with value 0, and the mapper is asked only after
            // every address is valid.
            if (template.Id is int datapointId && template.Name is string name && string.IsNullOrWhiteSpace(name) == false && TryGetListenerAddresses(validation, out var listener, template.ListenerGroupAddresses) && TryConvertGroupAddress(template.ReadGroupAddress, out var read) && TryConvertGroupAddress(template.WriteGroupAddress, out var write) && knx2GdsTypeService.GetDatapointTypeByKnxDpt(dpType) is { } dpt )
            {
                // DataTypeKnx keeps the DPT string, which may be the default, while
                // DataTypeKnxString comes from the mapper. A null PersistValue becomes false, and
                // RefIds starts empty.
                datapoint                       =   new KnxDatapoint()
                                                    {
                                                        Id                  = datapointId                       ,
                                                        Name                = name                              ,
                                                        DataTypeKnx         = dpType                            ,
                                                        DataTypeKnxString   = dpt.DataTypeKnxString             ,
                                                        DefaultValueInit    = template.DefaultValueInit         ,
                                                        ReadGroupAddress    = read                              ,
                                                        WriteGroupAddress   = write                             ,
                                                        ListenerGroupAddresses = listener                       ,
                                                        PersistValue        = template.PersistValue ?? false    ,
                                                        DefaultValue        = template.DefaultValue             ,
                                                        RefIds              = new int[ 0 ]          
                                                    };
            } //  if (template.Id is int datapointId && template.Name is string name && string.IsNullOrWhiteSpace(name) == false && TryGetListenerAddresses(validation, out var listener, ..) && TryConvertGroupAddress(template.ReadGroupAddress, out var read) && TryConvertGroupAddress(template.WriteGroupAddress, out var write) && knx2GdsTypeService.GetDatapointTypeByKnxDpt(dpType) is { } dpt )
            else
            {
                // This error is added for the datapoint as a whole, alongside any per-address
                // errors already added by the listener conversion.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.DeviceKnxDatapointFailure).Replace(template).Build());
                validation.IsValid              =   false;
                datapoint                       =   null;
            } //  else (template.Id is int datapointId && template.Name is string name && string.IsNullOrWhiteSpace(name) == false && TryGetListenerAddresses(validation, out var listener, ..) && TryConvertGroupAddress(template.ReadGroupAddress, out var read) && TryConvertGroupAddress(template.WriteGroupAddress, out var write) && knx2GdsTypeService.GetDatapointTypeByKnxDpt(dpType) is { } dpt )
            return datapoint != null;
        } //  TryCreateKnxGaDp(IProjectTemplateValidationResult, IDatapoint, out IKnxDatapoint)
    
        /// <summary>
        /// The loop does not stop at the first failure, so every bad address gets its own error.
        /// The out array always holds the addresses that did parse, even when false is returned. An
        /// empty entry converts to 0 and is added like a real address.
        /// </summary>
        private bool TryGetListenerAddresses(IProjectTemplateValidationResult validation, out ushort[] listener, params string[] addresses)
        {
            var result                          =   true;
            IList<ushort> results               =   new List<ushort>();
            foreach (var address in addresses)
            {
                if (TryConvertGroupAddress(address, out var parsed))
                {
                    results.Add(parsed);
                } //  if (TryConvertGroupAddress(address, out var parsed))
                else
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.DeviceListenerGrouAddressFailure).Replace("{Address}", address).Build());
                    validation.IsValid          =   false;
                    result                      =   false;
                } //  else (TryConvertGroupAddress(address, out var parsed))
            } //  foreach (var address in addresses)
            listener                            =   results.ToArray();
            return result;
        } //  TryGetListenerAddresses(IProjectTemplateValidationResult, out ushort[] listener, string[] addresses)

        /// <summary>
        /// Two passes. The first indexes devices by id across the whole tree: for duplicate ids,
        /// the first pair met in the traversal is kept and each later one is reported, and devices
        /// that are null or have no id are reported and skipped. The second pass attaches each
        /// configuration datapoint to its device. A datapoint with no DeviceId, or with an id not
        /// indexed, is reported and dropped.
        /// </summary>
        private IList<DeviceDependencies> CollectDevices(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            IDictionary<int, DeviceDependencies> results    =   new Dictionary<int, DeviceDependencies>();
            foreach (var item in configuration.Locations.SelectMany(CollectDevices))
            {
                // A null device or one without an id falls to the else branch below.
                if (item.Device is { } device && item.Device.Id is int deviceId)
                {
                    // For example, if two locations both hold device id 5, the first pair stays in
                    // the dictionary and the second only produces an error.
                    if (results.ContainsKey(deviceId) == false)
                    {
                        results.Add(deviceId, item);
                    } //  if (results.ContainsKey(deviceId) == false)
                    else
                    {
                        validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.DeviceCreationFailure).Replace(device).Build());
                        validation.IsValid      =   false;
                    } //  else (results.ContainsKey(deviceId) == false)
                } //  if (item.Device is { } device && item.Device.Id is int deviceId)
                else
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.DeviceCreationFailure).Replace(item.Device).Build());
                    validation.IsValid          =   false;
                } //  else (item.Device is { } device && item.Device.Id is int deviceId)
            } //  foreach (var item in configuration.Locations.SelectMany(CollectDevices))
            foreach (var datapoint in configuration.Datapoints)
            {
                // Datapoints reach a device only through this lookup, so any datapoint whose
                // device was rejected in the first pass is also reported here.
                if (datapoint.DeviceId is int deviceId && results.ContainsKey(deviceId))
                {
                    results[deviceId].KnxGaDatapoints.Add(datapoint);
                } //  if (datapoint.DeviceId is int deviceId && results.ContainsKey(deviceId))
                else
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.DeviceKnxDatapointFailure).Replace(datapoint).Build());
                    validation.IsValid          =   false;
                } //  else (datapoint.DeviceId is int deviceId && results.ContainsKey(deviceId))
            } //  foreach (var datapoint in configuration.Datapoints)
            // Each entry pairs one device with its location and its collected datapoints.
            return results.Values.ToList();
        } //  CollectDevices(ProjectTemplateValidationResult, Configuration) : IList<DeviceDependencies>

        /// <summary>
        /// Recursive pre-order walk: the location's own devices come first, then those of each
        /// child location in turn. Each pair records the directly containing location, whose Id
        /// later becomes the device's RefIds.
        /// </summary>
        private IEnumerable<DeviceDependencies> CollectDevices(ILocation location)
        {
            foreach (var device in location.Devices)
            {
                yield return new DeviceDependencies(){ Device = device, Location = location };
            } //  foreach (var device in location.Devices)
            foreach (var casted in location.Locations.SelectMany(CollectDevices))
            {
                yield return casted;
            } //  foreach (var casted in location.Locations.SelectMany(CollectDevices))
        } //  CollectDevices(Location) : IEnumerable<DeviceDependencies>

        /// <summary>
        /// Null or empty input means "no address" and succeeds with 0. Whitespace is not empty, so
        /// it goes to the parser. A parse failure returns false, also with 0.
        /// </summary>
        private bool TryConvertGroupAddress(string source, out ushort target)
        {
            const ushort                    EMPTY                               =   0;
            if (string.IsNullOrEmpty(source))
            {
                target                          =   EMPTY;
                return true;
            } //  if (string.IsNullOrEmpty(source))
            else if (GroupAddressValue.TryParse(source, out var parsed))
            {
                // The parsed group address is stored in its ushort form.
                target                          =   parsed.Address;
                return true;
            }
            else
            {
                target                          =   EMPTY;
                return false;
            }
        } //   TryConvertGroupAddress(string address, out ushort value)

        /// <summary>
        /// Per-device bundle built during collection.
        /// </summary>
        private class DeviceDependencies
        {
            public Models.IDevice               Device                              { get; set; }
            public ILocation                    Location                            { get; set; }
            /// <summary>
            /// Get-only and pre-created, so the collection pass can add datapoints without null
            /// checks.
            /// </summary>
            public IList<IDatapoint>            KnxGaDatapoints                     { get; }    =   new List<IDatapoint>();
        } //  class DeviceDependencies
    } //  ProjectTemplateDevicesFactory
}
