/*
 * Downloads a device's definitions archive over HTTP and exposes it as a zip or as device
 * metadata. Every call resolves the download address from the device id again, then opens the HTTP
 * stream as a zip in read mode. metaDataCreator wraps that zip together with a path inside it.
 * HTTP failures are turned into CanNotConnectToDeviceException, which carries the URL.
 */
using System;
using System.IO;
using System.IO.Compression;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability
{
    public class GdsConfigServiceApi : IGdsConfigApi
    {
        private readonly IDeviceResolver deviceDataResolver;
        private readonly IHttpClient httpClient;
        private readonly IZipFile zipFile;
        private readonly Func<IZipFile, string, IDeviceMetaData> metaDataCreator;

        public GdsConfigServiceApi(IDeviceResolver deviceDataResolver, IHttpClient httpClient, IZipFile zipFile, Func<IZipFile, string, IDeviceMetaData> metaDataCreator)
        {
            this.deviceDataResolver = deviceDataResolver;
            this.httpClient = httpClient;
            this.zipFile = zipFile;
            this.metaDataCreator = metaDataCreator;
        }

        public IZipFile GetDeviceMetaDataZip(string deviceId)
        {
            return GetZip(deviceDataResolver.GetDeviceConnectionInfo(deviceId).DeviceDefinitionsUri);
        }
        public IDeviceMetaData GetDeviceMetaData(string deviceId)
        {
            // The default path inside the archive is the DeviceDefinition folder, written with a
            // backslash separator.
            return GetDeviceMetaData(deviceId, "DeviceDefinition\\");
        }
        public IDeviceMetaData GetDeviceMetaData(string deviceId, string path)
        {
            var zip = GetZip(deviceDataResolver.GetDeviceConnectionInfo(deviceId).DeviceDefinitionsUri);
            // The opened zip is handed to metaDataCreator together with the path.
            return metaDataCreator.Invoke(zip, path);
        }

        private IZipFile GetZip(Uri url)
        {
            var httpStream = GetHttpStream(url);
            return zipFile.Open(httpStream, ZipArchiveMode.Read, false);
        }
        private Stream GetHttpStream(Uri url)
        {
            try
            {
                return httpClient.GetStream(url);
            }
            catch (Exception httpExceprion)
            {
                // Only the stream request is wrapped here. Errors from the device resolver or from
                // opening the zip propagate with their original type.
                throw new CanNotConnectToDeviceException(url, httpExceprion);
            }
        }
    }
}
