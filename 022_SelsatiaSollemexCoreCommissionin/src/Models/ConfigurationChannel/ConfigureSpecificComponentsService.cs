/*
 * Tells the device which components to configure by writing a JSON list to the
 * configuring-components data point. Only components whose Configure flag is set go into the
 * package-specific serializer. The JSON decides one of four results. An empty string gives INFO
 * and no write. "[]" gives Warning and no write. A successful write gives Success. A failed write
 * gives Warning with the device's result text.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.ConfigurationChannel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
    using Interfaces;
    using log4net;
    using Universal.Logging;

    internal class ConfigureSpecificComponentsService : IConfigureSpecificComponentsService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigureSpecificComponentsService));

        private readonly IConfiguringComponentsJsonSerializerProvider configuringComponentsJsonSerializerProvider;

        public ConfigureSpecificComponentsService(IConfiguringComponentsJsonSerializerProvider serializerProvider)
        {
            configuringComponentsJsonSerializerProvider = serializerProvider;
        }

        public async Task<IResult> Configure(string configuringComponentsUrn, IEnumerable<IConfigurableCommissioningComponent> components, string packageId, IStatefulDeviceConnection deviceConnection)
        {
            // The serializer is looked up per package id on every call. When no version or
            // serializer fits, the provider's default serializer returns an empty string.
            string json = configuringComponentsJsonSerializerProvider[packageId].CreateJson(GetComponentsSelectedForConfiguration(components));
            if (!string.IsNullOrEmpty(json))
            {
                Log.Debug($"CONFIGURING: Setting data point 'configuring-components' to {json}");
                // "[]" means no selected component produced a URN. Returning Warning here stops a
                // configuration run with nothing in it from being started on the device.
                if (json == "[]")
                {
                    Log.Debug($"CONFIGURING: Pretending 'error' to avoid unecessary configuration {json}");
                    return new CommissioningOperation.Result()
                    {
                        Status = ResultLevel.Warning,
                        SystemMessage = "No items found which need a configuration"
                    };
                }
                // ConfigureAwait(false) lets the continuation run without the caller's
                // synchronization context.
                IConnectionCommandResult<IGdsResponseForSetValue> setValueResult = await deviceConnection.SetDataPointValueAsync(configuringComponentsUrn, json).ConfigureAwait(false);
                if (setValueResult.Success)
                {
                    return new CommissioningOperation.Result()
                    {
                        Status = ResultLevel.Success
                    };
                }
                else
                {
                    Log.Fatal($"CONFIGURING: Unable to start configuration because of failure during setting Configuring-Components data point ({configuringComponentsUrn})");
                    // The message is the text of the device response's Result, or null when Result
                    // is null.
                    return new CommissioningOperation.Result()
                    {
                        Status = ResultLevel.Warning,
                        SystemMessage = setValueResult.Result?.ToString()
                    };
                }
            }
            else
            {
                Log.Warn($"no json available for {packageId} ({configuringComponentsUrn})");
                // Only a result is returned here and nothing is sent to the device.
                return new CommissioningOperation.Result()
                {
                    Status = ResultLevel.INFO,
                    SystemMessage = "Unable to create JSON for gven components. All components will be configured instead."
                };
            }
        }

        /// <summary>
        /// The filter is deferred and runs when the serializer enumerates the components.
        /// </summary>
        private static IEnumerable<IConfigurableCommissioningComponent> GetComponentsSelectedForConfiguration(IEnumerable<IConfigurableCommissioningComponent> components)
        {
            return components.Where(c => c.Configure);
        }
    }
}
