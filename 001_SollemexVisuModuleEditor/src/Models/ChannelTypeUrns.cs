/*
 * Constant string identifiers for eight channel types, kept in one static class so every caller
 * compares against the same text instead of repeating the literals.
 */
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Types;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.CoreObjects;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Sollemex.VisuModule.Editor.Contracts;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Types;

namespace Sollemex.VisuModule.Editor.Models
{
    /// <summary>
    /// These are const fields, so their values are copied into each calling assembly at build time;
    /// changing one here means those callers must be rebuilt to see it.
    /// </summary>
    public static class ChannelTypeUrns
    {
        public const string Switch = "de.selsatia.schema.channels.Switch";
        public const string Light = "de.selsatia.schema.channels.Light";
        public const string Dimmer = "de.selsatia.schema.channels.Dimmer";
        public const string Blind = "de.selsatia.schema.channels.Blind";
        public const string Shutter = "de.selsatia.schema.channels.Shutter";
        public const string RoomTemperature = "de.selsatia.schema.channels.RoomTemperature";
        public const string Presence = "de.selsatia.schema.channels.Presence";
        public const string CentralOff = "de.selsatia.schema.channels.CentralOff";
    }
}
