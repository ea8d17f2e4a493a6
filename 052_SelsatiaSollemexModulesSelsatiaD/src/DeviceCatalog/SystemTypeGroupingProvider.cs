/*
 * Maps between system types and device catalog groupings in both directions, using two fixed
 * lookup tables built once when the class is first used. Unknown inputs fall back to defaults
 * instead of throwing. The tables are not exact inverses: the Room grouping maps to the Common
 * system type, but Common maps back to Others, so a round trip that starts at Room ends at Others.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
// ReSharper disable All

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
    public static class SystemTypeGroupingProvider
    {
        private const DeviceCatalogGrouping DefaultGroupingType = DeviceCatalogGrouping.Others;

        /// <summary>
        /// default(SystemTypeEnum) is the enum's zero value; GetSystemType returns it for any
        /// grouping that has no table entry.
        /// </summary>
        private const SystemTypeEnum DefaultSystemType = default(SystemTypeEnum);

        /// <summary>
        /// ToDictionary throws on a duplicate key, and here that would fail the type's static
        /// initialization, so each system type may appear only once in this table.
        /// </summary>
        private static readonly IDictionary<SystemTypeEnum, DeviceCatalogGrouping> SystemTypeGroupDefaultMatching =
            new[]
            {
                new
                {
                    System = SystemTypeEnum.Common,
                    Grouping = DeviceCatalogGrouping.Others
                },
                new
                {
                    System = SystemTypeEnum.Visu,
                    Grouping = DeviceCatalogGrouping.Visu
                },
                new
                {
                    System = SystemTypeEnum.Gls,
                    Grouping = DeviceCatalogGrouping.Gls
                },
                new
                {
                    System = SystemTypeEnum.Alarm,
                    Grouping = DeviceCatalogGrouping.Alarm
                }
            }
            .ToDictionary(entry => entry.System, entry => entry.Grouping);

        /// <summary>
        /// In this table the member named System holds the grouping and the member named Grouping
        /// holds the system type, so the key is the catalog grouping.
        /// </summary>
        private static readonly IDictionary<DeviceCatalogGrouping, SystemTypeEnum> GroupSystemTypeDefaultMatching =
            new[]
            {
                new
                {
                    System = DeviceCatalogGrouping.Others,
                    Grouping = SystemTypeEnum.Common
                },
                new
                {
                    System = DeviceCatalogGrouping.Alarm,
                    Grouping = SystemTypeEnum.Alarm
                },
                new
                {
                    System = DeviceCatalogGrouping.Gls,
                    Grouping = SystemTypeEnum.Gls
                },
                new
                {
                    System = DeviceCatalogGrouping.Visu,
                    Grouping = SystemTypeEnum.Visu
                },
                new
                {
                    System = DeviceCatalogGrouping.Room,
                    Grouping = SystemTypeEnum.Common
                }
            }
            .ToDictionary(entry => entry.System, entry => entry.Grouping);


        public static DeviceCatalogGrouping GetDefaultGrouping(SystemTypeEnum systemType)
        {
            // Gives the same value as DefaultGroupingType: any system type other than Common,
            // Visu, Gls and Alarm yields Others.
            if (!SystemTypeGroupDefaultMatching.ContainsKey(systemType)) return DeviceCatalogGrouping.Others;

            return SystemTypeGroupDefaultMatching[systemType];
        }

        public static SystemTypeEnum GetSystemType(DeviceCatalogGrouping deviceGrouping)
        {
            // For example, Room yields Common, while a grouping missing from the table yields the
            // enum's default value.
            if (!GroupSystemTypeDefaultMatching.ContainsKey(deviceGrouping)) return DefaultSystemType;
            return GroupSystemTypeDefaultMatching[deviceGrouping];
        }
    }
}
