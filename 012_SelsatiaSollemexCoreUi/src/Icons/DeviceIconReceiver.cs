/*
 * Turns a device type string into an icon resource key in two steps. A fixed static table maps the
 * type to an icon id, and the injected resolver maps that id to a resource key. A miss at either
 * step yields the constant fallback key, so GetDeviceIconResource never returns null.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Icons
{
    public class DeviceIconReceiver : IDeviceIconReceiver
    {
        private readonly IVisualizationIconResolver visualizationIconResolver;

        public DeviceIconReceiver(IVisualizationIconResolver visualizationIconResolver)
        {
            this.visualizationIconResolver = visualizationIconResolver;
        }

        /// <summary>
        /// Wires a new instance to a VisualizationIconResolver over a new ApplicationWrapper; every
        /// call builds fresh objects.
        /// </summary>
        public static DeviceIconReceiver CreateStatic()
        {
            return new DeviceIconReceiver(new VisualizationIconResolver(new ApplicationWrapper()));
        }

        public string GetDeviceIconId(string deviceType)
        {
            // Null is tested first because Dictionary.TryGetValue throws on a null key. Matching
            // uses the default comparer, so it is exact and case-sensitive.
            if (deviceType != null && DeviceMappings.TryGetValue(deviceType, out string iconId))
            {
                return iconId;
            }

            return null;
        }

        public string GetDeviceIconResource(string deviceType)
        {
            var iconId = GetDeviceIconId(deviceType);

            if (iconId != null)
            {
                var iconResourceKey = visualizationIconResolver.GetIconResourceKey(iconId);

                if (iconResourceKey != null)
                {
                    return iconResourceKey;
                }
            }

            return "SelsatiaIconTodo";
        }

        /// <summary>
        /// Keys must be unique because the initializer adds each pair with Add, so a repeated key
        /// would throw when the type is first initialized. Several device types may share one icon
        /// id.
        /// </summary>
        static readonly Dictionary<string, string> DeviceMappings = new Dictionary<string, string>
        {
            { "GILOMOKX01", "158" },
            { "GIGSRVKX02", "158" },
            { "GIOSRVKX02", "158" },
            { "GIOSRVKX03", "158" },
            { "GIBDEVDC01", "158" },
            { "GISDAIKX01", "158" },
            { "GISDAIKX03", "158" },
            { "ISSDAIKX01", "158" },
            { "ISSDAIKX03", "158" },

            //alarm devices
            { "GIALRMKXIP", "172" },

            //connection device
            { "GIG1LXKXIP", "318" }
        };
    }
}
