/*
 * Maps a type to the name of the generic parameter set it belongs to, such as Alarm, Component,
 * Timer, Channel, Scenes or Visu. The lookup table is keyed by simple type name. A type that is
 * not itself listed is resolved through the interfaces it implements, so a model class gets the
 * set of a listed interface it implements. A type with no listed name, either on itself or on any
 * of its interfaces, gets null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Contracts
{
    public static class GenericParameterSetNames
    {
        private const string AlarmSystem = "Alarm";
        private const string Component = "Component";
        private const string Timer = "Timer";
        private const string Channel = "Channel";
        private const string Scenes = "Scenes";
        private const string Visualization = "Visu";

        /// <summary>
        /// Keys are simple type names without a namespace, so any type with one of these names
        /// matches. The keys must stay distinct: ToDictionary throws on a duplicate, and that would
        /// fail the class's static initialization.
        /// </summary>
        private static readonly IDictionary<string, string> ModelParameterSetNames = new[]
        {
            new {TypeName = "IAlarmComponentChannelModel", ParamaterSetName = AlarmSystem},
            new {TypeName="IDoorWindowContactWirelessChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IExternalDetectorChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IGlassBreakDetectorWirelessChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IInputChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IKeypadWirelessChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IMotionDetectorCamWirelessChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IMotionDetectorWirelessChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IOutputChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="ISirenOutdoorWirelessChannelModel", ParamaterSetName=AlarmSystem},
            new {TypeName="IWirelessTechnicalContactChannelModel", ParamaterSetName=AlarmSystem},

            new {TypeName="IComponentModel", ParamaterSetName=Component},
            new {TypeName="ISubComponentModel", ParamaterSetName=Component},
            new {TypeName="IComponentModelBase", ParamaterSetName=Component},


            new {TypeName="ITimerModel", ParamaterSetName=Timer},
            new {TypeName="IFunctionTimerModel", ParamaterSetName=Timer},
            new {TypeName="ISwitchTimeModel", ParamaterSetName=Timer},
            new {TypeName="ISwitchTimeSetModel", ParamaterSetName=Timer},

            new {TypeName="IChannelModel", ParamaterSetName=Channel},
            new {TypeName="IChannelRefModel", ParamaterSetName=Channel},

            new {TypeName="ISceneSetModel", ParamaterSetName=Scenes},
            new {TypeName="IFunctionSceneModel", ParamaterSetName=Scenes},

            new {TypeName="IChannelConnector", ParamaterSetName=Visualization},
            new {TypeName="ISubDeviceModel", ParamaterSetName=Visualization},
            new {TypeName="IFunctionModel", ParamaterSetName=Visualization},
            new {TypeName="IProfileModel", ParamaterSetName=Visualization}
        }.ToDictionary(entry => entry.TypeName, entry => entry.ParamaterSetName);

        public static string GetParameterSetName(this Type type)
        {
            // type must not be null, because its Name is read first.
            var modelParameterName = type.Name;

            // search matching type
            if (ModelParameterSetNames.ContainsKey(modelParameterName))
            {
                return ModelParameterSetNames[modelParameterName];
            }

            // If a type implements listed interfaces from different sets, the result comes from
            // whichever one GetInterfaces returns first. For example, a class implementing
            // ITimerModel gets "Timer" from this loop once its own name is not found.
            foreach (var implementedInterface in type.GetInterfaces())
            {
                var parameterSetName = GetParameterSetName(implementedInterface);
                if (parameterSetName != null)
                {
                    return parameterSetName;
                }
            }

            return null;
        }
    }
}
