/*
 * Groups alarm system components into 11 categories numbered 0 to 10. A custom type converter is
 * attached to the enum, and each member has a localizable description whose key equals its member
 * name. ComponentCategory keys IComponentPoolTypeItem's restrictions and appears in
 * IComponentPoolCategoryItem.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

using Selsatia.Sollemex.Universal.Attributes;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    [TypeConverter(typeof(ComponentCategoryConverter))]
    public enum ComponentCategory
    {
        /// <summary>
        /// Each key is spelled exactly like its member, so renaming a member without its resource
        /// entry breaks the link between them.
        /// </summary>
        [LocalizableDescription("Components", typeof(Resources))]
        Components = 0,

        [LocalizableDescription("WirelessAsyncDevices", typeof(Resources))]
        WirelessAsyncDevices = 1,

        [LocalizableDescription("WirelessSyncDevices", typeof(Resources))]
        WirelessSyncDevices = 2,

        [LocalizableDescription("Sirens", typeof(Resources))]
        Sirens = 3,

        [LocalizableDescription("Keypads", typeof(Resources))]
        Keypads = 4,

        [LocalizableDescription("Keyfobs", typeof(Resources))]
        Keyfobs = 5,

        [LocalizableDescription("IOModules", typeof(Resources))]
        IOModules = 6,

        [LocalizableDescription("Inputs", typeof(Resources))]
        Inputs = 7,

        [LocalizableDescription("Outputs", typeof(Resources))]
        Outputs = 8,

        [LocalizableDescription("RFDoorcylinder", typeof(Resources))]
        RFDoorcylinder = 9,

        [LocalizableDescription("Repeater", typeof(Resources))]
        Repeater = 10,
    }
}
