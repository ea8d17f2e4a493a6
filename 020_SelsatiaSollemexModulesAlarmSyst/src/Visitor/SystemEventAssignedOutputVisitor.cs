/*
 * Builds an index from each system event name and area state to the output channels that react to
 * it, reading the arm-away, arm-stay and disarm event lists of every visited output channel. The
 * other visit methods do nothing, so Result depends only on the channels a walk passes in.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Enumerations;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    public class SystemEventAssignedOutputVisitor : IVisitor
    {
        public SystemEventAssignedOutputVisitor()
        {
            Result = new Dictionary<Tuple<string, AreaStateType>, List<IChannelModel>>();
        }

        public IDictionary<Tuple<string, AreaStateType>, List<IChannelModel>> Result { get; private set; }

        public void Visit(IPhysicalDeviceModel device)
        {
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice)
        {
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice, IAlarmComponentModel alarmComponent)
        {
        }

        public void Visit(IChannelModel channel)
        {
            // Because the type is compared exactly, only OutputChannelModel itself is indexed, not
            // its subclasses.
            if (channel.GetType() == typeof (OutputChannelModel))
            {
                var outputChannel = (OutputChannelModel)channel;

                if (!outputChannel.ArmAwayEvents.IsEmpty())
                {
                    foreach (var eventName in outputChannel.ArmAwayEvents)
                    {
                        Add(eventName, AreaStateType.ARM_AWAY, outputChannel);
                    }
                }

                if (!outputChannel.ArmToStayEvents.IsEmpty())
                {
                    foreach (var eventName in outputChannel.ArmToStayEvents)
                    {
                        Add(eventName, AreaStateType.ARM_STAY, outputChannel);
                    }
                }

                if (!outputChannel.DisarmEvents.IsEmpty())
                {
                    foreach (var eventName in outputChannel.DisarmEvents)
                    {
                        Add(eventName, AreaStateType.DISARM, outputChannel);
                    }
                }
            }
        }

        /// <summary>
        /// Tuple keys compare by value, so the same event name under the same state from several
        /// channels collects all of them in one list. For example, a channel with "Fire" in both
        /// ArmAwayEvents and DisarmEvents appears under (Fire, ARM_AWAY) and under (Fire, DISARM).
        /// A name repeated within one list adds the channel twice.
        /// </summary>
        private void Add(string eventName, AreaStateType areaState, IChannelModel outputChannel)
        {
            var key = new Tuple<string, AreaStateType>(eventName, areaState);
            if (!Result.ContainsKey(key))
            {
                Result.Add(key, new List<IChannelModel> { outputChannel });
            }
            else
            {
                Result[key].Add(outputChannel);
            }
        }
    }
}
