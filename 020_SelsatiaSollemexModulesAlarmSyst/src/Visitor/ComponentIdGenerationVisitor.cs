/*
 * Builds a map from model objects to component id strings while a visitor walk passes over the
 * alarm sub-device and its components. The sub-device and each component map to their own
 * HardwareId. Their alarm input and output channels get ids from the channel id generator, which
 * is handed the owner's hardware id. The map lives in Result and grows across visits, so one
 * instance collects the ids of a whole walk.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    public class ComponentIdGenerationVisitor : IVisitor
    {
        private readonly IChannelService channelService;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IChannelComponentIdGenerator channelComponentIdGenerator;

        public ComponentIdGenerationVisitor(IChannelService channelService, IAlarmComponentService alarmComponentService, IChannelComponentIdGenerator channelComponentIdGenerator)
        {
            this.channelService = channelService;
            this.alarmComponentService = alarmComponentService;
            this.channelComponentIdGenerator = channelComponentIdGenerator;
            Result = new Dictionary<IServiceObject, string>();
        }

        /// <summary>
        /// Keys are the visited objects themselves; the public setter lets a caller swap in another
        /// dictionary, which later visits then fill.
        /// </summary>
        public IDictionary<IServiceObject, string> Result { get; set; }

        public void Visit(IPhysicalDeviceModel device)
        {
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice)
        {
            if (!string.IsNullOrEmpty(subDevice.HardwareId))
            {
                // Dictionary.Add throws if this sub-device is already a key, so visiting the same
                // object twice with one instance fails.
                Result.Add(subDevice, subDevice.HardwareId);

                // Control-unit channels pass this filter, but CalculateInputOutputChannels only
                // assigns ids to the input and output URNs.
                var channels = channelService.GetChannels(subDevice).Where(IsControlUnitsChannel).ToList();

                CalculateInputOutputChannels(subDevice.HardwareId, channels);
            }
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice, IAlarmComponentModel alarmComponent)
        {
            if (!string.IsNullOrEmpty(alarmComponent.HardwareId))
            {
                Result.Add(alarmComponent, alarmComponent.HardwareId);

                var channels = alarmComponentService.GetChannels(alarmComponent).ToList();

                CalculateInputOutputChannels(alarmComponent.HardwareId, channels);
            }
        }

        public void Visit(IChannelModel channel)
        {
        }

        /// <summary>
        /// Inputs are handled before outputs. For both, a channel that already has an entry keeps
        /// it, so the first id assigned to a key wins and later duplicates are ignored instead of
        /// throwing.
        /// </summary>
        private void CalculateInputOutputChannels(string hardwareId, IList<IChannelModel> channels)
        {
            //Inputs
            var inputChannels = channels.Where(ch => ch.TypeUrn == "de.selsatia.schema.channels.Alarm.Input").ToList();

            // The generator is not called at all when there are no channels of this kind.
            if (inputChannels.Any())
            {
                foreach (var c in channelComponentIdGenerator.CreateInputIds(hardwareId, inputChannels))
                {
                    if (!Result.ContainsKey(c.Key))
                    {
                        Result.Add(c.Key, c.Value);
                    }
                }
            }

            //Outputs
            var outputChannels = channels.Where(ch => ch.TypeUrn == "de.selsatia.schema.channels.Alarm.Output").ToList();

            if (outputChannels.Any())
            {
                foreach (var c in channelComponentIdGenerator.CreateOutputIds(hardwareId, outputChannels))
                {
                    if (!Result.ContainsKey(c.Key))
                    {
                        Result.Add(c.Key, c.Value);
                    }
                }
            }
        }

        private bool IsControlUnitsChannel(IChannelModel channelModel)
        {
            return channelModel.TypeUrn == "de.selsatia.schema.channels.Alarm.Input" ||
                   channelModel.TypeUrn == "de.selsatia.schema.channels.Alarm.Output" ||
                   channelModel.TypeUrn == "de.selsatia.schema.channels.Alarm.ControlUnit";
        }
    }
}
