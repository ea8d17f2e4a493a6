/*
 * Keeps packages for discovered devices, downloading each device definition on first request and
 * caching the built model, so later requests with the same PackageId are answered from the
 * collection. AddOrFetchDevicePackageModel drives the flow. GetFile fetches the definition URL
 * with a fresh client, and FetchPackageModel turns an OK response into a model through the package
 * factory and adds it. A failure at any step ends in a null result rather than an exception.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    public class DiscoveredDevicePackageCollection :
        DevicePackageCollectionBase<IPackageDeviceModel>,
        IDiscoveredDevicePackageCollection
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DiscoveredDevicePackageCollection));
        private readonly Func<IHttpClientAsync> httpClientAsyncCreator;
        private readonly IPackageFactory packageFactory;

        public DiscoveredDevicePackageCollection(Func<IHttpClientAsync> httpClientAsyncCreator, IPackageFactory packageFactory)
        {
            this.httpClientAsyncCreator = httpClientAsyncCreator;
            this.packageFactory = packageFactory;
        }
        
        public async Task<IPackageDeviceModel> AddOrFetchDevicePackageModel(IDiscoveredDeviceModel model)
        {
            // A non-null entry under the discovered PackageId counts as already cached, and no
            // download is made.
            if (this[model.PackageId] != null)
            {
                return await Task.FromResult(this[model.PackageId]);
            }

            try
            {
                var httpResponseMessage = await this.GetFile(model.DeviceDefinitionUrl).ConfigureAwait(false);
                return await this.FetchPackageModel(httpResponseMessage, model);
            }
            catch (Exception e)
            {
                // Errors from reading the response or building the model are logged with the
                // discovered model and turned into a null result.
                Log.Error(model, e);
            }
            return await Task.FromResult<IPackageDeviceModel>(null);
        }

        private async Task<HttpResponseMessage> GetFile(string deviceDefinitionUrl)
        {
            using (var httpClient = this.httpClientAsyncCreator.Invoke())
            {
                try
                {
                    // ResponseContentRead waits until the body is buffered, so the response can
                    // still be read after the using block disposes the client.
                    return await httpClient.GetAsync(new Uri(deviceDefinitionUrl), HttpCompletionOption.ResponseContentRead, CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Log.Error(deviceDefinitionUrl, e);
                }
            }

            // This line is reached only when the request threw; FetchPackageModel's status check
            // handles the null response.
            return await Task.FromResult<HttpResponseMessage>(null);
        }

        private async Task<IPackageDeviceModel> FetchPackageModel(HttpResponseMessage httpResponseMessage, IDiscoveredDeviceModel model)
        {
            IPackageDeviceModel packageDeviceModel = null;
            // The null-conditional comparison lets a failed download (null response) and any
            // non-OK status both fall through to a null return.
            if (httpResponseMessage?.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var stream = await httpResponseMessage.Content.ReadAsStreamAsync();
                packageDeviceModel = this.packageFactory.CreateOnlineDevice(stream, model);
                if (packageDeviceModel != null)
                {
                    Log.Debug($"Adding device package from discoveredDevice {model}");
                    this.Add(packageDeviceModel);
                }
            }

            return packageDeviceModel;
        }
    }
}
