/*
 * Gives the enum-to-text converter base its table, pairing each alarm component category with a
 * string that is the same as the member's name.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    public class AlarmComponentCategoryConverter : CustomEnumTypeConverterBase<AlarmComponentCategory>
    {
        /// <summary>
        /// Returns the single static table, so every converter instance shares one dictionary
        /// rather than building its own.
        /// </summary>
        protected override Dictionary<AlarmComponentCategory, string> EnumValueDictionary { get { return ComponentCategoryList; } }

        /// <summary>
        /// Holds one entry per category listed here; a category added to the enum has no text until
        /// an entry is added to this table.
        /// </summary>
        private static readonly Dictionary<AlarmComponentCategory, string> ComponentCategoryList = new Dictionary<AlarmComponentCategory, string>
        {
            { AlarmComponentCategory.Components, "Components" },
            { AlarmComponentCategory.IOModules, "IOModules" },
            { AlarmComponentCategory.Inputs, "Inputs" },
            { AlarmComponentCategory.Keyfobs, "Keyfobs" },
            { AlarmComponentCategory.Keypads, "Keypads" },
            { AlarmComponentCategory.Outputs, "Outputs" },
            { AlarmComponentCategory.RFDoorcylinder, "RFDoorcylinder" },
            { AlarmComponentCategory.Repeater, "Repeater" },
            { AlarmComponentCategory.Sirens, "Sirens" },
            { AlarmComponentCategory.WirelessAsyncDevices, "WirelessAsyncDevices" },
            { AlarmComponentCategory.WirelessSyncDevices, "WirelessSyncDevices" },
            { AlarmComponentCategory.MotionDetectorCams, "MotionDetectorCams" }
        };
    }
}
