namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System.Collections.Generic;

    /// <summary>
    ///     Urn Container for alarm system components and channels
    /// </summary>
    public static class AlarmSystemTypeUrns
    {
        /// <summary>
        ///     URN for the wireless alarm IO-Module
        /// </summary>
        public const string WirelessIoModule = "de.selsatia.schema.components.Alarm.Wireless.IOModule";

        /// <summary>
        ///     URN for the wireless alarm Door/Window-Contact
        /// </summary>
        public const string WirelessDoorWindowContact = "de.selsatia.schema.components.Alarm.Wireless.DoorWindowContact";

        /// <summary>
        ///     URN for the wireless alarm outdoor siren
        /// </summary>
        public const string WirelessSirenOutdoor = "de.selsatia.schema.components.Alarm.Wireless.SirenOutdoor";

        /// <summary>
        ///     URN for the wireless alarm keypad
        /// </summary>
        public const string WirelessKeypad = "de.selsatia.schema.components.Alarm.Wireless.Keypad";

        /// <summary>
        ///     URN for the wireless alarm indoor siren
        /// </summary>
        public const string WirelessSirenIndoor = "de.selsatia.schema.components.Alarm.Wireless.SirenIndoor";

        /// <summary>
        ///     URN for the wireless alarm keyfob
        /// </summary>
        public const string WirelessKeyfob = "de.selsatia.schema.components.Alarm.Wireless.Keyfob";

        /// <summary>
        ///     URN for the wireless alarm smoke/heat detector
        /// </summary>
        public const string WirelessSmokeHeatDetector = "de.selsatia.schema.components.Alarm.Wireless.SmokeHeatDetector";

        /// <summary>
        ///     URN for the wireless alarm glass break detector on wall
        /// </summary>
        public const string WirelessGlassBreakDetectorOnWall =
            "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorOnWall";

        /// <summary>
        ///     URN for the wireless alarm glass break detector in wall
        /// </summary>
        public const string WirelessGlassBreakDetectorInWall =
            "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorInWall";

        /// <summary>
        ///     URN for the wireless alarm technical contact
        /// </summary>
        public const string WirelessTechnicalContact =
            "de.selsatia.schema.components.Alarm.Wireless.TechnicalContact";

        /// <summary>
        ///     URN for the wireless alarm motion dector camera
        /// </summary>
        public const string WirelessMotionDetectorCam =
            "de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam";

        /// <summary>
        ///     URN for the wireless alarm motion dector
        /// </summary>
        public const string WirelessMotionDetector = "de.selsatia.schema.components.Alarm.Wireless.MotionDetector";

        /// <summary>
        ///     URN for the wireless alarm door lock
        /// </summary>
        public const string WirelessDoorLock = "de.selsatia.schema.components.Alarm.Wireless.DoorLock";

        /// <summary>
        ///     URN for the wireless alarm repeater
        /// </summary>
        public const string WirelessRepeater = "de.selsatia.schema.components.Alarm.Wireless.Repeater";

        /// <summary>
        ///     URN for the wired alarm IO-Module
        /// </summary>
        public const string WiredIoModule = "de.selsatia.schema.components.Alarm.IOModule";

        /// <summary>
        ///     URN for the wired alarm Door/Window-Contact
        /// </summary>
        public const string WiredDoorWindowContact = "de.selsatia.schema.components.Alarm.DoorWindowContact";

        /// <summary>
        ///     URN for the wired alarm outdoor siren
        /// </summary>
        public const string WiredSirenOutdoor = "de.selsatia.schema.components.Alarm.SirenOutdoor";

        /// <summary>
        ///     URN for the wired alarm keypad
        /// </summary>
        public const string WiredKeypad = "de.selsatia.schema.components.Alarm.Keypad";

        /// <summary>
        ///     URN for the wired alarm indoor siren
        /// </summary>
        public const string WiredSirenIndoor = "de.selsatia.schema.components.Alarm.SirenIndoor";

        /// <summary>
        ///     URN for the wired alarm glass break detector
        /// </summary>
        public const string WiredGlassBreakDetector = "de.selsatia.schema.components.Alarm.GlassBreakDetector";

        /// <summary>
        ///     URN for the wired alarm technical contact
        /// </summary>
        public const string WiredTechnicalContact =
            "de.selsatia.schema.components.Alarm.TechnicalContact";

        /// <summary>
        ///     URN for the wired alarm motion dector camera
        /// </summary>
        public const string WiredMotionDetectorCam =
            "de.selsatia.schema.components.Alarm.MotionDetectorCam";

        /// <summary>
        ///     URN for the wired alarm motion dector
        /// </summary>
        public const string WiredMotionDetector = "de.selsatia.schema.components.Alarm.MotionDetector";

        /// <summary>
        /// URN for the alarm system KNX GDS device
        /// </summary>
        public const string KnxGdsComponent = "de.selsatia.schema.components.Alarm.KnxGdsComponent";

        /// <summary>
        ///     URN for the alarm system input channel
        /// </summary>
        public const string InputChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Input";

        /// <summary>
        ///     URN for the alarm system output channel
        /// </summary>
        public const string OutputChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Output";

        /// <summary>
        ///     URN for the alarm system control unit channel
        /// </summary>
        public const string ControlUnitChannelTypeUrn = "de.selsatia.schema.channels.Alarm.ControlUnit";

        /// <summary>
        /// URN for the alarm system KNX GDS device
        /// </summary>
        public const string GdsDeviceChannelTypeUrn = "de.selsatia.schema.channels.GdsDevice2";

        /// <summary>
        ///     URN for the Wireless.IOModule
        /// </summary>
        public const string WirelessIoModuleChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.IOModule";

        /// <summary>
        ///     URN for the Wireless.Repeater
        /// </summary>
        public const string WirelessRepeaterChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.Repeater";

        /// <summary>
        ///     URN for the Wireless.DoorWindowContact
        /// </summary>
        public const string WirelessDoorWindowContactChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact";

        /// <summary>
        ///     URN for the Wireless.SirenOutdoor
        /// </summary>
        public const string WirelessSirenOutdoorChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.SirenOutdoor";

        /// <summary>
        ///     URN for the Wireless.Keypad
        /// </summary>
        public const string WirelessKeypadChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.Keypad";

        /// <summary>
        ///     URN for the Wireless.SirenIndoor
        /// </summary>
        public const string WirelessSirenIndoorChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.SirenIndoor";

        /// <summary>
        ///     URN for the Wireless.Keyfob
        /// </summary>
        public const string WirelessKeyfobChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.Keyfob";

        /// <summary>
        ///     URN for the Wireless.SmokeHeatDetector
        /// </summary>
        public const string WirelessSmokeHeatDetectorChannelTypeUrn =
            "de.selsatia.schema.channels.Alarm.Wireless.SmokeHeatDetector";

        /// <summary>
        ///     URN for the Wireless.GlassBreakDetector
        /// </summary>
        public const string WirelessGlassBreakDetectorChannelTypeUrn =
            "de.selsatia.schema.channels.Alarm.Wireless.GlassBreakDetector";

        /// <summary>
        ///     URN for the Wireless.TechnicalContact
        /// </summary>
        public const string WirelessTechnicalContactChannelTypeUrn =
            "de.selsatia.schema.channels.Alarm.Wireless.TechnicalContact";

        /// <summary>
        ///     URN for the Wireless.MotionDetectorCam
        /// </summary>
        public const string WirelessMotionDetectorCamChannelTypeUrn =
            "de.selsatia.schema.channels.Alarm.Wireless.MotionDetectorCam";

        /// <summary>
        ///     URN for the Wireless.MotionDetector
        /// </summary>
        public const string WirelessMotionDetectorChannelTypeUrn =
            "de.selsatia.schema.channels.Alarm.Wireless.MotionDetector";

        /// <summary>
        ///     URN for the Wireless.DoorLock
        /// </summary>
        public const string WirelessDoorLockChannelTypeUrn = "de.selsatia.schema.channels.Alarm.Wireless.DoorLock";

        /// <summary>
        ///     URN for external detectors
        /// </summary>
        public const string ExternalDetectorChannelTypeUrn = "de.selsatia.schema.channels.Alarm.ExternalDetectorSecurityArea";

        /// <summary>
        ///     URN for alarm system security area channel
        /// </summary>
        public const string SecurityAreaChannelTypeUrn = "de.selsatia.schema.channels.Alarm.SecurityArea";

        /// <summary>
        ///     List of alarm system channel urns
        /// </summary>
        public static IEnumerable<string> ChannelUrns
        {
            // The channel list leaves out the GDS device, external detector and security area
            // channel URNs; code that filters channels with this list will not match those types.
            get
            {
                // Each call to the getter runs a new iterator, so the sequence is rebuilt on every
                // enumeration and always comes back in this order.
                yield return InputChannelTypeUrn;
                yield return OutputChannelTypeUrn;
                yield return ControlUnitChannelTypeUrn;
                yield return WirelessIoModuleChannelTypeUrn;
                yield return WirelessRepeaterChannelTypeUrn;
                yield return WirelessDoorWindowContactChannelTypeUrn;
                yield return WirelessSirenOutdoorChannelTypeUrn;
                yield return WirelessKeypadChannelTypeUrn;
                yield return WirelessSirenIndoorChannelTypeUrn;
                yield return WirelessKeyfobChannelTypeUrn;
                yield return WirelessSmokeHeatDetectorChannelTypeUrn;
                yield return WirelessGlassBreakDetectorChannelTypeUrn;
                yield return WirelessTechnicalContactChannelTypeUrn;
                yield return WirelessMotionDetectorCamChannelTypeUrn;
                yield return WirelessMotionDetectorChannelTypeUrn;
                yield return WirelessDoorLockChannelTypeUrn;
            }
        }

        /// <summary>
        ///     List of alarm system device urns
        /// </summary>
        public static IEnumerable<string> ComponentTypeUrns
        {
            // The component list covers every component constant above, wired and wireless, plus
            // the KNX GDS component; a newly added component constant must also be added here to
            // be recognised.
            get
            {
                yield return WirelessIoModule;
                yield return WirelessDoorWindowContact;
                yield return WirelessSirenOutdoor;
                yield return WirelessKeypad;
                yield return WirelessSirenIndoor;
                yield return WirelessKeyfob;
                yield return WirelessSmokeHeatDetector;
                // Both glass break detector placements are separate component types, yet they
                // share one channel type URN further up.
                yield return WirelessGlassBreakDetectorOnWall;
                yield return WirelessGlassBreakDetectorInWall;
                yield return WirelessTechnicalContact;
                yield return WirelessMotionDetectorCam;
                yield return WirelessMotionDetector;
                yield return WirelessDoorLock;
                yield return WirelessRepeater;
                yield return WiredIoModule;
                yield return WiredDoorWindowContact;
                yield return WiredSirenOutdoor;
                yield return WiredKeypad;
                yield return WiredSirenIndoor;
                yield return WiredGlassBreakDetector;
                yield return WiredTechnicalContact;
                yield return WiredMotionDetectorCam;
                yield return WiredMotionDetector;
                yield return KnxGdsComponent;
            }
        }
    }
}
