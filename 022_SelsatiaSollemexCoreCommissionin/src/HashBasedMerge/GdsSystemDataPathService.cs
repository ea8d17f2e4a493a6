/*
 * Maps entity types to the XML paths that hold their system data, and builds a path table from
 * those paths on request. The static dictionary captures one path array per type when the class is
 * initialized. Get copies the stored array into a fresh list and hands that list to the injected
 * factory. The string overload first converts an element name to an EntityType and then takes the
 * same route.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public class GdsSystemDataPathService : IGdsSystemDataPathService
    {
        private const string ParameterSets = "ParameterSets";
        /// <summary>
        /// Several types share one path set: GenericSensor and SubScene, for example, both get
        /// "/ParameterSets" and "/SmartIndex". A type not listed here yields an empty table.
        /// </summary>
        private static readonly IDictionary<EntityType, IEnumerable<string>> PathDictionary = new Dictionary<EntityType, IEnumerable<string>>
        {
            { EntityType.GdsDataPoint, DataPointSystemDataPaths },
            { EntityType.DataPoint, DataPointSystemDataPaths },
            { EntityType.DevicesDataPoint, DeviceDataPointSystemDataPaths },
            { EntityType.Functions, TimeBasedPaths },
            { EntityType.Obvobex, CommissioningTimePaths },
            { EntityType.GenericDeviceActuator, GenericSystemDataPaths },
            { EntityType.GenericDeviceSensor, GenericSystemDataPaths },
            { EntityType.GenericSensor, GenericSystemDataPaths },
            { EntityType.GenericActuator, GenericSystemDataPaths },
            { EntityType.CollectiveScene, GenericSystemDataPaths },
            { EntityType.SubScene, GenericSystemDataPaths },
            { EntityType.Users, UserSystemDataPaths },
        };

        private readonly TypeConverter converter = TypeDescriptor.GetConverter(typeof(EntityType));
        private readonly Func<IList<string>, IXmlPathTable> createPathTable;

        public GdsSystemDataPathService(Func<IList<string>, IXmlPathTable> createPathTable)
        {
            this.createPathTable = createPathTable;
        }

        /// <summary>
        /// Each of these getters builds a new array per call, but the dictionary reads them only
        /// once, during static initialization.
        /// </summary>
        private static IEnumerable<string> DataPointSystemDataPaths
        {
            get { return new[] { "/Value" }; }
        }

        private static IEnumerable<string> DeviceDataPointSystemDataPaths
        {
            get { return new[] { "/Value", "/ListenerGroupAddresses" }; }
        }

        private static IEnumerable<string> TimeBasedPaths
        {
            get { return new[] { "/LastChanged" }; }
        }

        private static IEnumerable<string> UserSystemDataPaths
        {
            get { return new[] { "/LastSetSdaPortalEmail" }; }
        }

        private static IEnumerable<string> GenericSystemDataPaths
        {
            get { return new[] { "/ParameterSets", "/SmartIndex"}; }
        }

        private static IEnumerable<string> CommissioningTimePaths
        {
            get { return new[] { "/LastDownload", "/LastDataSync" }; }
        }

        public IXmlPathTable Get(EntityType entityType)
        {
            // ToList gives every table its own mutable list, so adding paths to one table never
            // alters the shared arrays or any other table.
            var paths = PathDictionary.ContainsKey(entityType) ? PathDictionary[entityType].ToList() : new List<string>();

            return createPathTable(paths);
        }

        public IXmlPathTable Get(string entityType)
        {
            // The text goes through the EntityType type converter; for example, an element named
            // "Users" selects "/LastSetSdaPortalEmail" when the converter maps it to Users.
            return Get((EntityType)converter.ConvertFromString(entityType));
        }
    }
}
