namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using System.ComponentModel;
    using Selsatia.Sollemex.Universal.Attributes;
    using Properties;

    /// <summary>
    /// Alarm Component Category.
    /// </summary>
    [TypeConverter(typeof(AlarmComponentCategoryConverter))]
    public enum AlarmComponentCategory
    {
        /// <summary>
        /// General components
        /// </summary>
        [LocalizableDescription(nameof(Resources.Components), typeof(Resources))]
        Components,

        /// <summary>
        /// Wireless AsyncComponentManager devices
        /// </summary>
        [LocalizableDescription(nameof(Resources.WirelessAsyncDevices), typeof (Resources))]
        WirelessAsyncDevices,

        /// <summary>
        /// Wireless SyncComponentManager devices
        /// </summary>
        [LocalizableDescription(nameof(Resources.WirelessSyncDevices), typeof (Resources))]
        WirelessSyncDevices,

        /// <summary>
        /// Sirens
        /// </summary>
        [LocalizableDescription(nameof(Resources.Sirens), typeof (Resources))]
        Sirens,

        /// <summary>
        /// Keypads
        /// </summary>
        [LocalizableDescription(nameof(Resources.Keypads), typeof (Resources))]
        Keypads,

        /// <summary>
        /// Keyfobs
        /// </summary>
        [LocalizableDescription(nameof(Resources.Keyfobs), typeof (Resources))]
        Keyfobs,

        /// <summary>
        /// Io Modules
        /// </summary>
        [LocalizableDescription(nameof(Resources.IOModules), typeof (Resources))]
        IOModules,

        /// <summary>
        /// Inputs
        /// </summary>
        [LocalizableDescription(nameof(Resources.Inputs), typeof (Resources))]
        Inputs,

        /// <summary>
        /// Outputs
        /// </summary>
        [LocalizableDescription(nameof(Resources.Outputs), typeof (Resources))]
        Outputs,

        /// <summary>
        /// Door cylinder
        /// </summary>
        [LocalizableDescription(nameof(Resources.RFDoorcylinder), typeof(Resources))]
        RFDoorcylinder,

        /// <summary>
        /// Repeater
        /// </summary>
        [LocalizableDescription(nameof(Resources.Repeater), typeof(Resources))]
        Repeater,

        /// <summary>
        /// Motion detector cam wireless
        /// </summary>
        [LocalizableDescription(nameof(Resources.MotionDetectorCams), typeof (Resources))]
        MotionDetectorCams
    }
}
