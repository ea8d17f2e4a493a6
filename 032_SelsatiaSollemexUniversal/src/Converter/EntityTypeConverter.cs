/*
 * Maps entity names given as strings to EntityType values, and maps EntityType values back to
 * their first listed name, all through one static alias table. Reading a string matches it
 * case-insensitively against every alias. The result, or null when nothing matches, is stored in a
 * shared thread-safe cache keyed by the exact input string, so later calls with the same string
 * skip the table scan. Writing an EntityType needs no cache. It takes the first alias of that
 * type's entry, and a type with no entry raises EntityTypeConverterException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Names are read case-insensitively into EntityType, and an EntityType is written back as its
    /// canonical lowercase name.
    /// </summary>
    public class EntityTypeConverter : TypeConverter
    {
        #region Private fields

        /// <summary>
        /// Each EntityType maps to one or more lowercase aliases, and the first alias is the one
        /// ConvertTo returns. No alias appears under two types, so a lookup can match at most one
        /// entry. NotSet gathers several unrelated names, so all of them read back as NotSet.
        /// </summary>
        private static readonly Dictionary<EntityType, string[]> EntityTypeList = new Dictionary<EntityType, string[]>()
        {
            { EntityType.Project, new[] { "project" } },
            { EntityType.ServiceDocument, new[] { "servicedocument" } },
            { EntityType.ProjectPart, new[] { "projectpart" } },
            { EntityType.TypedElement, new[] { "typedelement" } },
            { EntityType.Device, new[] { "device" } },
            { EntityType.Channel, new[] { "channel" } },
            { EntityType.DeviceDataPoint, new[] { "devicedatapoint" } },
            { EntityType.KnxDataPoint, new[] { "knxdatapoint" } },
            { EntityType.ChangesEvent, new[] { "changesevent" } },
            { EntityType.UndoStack, new[] { "undostack" } },
            { EntityType.Address, new[] { "address" } },
            { EntityType.ChangeLog, new[] { "changelog" } },
            { EntityType.KnxGroupAddressInformation, new[] { "knxgroupaddressinformation" } },
            { EntityType.ProjectScope, new[] { "projectscope" } },
            { EntityType.UserGroup, new[] { "usergroup", "group" } },
            { EntityType.User, new[] { "user" } },
            { EntityType.ProjectSetting, new[] { "projectsetting" } },
            { EntityType.LogicPage, new[] { "logicpage" } },
            { EntityType.DeviceTile, new[] { "devicetile" } },
            { EntityType.LogicNode, new[] { "logicnode" } },
            { EntityType.LogicConnection, new[] { "logicconnection" } },
            { EntityType.Application, new[] { "application" } },
            { EntityType.Logic, new[] { "logic" } },
            { EntityType.FileContainer, new[] { "filecontainer" } },
            { EntityType.File, new[] { "file", "category.file" } },
            { EntityType.InternalDataPoint, new[] { "internaldatapoint" } },
            { EntityType.ChannelView, new[] { "channelview" } },
            { EntityType.DatapointView, new[] { "datapointview" } },
            { EntityType.ChannelRef, new[] { "channelref" } },
            { EntityType.Alarm, new[] { "alarm" } },
            { EntityType.Component, new[] { "component" } },
            { EntityType.GenericComponent, new[] { "genericcomponent" } },
            { EntityType.GenericSubComponent, new[] { "genericsubcomponent" } },
            { EntityType.AlarmSystemRule, new[] { "alarmsystemrule" } },
            { EntityType.AlarmSystemRuleTarget, new[] { "alarmsystemruletarget" } },
            { EntityType.Right, new[] { "right" } },
            { EntityType.DeviceCommissioningState, new[] { "devicecommissioningstate" } },
            { EntityType.CommissioningSnapshot, new[] { "commissioningsnapshot" } },
            { EntityType.ChannelConnector, new []{ "channelconnector" }},
            { EntityType.ChannelMapping, new []{ "channelmapping" }},
            { EntityType.AssistantState, new []{ "assistantstate" }},
            { EntityType.GroupAddress, new[] { "groupaddress" } },
            { EntityType.Timer, new[] { "timer" } },
            { EntityType.CommissioningItem, new[] { "commissioningitem" } },
            { EntityType.Association, new[] { "association" } },
            { EntityType.Zone, new[] { "zone" } },
            { EntityType.ApplicationSettings, new[] { "applicationsettings" } },
            { EntityType.SystemSettings, new[] { "systemsettings" } },
            { EntityType.Function, new[] { "function" } },
            { EntityType.FunctionDatapoint, new[] { "functiondatapoint" } },
            { EntityType.Role, new[] { "role" } },
            { EntityType.Room, new[] { "room" } },
            { EntityType.Trade, new[] { "trade" } },
            { EntityType.DataPoint, new[] { "datapoint" } },
            { EntityType.Unknown, new[] { "unknown" } },
            { EntityType.BusinessElement, new[] { "businesselement" } },
            { EntityType.FunctionalLocation, new[] { "functionallocation" } },
            { EntityType.Settings, new[] { "settings" } },
            { EntityType.CollectiveScene, new[] { "collectivescene" } },
            { EntityType.DevicesDataPoint, new[] { "devicesdatapoint" } },
            { EntityType.Functions, new[] { "functions" } },
            { EntityType.GdsDataPoint, new[] { "gdsdatapoint" } },
            { EntityType.GenericActuator, new[] { "genericactuator" } },
            { EntityType.GenericDeviceActuator, new[] { "genericdeviceactuator" } },
            { EntityType.GenericDeviceSensor, new[] { "genericdevicesensor" } },
            { EntityType.GenericSensor, new[] { "genericsensor" } },
            { EntityType.Obvobex, new[] { "obvobex" } },
            { EntityType.SubScene, new[] { "subscene" } },
            { EntityType.Users, new[] { "users" } },
            { EntityType.CompositeDatapoint, new[] { "compositedatapoint" } },
            { EntityType.SatelliteCompositeDatapoint, new[] { "satellitecompositedatapoint" } },
            { EntityType.ConnectionConfiguration, new[] { "connectionconfiguration" } },
            { EntityType.AlarmComponent, new[] { "alarmcomponent" } },
            { EntityType.System, new[] { "system" } },
            { EntityType.NotSet, new[]
            {
                string.Empty,
                "notset",
                "liability",
                "subscribe",
                "visueditor",
                "visufilecontainer",
                "menuelementitem",
                "visuprofile",
                "datapointcontainer",
                "client",
                "object",
                "image",
                "deviceroot"
            }}
        };

        /// <summary>
        /// Keys are the caller's strings compared exactly with the default comparer, so "Device"
        /// and "device" get separate entries that hold the same result. A null value records a
        /// string that matched nothing. Nothing in this class removes entries, so the cache grows
        /// by one entry per distinct input string.
        /// </summary>
        private static readonly ConcurrentDictionary<string, EntityType?> EntityTypeCache = new ConcurrentDictionary<string, EntityType?>();

        #endregion

        #region Public methods

        /// <summary>
        /// Only string input is reported as convertible from.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports true only when the destination is EntityType itself. ConvertTo does not read
        /// destinationType.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(EntityType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A non-null string returns a boxed EntityType, or null when no alias matches. A null
        /// input returns null and adds nothing to the cache.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The null check has to come before GetOrAdd, because ConcurrentDictionary rejects a
            // null key with ArgumentNullException.
            if ((string)value != null)
            {
                // Under contention the factory can run more than once for the same string, but
                // each run gives the same answer. For example, "Group" lowercases to "group",
                // matches the UserGroup entry, and is cached under "Group" as UserGroup.
                return EntityTypeCache.GetOrAdd((string)value, key =>
                {
                    // This guard is needed because GetKeyOfKnownValue uses First, which throws
                    // InvalidOperationException when no entry matches.
                    if (!HasKnownValue((string)value))
                    {
                        return null;
                    }

                    return GetKeyOfKnownValue((string)value);
                });
            }

            return null;
        }

        /// <exception cref="EntityTypeConverterException">Will be thrown if type is unknown to the converter.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            // The value is cast to EntityType. A listed type returns its first alias, so UserGroup
            // gives "usergroup" and File gives "file", never "category.file".
            if (EntityTypeList.ContainsKey((EntityType)value))
            {
                return EntityTypeList[(EntityType)value].First();
            }

            // The message is formatted with the invariant culture, so the enum name appears the
            // same way regardless of the caller's culture.
            throw new EntityTypeConverterException(string.Format(CultureInfo.InvariantCulture,
            "Unable to convert {0}, to string representation.", (EntityType)value));
        }

        #endregion
        
        #region Private methods

        /// <summary>
        /// Both sides are lowercased before comparing, and the scan runs over every alias of every
        /// entry until one matches. For example, "CATEGORY.FILE" becomes "category.file" and is
        /// found under File.
        /// </summary>
        private bool HasKnownValue(string value)
        {
            return EntityTypeList.Values.Any(values => values.Any(item => item.ToLower().Equals(value.ToLower())));
        }

        /// <summary>
        /// This repeats the same lowercase comparison and returns the key of the first entry that
        /// holds a matching alias. Callers must check for a match first.
        /// </summary>
        private EntityType? GetKeyOfKnownValue(string value)
        {
            return EntityTypeList
                .First(entry => entry.Value.Any(item => item.ToLower().Equals(value.ToLower()))).Key;
        }

        #endregion
    }
}
