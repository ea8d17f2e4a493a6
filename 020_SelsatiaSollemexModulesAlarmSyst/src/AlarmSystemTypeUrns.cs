/*
 * Holds the fixed URN strings that name alarm-system component types and channel types, and
 * exposes two sequences of them. Wired and wireless component URNs differ only by a ".Wireless"
 * path segment: WirelessKeypad ends in "Alarm.Wireless.Keypad" and WiredKeypad ends in
 * "Alarm.Keypad". Channel URNs sit under the "schema.channels" branch instead of
 * "schema.components". Callers can compare against a single constant or walk ChannelUrns and
 * ComponentTypeUrns.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    /// <summary>
    /// Every member is a const, so each referencing assembly gets a copy of the value at compile
    /// time. Changing a string here only takes effect in those assemblies after they are rebuilt.
    /// </summary>
    public static class AlarmSystemTypeUrns
    {
        #region Urn strings
        /// <summary>
        /// Fourteen wireless component types. The glass-break detector has two variants, on-wall
        /// and in-wall, while the channel constants below have a single wireless glass-break
        /// channel.
        /// </summary>
        public const string WirelessIoModule = @"de.selsatia.schema.components.Alarm.Wireless.IOModule";
        public const string WirelessDoorWindowContact = @"de.selsatia.schema.components.Alarm.Wireless.DoorWindowContact";
        public const string WirelessSirenOutdoor = @"de.selsatia.schema.components.Alarm.Wireless.SirenOutdoor";
        public const string WirelessKeypad = @"de.selsatia.schema.components.Alarm.Wireless.Keypad";
        public const string WirelessSirenIndoor = @"de.selsatia.schema.components.Alarm.Wireless.SirenIndoor";
        public const string WirelessKeyfob = @"de.selsatia.schema.components.Alarm.Wireless.Keyfob";
        public const string WirelessSmokeHeatDetector = @"de.selsatia.schema.components.Alarm.Wireless.SmokeHeatDetector";
        public const string WirelessGlassBreakDetectorOnWall = @"de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorOnWall";
        public const string WirelessGlassBreakDetectorInWall = @"de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorInWall";
        public const string WirelessTechnicalContact = @"de.selsatia.schema.components.Alarm.Wireless.TechnicalContact";
        public const string WirelessMotionDetectorCam = @"de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam";
        public const string WirelessMotionDetector = @"de.selsatia.schema.components.Alarm.Wireless.MotionDetector";
        public const string WirelessDoorLock = @"de.selsatia.schema.components.Alarm.Wireless.DoorLock";
        public const string WirelessRepeater = @"de.selsatia.schema.components.Alarm.Wireless.Repeater";

        /// <summary>
        /// Nine wired component types, named like their wireless counterparts without the
        /// "Wireless" segment. There is no wired door lock, keyfob, repeater or smoke/heat detector
        /// constant.
        /// </summary>
        public const string WiredIoModule = @"de.selsatia.schema.components.Alarm.IOModule";
        public const string WiredDoorWindowContact = @"de.selsatia.schema.components.Alarm.DoorWindowContact";
        public const string WiredSirenOutdoor = @"de.selsatia.schema.components.Alarm.SirenOutdoor";
        public const string WiredKeypad = @"de.selsatia.schema.components.Alarm.Keypad";
        public const string WiredSirenIndoor = @"de.selsatia.schema.components.Alarm.SirenIndoor";
        public const string WiredGlassBreakDetector = @"de.selsatia.schema.components.Alarm.GlassBreakDetector";
        public const string WiredTechnicalContact = @"de.selsatia.schema.components.Alarm.TechnicalContact";
        public const string WiredMotionDetectorCam = @"de.selsatia.schema.components.Alarm.MotionDetectorCam";
        public const string WiredMotionDetector = @"de.selsatia.schema.components.Alarm.MotionDetector";
        /// <summary>
        /// The KNX GDS component sits in the plain Alarm branch next to the wired URNs and is the
        /// last entry yielded by ComponentTypeUrns.
        /// </summary>
        public const string KnxGdsComponent = @"de.selsatia.schema.components.Alarm.KnxGdsComponent";


        /// <summary>
        /// Three generic channel types (input, output and control unit) that carry no device name.
        /// The thirteen wireless channel URNs that follow each name a wireless device kind.
        /// </summary>
        public const string InputChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Input";
        public const string OutputChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Output";
        public const string ControlUnitChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.ControlUnit";
        public const string WirelessIoModuleChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.IOModule";
        public const string WirelessRepeaterChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.Repeater";
        public const string WirelessDoorWindowContactChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact";
        public const string WirelessSirenOutdoorChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.SirenOutdoor";
        public const string WirelessKeypadChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.Keypad";
        public const string WirelessSirenIndoorChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.SirenIndoor";
        public const string WirelessKeyfobChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.Keyfob";
        public const string WirelessSmokeHeatDetectorChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.SmokeHeatDetector";
        public const string WirelessGlassBreakDetectorChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.GlassBreakDetector";
        public const string WirelessTechnicalContactChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.TechnicalContact";
        public const string WirelessMotionDetectorCamChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.MotionDetectorCam";
        public const string WirelessMotionDetectorChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.MotionDetector";
        public const string WirelessDoorLockChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.Wireless.DoorLock";
        /// <summary>
        /// The external-detector security-area channel is declared here but is not yielded by
        /// ChannelUrns, so code that walks that sequence does not see it.
        /// </summary>
        public const string ExternalDetectorChannelTypeUrn = @"de.selsatia.schema.channels.Alarm.ExternalDetectorSecurityArea";
        #endregion

        #region public properties
        /// <summary>
        /// Yields sixteen channel constants in declaration order, starting with the three generic
        /// ones. As an iterator it rebuilds the sequence on each enumeration and gives callers
        /// nothing to modify. A new channel constant appears here only once a yield line is added
        /// for it.
        /// </summary>
        public static IEnumerable<string> ChannelUrns
        {
            get
            {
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
        /// Yields all twenty-four component constants in declaration order: fourteen wireless, nine
        /// wired, then the KNX GDS component. Like ChannelUrns it is lazy and read-only, so each
        /// Contains call on it scans from the start.
        /// </summary>
        public static IEnumerable<string> ComponentTypeUrns
        {
            get
            {
                yield return WirelessIoModule;
                yield return WirelessDoorWindowContact;
                yield return WirelessSirenOutdoor;
                yield return WirelessKeypad;
                yield return WirelessSirenIndoor;
                yield return WirelessKeyfob;
                yield return WirelessSmokeHeatDetector;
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
        #endregion
    }
}
