/*
 * Builds the alarm component models for every sub-device of a package by merging three inputs:
 * each device's list of alarm components, the raw component entries of the first Visual raw model,
 * and the package definitions. Create delegates to ReceiveSubDeviceAlarmComponents, which groups
 * the components per device name and keys them by type URN, then hands back only each group's
 * component values. Each component's channels come from ReceiveChannels, which expands definition
 * channels by their count and numbers them. Each channel's data points are resolved against
 * package data point definitions, and the two static default data points fill every gap.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Factory providing <see cref="IPackageAlarmComponentModel">IPackageComponentModel</see>
    /// </summary>
    public class AlarmComponentsFactory : IAlarmComponentsFactory
    {
        /// <summary>
        /// Turns the raw entry's Order value into the Order of each built component; it is the only
        /// per-instance state.
        /// </summary>
        private readonly IComponentOrderFactory componentOrderFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmComponentsFactory"/> class.
        /// </summary>
        /// <param name="componentOrderFactory">Component order factory.</param>
        public AlarmComponentsFactory(IComponentOrderFactory componentOrderFactory)
        {
            this.componentOrderFactory = componentOrderFactory;
        }

        /// <summary>
        /// Creates a collection of all parsed <see cref="IPackageAlarmComponentModel">IPackageComponents</see> mapped as <see cref="Dictionary{TKey,TValue}">Dictionary</see>.
        /// </summary>
        /// <param name="packageId">The id of the package the component belongs to.</param>
        /// <param name="rawDeviceDefinitionModel">Raw <see cref="RawDeviceDefinitionModel">RawDeviceDefinitionModel</see>.</param>
        /// <param name="alarmComponentsModels">Raw <see cref="RawAlarmComponentsModel">RawComponentsModel</see>.</param>
        /// <param name="packageChannels">Package <see cref="IPackageChannelModel">IPackageChannelModels</see> mapped by the component id.</param>
        /// <param name="packageDefinitionsModel">The component definitions.</param>
        /// <returns>Collection of all parsed <see cref="IPackageAlarmComponentModel">IPackageComponents</see> mapped as <see cref="Dictionary{TKey,TValue}">Dictionary</see>.</returns>
        public IEnumerable<KeyValuePair<string, IEnumerable<IPackageAlarmComponentModel>>> Create(
            string packageId,
            RawDeviceDefinitionModel rawDeviceDefinitionModel,
            IEnumerable<RawAlarmComponentsModel> alarmComponentsModels,
            IDictionary<string, IEnumerable<IPackageChannelModel>> packageChannels,
            PackageDefinitionsModel packageDefinitionsModel)
        {
            // The device names from the inner result are already unique, so Add cannot meet a
            // duplicate key here. Each value is the inner dictionary's Values, which gives one
            // model per distinct type URN for that device.
            IDictionary<string, IEnumerable<IPackageAlarmComponentModel>> result = new Dictionary<string, IEnumerable<IPackageAlarmComponentModel>>();
            ReceiveSubDeviceAlarmComponents(packageId, rawDeviceDefinitionModel, alarmComponentsModels, packageChannels, packageDefinitionsModel)
                .ForEach(subDevComp => result.Add(subDevComp.Key, subDevComp.Value.Values));

            return result;
        }

        /// <summary>
        /// Only "M" or "O", in any case, count as true. For example "m" gives true, while "R", null
        /// or "" give false.
        /// </summary>
        private static bool ToBool(string option)
        {
            return !string.IsNullOrEmpty(option) && (option.ToUpperInvariant() == "M" || option.ToUpperInvariant() == "O");
        }

        private IEnumerable<KeyValuePair<string, IDictionary<string, IPackageAlarmComponentModel>>> ReceiveSubDeviceAlarmComponents(
            string packageId,
            RawDeviceDefinitionModel rawDeviceDefinitionModel,
            IEnumerable<RawAlarmComponentsModel> alarmComponentsModels,
            IDictionary<string, IEnumerable<IPackageChannelModel>> packageChannels,
            PackageDefinitionsModel packageDefinitionsModel)
        {
            // The input is materialized once because it is searched again for every alarm
            // component of every device.
            var alarmComponentsModelsList = alarmComponentsModels as List<RawAlarmComponentsModel> ?? alarmComponentsModels.ToList();
            IDictionary<string, IDictionary<string, IPackageAlarmComponentModel>> result = new Dictionary<string, IDictionary<string, IPackageAlarmComponentModel>>();
            foreach (var device in rawDeviceDefinitionModel.Devices)
            {
                // Devices that share a name also share one inner dictionary, so their components
                // merge under that single name.
                if (!result.ContainsKey(device.Name))
                {
                    result.Add(device.Name, new Dictionary<string, IPackageAlarmComponentModel>());
                }

                foreach (var deviceComponent in device.AlarmComponents)
                {
                    // The raw model whose SystemType is Visual must exist, or First throws
                    // InvalidOperationException. Only its entries are searched. A type URN missing
                    // from it yields an empty entry, so every raw field below reads as null.
                    var raw = alarmComponentsModelsList.First(ac => ac.SystemType == SystemTypeEnum.Visual).Components.FirstOrDefault(c => c.Urn == deviceComponent.TypeUrn)
                              ?? new RawAlarmComponentsModel.AlarmComponentEntry();
                    // A URN without a package definition gets an all-null definition, so the name
                    // and URN fallbacks below skip it.
                    var def = packageDefinitionsModel.AlarmComponents.FirstOrDefault(c => c.Urn == deviceComponent.TypeUrn) ?? new PackageDefinitionsModel.AlarmComponent(null, null, null);
                    // When the same type URN appears twice on one device, the first occurrence
                    // wins and later ones are ignored.
                    if (!result[device.Name].ContainsKey(deviceComponent.TypeUrn))
                    {
                        // The logical name template prefers the device component's own name
                        // unchanged, then the definition name or raw name with "{0}" appended. For
                        // example, a null component name and a definition name "Siren" give
                        // "Siren{0}". Name and TypeUrn instead prefer the raw entry first.
                        // TypeCode defaults to "00", and ToArray runs the lazy channel iterator
                        // exactly once.
                        IPackageAlarmComponentModel packageComponentModel = new PackageAlarmComponentModel
                        {
                            PackageId = packageId,
                            LogicalNameTemplate = deviceComponent.Name ?? (def.Name != null ? def.Name + "{0}" : (raw.Name != null ? raw.Name + "{0}" : string.Empty)),
                            Name = raw.Name ?? def.Name ?? deviceComponent.Name ?? string.Empty,
                            DefaultIcon = raw.DefaultIcon,
                            TypeUrn = raw.Urn ?? def.Urn ?? deviceComponent.TypeUrn ?? string.Empty,
                            SystemType = deviceComponent.SystemType,
                            ResetOnObvobexCommisioning = deviceComponent.ResetOnObvobexCommisioning ?? default(bool),
                            ShowInCatalog = raw.ShowInCatalog ?? default(bool),
                            TypeCode = raw.ComponentTypeCode ?? "00",
                            Order = this.componentOrderFactory.Create(raw.Order),
                            SettingProperties = raw.SettingProperties ?? new Dictionary<string, string>(),
                            Channels = this.ReceiveChannels(def, packageDefinitionsModel).ToArray()
                        };
                        result[device.Name].Add(deviceComponent.TypeUrn, packageComponentModel);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Object IDs start at 1 and run across all channels of one component, so they are unique
        /// within that component only. Because this is an iterator, the counter restarts each time
        /// the result is enumerated.
        /// </summary>
        private IEnumerable<IPackageChannelModel> ReceiveChannels(PackageDefinitionsModel.AlarmComponent definitionComponent, PackageDefinitionsModel packageDefinitionsModel)
        {
            var objectId = 1;
            // Component channels whose type URN has no package channel definition are dropped
            // before numbering, so they use up no object IDs.
            var definitionComponentChannels = definitionComponent.Channels.Where(ch => packageDefinitionsModel.Channels.Any(pc => pc.Urn == ch.TypeUrn));
            foreach (var componentChannel in definitionComponentChannels)
            {
                var definitionChannel = packageDefinitionsModel.Channels.First(pc => pc.Urn == componentChannel.TypeUrn);
                // Each channel is repeated Count times with a 1-based index, and a Count of zero
                // or less yields nothing. Example: A with count 2 and then B with count 1 give (A,
                // id 1, index 1), (A, id 2, index 2) and (B, id 3, index 1).
                for (var i = 1; i <= componentChannel.Count; i++)
                {
                    yield return this.ReceiveChannel(objectId++, componentChannel, definitionChannel, packageDefinitionsModel, index: i);
                }
            }
        }

        private IPackageChannelModel ReceiveChannel(int objectId, PackageDefinitionsModel.AlarmComponentChannel componentChannel, IChannelDefinition definitionChannel, PackageDefinitionsModel packageDefinitionsModel, int index)
        {
            // The index fills the name's placeholder, so "Input{0}" with index 2 becomes "Input2".
            // A name with no placeholder repeats for every index. If both names are null,
            // string.Format throws ArgumentNullException.
            var logicalName = string.Format(componentChannel.Name ?? definitionChannel.Name, index);
            // SortIndex appends the object ID padded to 20 digits, so "Input2" with ID 3 becomes
            // "Input2" followed by nineteen zeros and a 3. That makes string order match numeric
            // ID order for equal names.
            return new PackageChannelModel()
            {
                DataPoints = this.ResolveChannelDataPoints(definitionChannel, packageDefinitionsModel),
                FieldHandlerName = componentChannel.FieldHandlerName,
                FieldType = componentChannel.FieldType,
                TypeUrn = componentChannel.TypeUrn,
                LogicalNameTemplate = logicalName,
                Name = logicalName,
                SortIndex = $"{logicalName}{objectId:00000000000000000000}",
                Index = index,
                ObjectId = objectId,
                ObvobexHint = null,
                Enabled = componentChannel.Enable,
                Visible = componentChannel.Visible
            };
        }

        private IEnumerable<PackageChannelModel.DataPoint> ResolveChannelDataPoints(IChannelDefinition baseChannel, PackageDefinitionsModel packageDefinitionsModel)
        {
            IList<PackageChannelModel.DataPoint> result = new List<PackageChannelModel.DataPoint>();
            var definitionDataPoints = packageDefinitionsModel.DataPoints;
            baseChannel.DataPoints.ForEach(definitionChannelDataPoint =>
            {
                // A null URN is matched as the empty string. SingleOrDefault throws if two package
                // data points share the URN, and an unmatched reference falls back to
                // DefaultDefinitionDataPoint. The list is built eagerly, so each channel gets its
                // own data point instances.
                var definitionDataPoint = definitionDataPoints.SingleOrDefault(dp => dp.Urn == (definitionChannelDataPoint.Urn ?? string.Empty)) ?? DefaultDefinitionDataPoint;
                result.Add(this.ResolveChannelDataPoint(definitionChannelDataPoint.Index, definitionChannelDataPoint, definitionDataPoint));
            });

            return result;
        }

        private PackageChannelModel.DataPoint ResolveChannelDataPoint(int index, IChannelDataPointDefinition definitionChannelDataPoint, IDataPointDefinition definitionDataPoint)
        {
            // TypeUrn prefers the channel's URN over the definition's, while Description prefers
            // the definition's over the channel's. A blank name becomes empty, so the template is
            // then "-{0}", whereas "Alarm" gives "Alarm-{0}". Read, Write and Eventing come from
            // ToBool, and the remaining fields are copied from DefaultChannelDataPoint.
            var dp = new PackageChannelModel.DataPoint
            {
                TypeUrn = definitionChannelDataPoint.Urn ?? definitionDataPoint.Urn ?? DefaultChannelDataPoint.TypeUrn,
                LogicalNameTemplate = (!string.IsNullOrWhiteSpace(definitionChannelDataPoint.Name) ? definitionChannelDataPoint.Name : DefaultChannelDataPoint.Name) + "-{0}",
                Name = !string.IsNullOrWhiteSpace(definitionChannelDataPoint.Name) ? definitionChannelDataPoint.Name : DefaultChannelDataPoint.Name,
                Description = definitionDataPoint.Description ?? definitionChannelDataPoint.Description ?? DefaultChannelDataPoint.Description,
                ObvobexHint = DefaultChannelDataPoint.ObvobexHint,
                Enabled = DefaultChannelDataPoint.Enabled,
                Visible = DefaultChannelDataPoint.Visible,
                Read = ToBool(definitionChannelDataPoint.Read),
                Write = ToBool(definitionChannelDataPoint.Write),
                Eventing = ToBool(definitionChannelDataPoint.Event),
                CachedValueTimeout = DefaultChannelDataPoint.CachedValueTimeout,
                ValueEvent = DefaultChannelDataPoint.ValueEvent,
                EventAlways = DefaultChannelDataPoint.EventAlways,
                DefaultValueInit = DefaultChannelDataPoint.DefaultValueInit,
                DefaultValue = DefaultChannelDataPoint.DefaultValue,
            };

            // A definition value is copied into a new ValueDefinition, and Subtype is handled the
            // same way. Only a matched definition with a null value receives the single shared
            // default instance, which is then reused by every such data point.
            dp.Value = definitionDataPoint.Value == null
                ? (IValueDefinition)DefaultChannelDataPoint.Value
                : new PackageChannelModel.ValueDefinition(definitionDataPoint.Value.Urn, definitionDataPoint.Value.Name, definitionDataPoint.Value.Description);
            dp.Subtype = definitionDataPoint.Subtype == null
                ? (ISubtypeDefinition)DefaultChannelDataPoint.Subtype
                : new PackageChannelModel.SubtypeDefinition(definitionDataPoint.Subtype.Urn, definitionDataPoint.Subtype.Name, definitionDataPoint.Subtype.Description);

            dp.Index = index;
            return dp;
        }

        /// <summary>
        /// Used when a channel's data point reference has no package definition. Its Value and
        /// Subtype are non-null, so such data points get copies of these rather than the channel
        /// defaults. Urn and Description are left unset.
        /// </summary>
        private static readonly PackageDefinitionsModel.DataPoint DefaultDefinitionDataPoint = new PackageDefinitionsModel.DataPoint
        {
            Name = string.Empty,
            Value = new PackageDefinitionsModel.ValueDefinition(),
            Subtype = new PackageDefinitionsModel.SubtypeDefinition()
        };

        /// <summary>
        /// Supplies the fixed settings of every resolved data point: enabled, visible, empty
        /// strings and default timeout and event flags. It also supplies the fallbacks for the URN,
        /// name, description, value and subtype.
        /// </summary>
        private static readonly PackageChannelModel.DataPoint DefaultChannelDataPoint = new PackageChannelModel.DataPoint
        {
            TypeUrn = string.Empty,
            LogicalNameTemplate = string.Empty,
            Name = string.Empty,
            Description = string.Empty,
            ObvobexHint = null,
            Enabled = true,
            Visible = true,
            CachedValueTimeout = default,
            ValueEvent = string.Empty,
            DefaultValueInit = string.Empty,
            DefaultValue = string.Empty,
            Value = new PackageChannelModel.ValueDefinition(string.Empty, string.Empty, string.Empty),
            Subtype = new PackageChannelModel.SubtypeDefinition(string.Empty, string.Empty, string.Empty),
            EventAlways = default,
            Eventing = default
        };
    }
}
