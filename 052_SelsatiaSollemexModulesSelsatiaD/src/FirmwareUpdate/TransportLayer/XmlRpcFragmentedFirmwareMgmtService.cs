/*
 * Uploads a firmware package to a device over XML-RPC on a background task. It first sends the
 * package's firmware description, then each described file in fragments no longer than the
 * description's maximum fragment length, and finally reports whether the package's catalog item
 * requires a reset. Progress is marked running at the start and is always set to not running and
 * 100 at the end, even on failure. In between, it rises after each file to bytes sent over the
 * total described length. A failure in a file is wrapped with that file's path and length, and any
 * failure is logged and rethrown.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Selsatia.Gips.Device.DefaultImplementationXml.Firmware;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer
{
    public class XmlRpcFragmentedFirmwareMgmtService : IXmlRpcFragmentedFirmwareMgmtService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(XmlRpcFragmentedFirmwareMgmtService));
        /// <summary>
        /// Called once per upload with that upload's credentials to obtain a new client.
        /// </summary>
        private readonly Func<ICredentials, IDataApplicationLayerProvider> createFwuDalProvider;

        public XmlRpcFragmentedFirmwareMgmtService(Func<ICredentials, IDataApplicationLayerProvider> createFwuDalProvider)
        {
            this.createFwuDalProvider = createFwuDalProvider;
        }

        public Task<FirmwareUpdateResult> UploadFirmwareAsync(Uri url, ICredentials credentials, IDevicePackage devicePackage, IProgress progress)
        {
            // Exceptions thrown by the upload surface through the returned task.
            return Task.Run(() => UploadFirmware(url, credentials, devicePackage, progress));
        }

        /// <summary>
        /// Sums the declared file lengths, not the actual stream lengths. For example, files of 300
        /// and 700 bytes give 1000.
        /// </summary>
        private static long CalculateTotalBytes(FirmwareDescription firmwareDescription)
        {
            var bytesTotal = 0L;

            foreach (var firmwareDescriptionFile in firmwareDescription.Files.File)
            {
                bytesTotal += firmwareDescriptionFile.Length;
            }

            return bytesTotal;
        }

        private FirmwareUpdateResult UploadFirmware(Uri url, ICredentials credentials, IDevicePackage devicePackage, IProgress progress)
        {
            // Set before the try block so that the reset in finally always pairs with it.
            progress.IsRunning = true;
            progress.Value = 0;
            IXmlRpcClient client = null;

            try
            {
                client = createFwuDalProvider(credentials).CreateXmlRpc(url, GipsDefinitions.XmlRpcWebRequestTimeoutInMs);
                var firmwareDescription = FirmwareDescription.ValidateAndCreate(devicePackage.FirmwareDescription);

                var bytesTotal = CalculateTotalBytes(firmwareDescription);

                // The description goes first, with an empty serial-number argument. Its response
                // is passed through FirmwareDescriptionResponse.ValidateAndCreate, and the result
                // is not used.
                FirmwareDescriptionResponse.ValidateAndCreate(client.Invoke(string.Empty, GipsDefinitions.XmlRpcSendFirmwareDescriptionServiceId, firmwareDescription.Serialize(Encoding.UTF8).ToString()));

                // Accumulates across all files, so the progress reflects the whole package rather
                // than one file.
                var bytesSent = 0L;

                firmwareDescription.Files.File.ForEach(firmwareFile =>
                {
                    // bytesSent is captured by the lambda, so the ref updates in SendFirmwareFile
                    // carry over from one file to the next.
                    SendFirmwareFile(client, devicePackage, firmwareDescription, firmwareFile, progress, bytesTotal, ref bytesSent);
                });

                return devicePackage.CatalogItem.ResetRequired
                    ? FirmwareUpdateResult.ResetNeeded
                    : FirmwareUpdateResult.ResetNotRequired;
            }
            catch (Exception ex)
            {
                Log.Error("Firmware Upload failed: ", ex);
                throw;
            }
            finally
            {
                // Runs on both success and failure, so a failed upload also ends with progress at
                // 100 and not running.
                progress.IsRunning = false;
                progress.Value = 100;
            }
        }

        private void SendFirmwareFile(IXmlRpcClient client, IDevicePackage devicePackage, FirmwareDescription firmwareDescription, FileTransferMetaDataBaseType firmwareFile, IProgress progress, long bytesTotal, ref long bytesSent)
        {
            try
            {
                // One FileFragment is reused for every fragment of this file; only its offset,
                // length and value change.
                var fileFragment = new FileFragment { RemoteFilePath = firmwareFile.RemoteFilePath };

                // The declared length, not the file's content, decides whether the stream is
                // opened at all.
                if (firmwareFile.Length > 0)
                {
                    using (var dataIn = devicePackage.GetFile(firmwareFile.LocalFilePath))
                    using (var fragmentation = new DataStreamFragmentation(dataIn, firmwareDescription.Files.FragmentLengthMax))
                    {
                        // The buffer is exactly FragmentLengthMax, so the block-size check passes
                        // and no fragment exceeds the maximum.
                        var fragmentInfo = new DataStreamFragmentation.FragmentInfo(new byte[(int)firmwareDescription.Files.FragmentLengthMax]);
                        // The offset counts within this file and restarts at zero for each file.
                        var offSet = 0U;

                        while (true)
                        {
                            fragmentation.GetNextFragment(fragmentInfo);

                            // A read of zero bytes means the stream is exhausted and ends the
                            // loop.
                            if (fragmentInfo.BytesWritten == 0)
                            {
                                break;
                            }

                            HandleFragment(fileFragment, fragmentInfo, ref offSet, ref bytesSent);

                            // Each fragment is sent before the next read overwrites the shared
                            // buffer.
                            SendFileFragmentAndValidateResponse(client, fileFragment);
                        }
                    }
                }
                else
                {
                    // An empty file can't be sent as a normal fragment, 
                    // therefore it is transmitted with fixed settings.
                    fileFragment.Offset = fileFragment.Length = 0;
                    SendFileFragmentAndValidateResponse(client, fileFragment);
                }

                // Progress moves only after a whole file is sent, not after each fragment.
                IncreaseProgress(progress, bytesTotal, bytesSent);
            }
            catch (Exception ex)
            {
                throw new Exception($"File '{firmwareFile.LocalFilePath}' ({firmwareFile.Length} bytes)'could not be uploaded!", ex);
            }
        }

        /// <summary>
        /// When each read fills the buffer, a 2500-byte file with a maximum of 1024 becomes
        /// fragments at offsets 0, 1024 and 2048 with lengths 1024, 1024 and 452.
        /// </summary>
        private void HandleFragment(FileFragment fileFragment, DataStreamFragmentation.FragmentInfo fragmentInfo, ref uint offset, ref long bytesSent)
        {
            fileFragment.Offset = offset;
            fileFragment.Length = fragmentInfo.BytesWritten;

            offset += fragmentInfo.BytesWritten;
            bytesSent += fragmentInfo.BytesWritten;

            // A full buffer is sent as is, without a copy. A shorter read is copied into an array
            // of exact size, so only valid bytes are serialized.
            if (fragmentInfo.BytesWritten == fragmentInfo.BufferOut.Length)
            {
                fileFragment.Value = fragmentInfo.BufferOut;
            }
            else
            {
                fileFragment.Value = new byte[fragmentInfo.BytesWritten];
                Array.Copy(fragmentInfo.BufferOut, 0, fileFragment.Value, 0, fragmentInfo.BytesWritten);
            }
        }

        private void IncreaseProgress(IProgress progress, long bytesTotal, long bytesSent)
        {
            // Skips zero totals to avoid a division by zero. For example, 750 of 1000 bytes gives
            // 75, and integer division truncates fractions.
            if (bytesSent > 0 && bytesTotal > 0)
            {
                progress.Value = Convert.ToInt32((100 * bytesSent) / bytesTotal);
            }
        }

        private void SendFileFragmentAndValidateResponse(IXmlRpcClient client, FileFragment fileFragment)
        {
            var deviceSerial = string.Empty;
            var deviceServiceId = GipsDefinitions.XmlRpcSendFirmwareFileFragmentServiceId;
            var xmlData = fileFragment.Serialize(Encoding.UTF8).ToString();

            // Only a transfer_failed result throws; any other result is accepted.
            if (FileFragmentResponse.ValidateAndCreate(client.Invoke(deviceSerial, deviceServiceId, xmlData)).Result == XML.FileFragmentResponseResult.transfer_failed)
            {
                throw new Exception($"The device reports the transfer of fragment {fileFragment.Offset} ({fileFragment.Length} bytes) failed!");
            }
        }
    }
}
