/*
 * Uploads firmware to a device over XML-RPC in two phases. First the package's firmware
 * description is validated and sent; then every file it lists is streamed in fragments no longer
 * than FragmentLengthMax. The device's answer to the description decides the returned result, but
 * it is only acted on after all files are sent. Progress tracks bytes sent across all files and
 * ends at 100, not running, whether the call succeeds or throws.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using System.IO;
    using Selsatia.Gips.Device.DefaultImplementationXml.File;
    using Selsatia.Gips.Device.DefaultImplementationXml.Firmware;
    using Selsatia.Sollemex.Core.Factories;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;
    using Selsatia.Sollemex.Modules.KnxDevices.Models;
    using Selsatia.Sollemex.Universal.Interfaces.Progress;
    using log4net;

    public class XmlRpcFragmentedFirmwareMgmtService : IXmlRpcFragmentedFirmwareMgmtService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(XmlRpcFragmentedFirmwareMgmtService));

        private readonly IDataApplicationLayerProvider provider;

        public XmlRpcFragmentedFirmwareMgmtService(IDataApplicationLayerProvider provider)
        {
            this.provider = provider;
        }

        public FirmwareUploadResult LastResult { get; private set; }

        public FirmwareUploadResult UploadFirmware(Uri url, IDevicePackage devicePackage, IProgress progress)
        {
            progress.IsRunning = true;
            progress.Value = 0;

            try
            {
                var xmlRpcClient = this.provider.CreateXmlRpc(url, GipsDefinitions.XmlRpcWebRequestTimeoutInMs);
                var firmwareDescription = FirmwareDescription.ValidateAndCreate(devicePackage.FirmwareDescription);

                // The sum of the declared file lengths, used as the denominator of the progress
                // percentage.
                long totalFileLength = 0;
                foreach (var fileTransferMetaDataBaseType in firmwareDescription.Files.File)
                {
                    totalFileLength = totalFileLength + fileTransferMetaDataBaseType.Length;
                }

                // The description is validated and sent before any file data. The device's
                // response is kept for the final switch.
                var response = FirmwareDescriptionResponse.ValidateAndCreate(
                    xmlRpcClient.Invoke(
                        string.Empty,
                        GipsDefinitions.XmlRpcSendFirmwareDescriptionServiceId,
                        firmwareDescription.Serialize(System.Text.Encoding.UTF8).ToString()));

                Log.DebugFormat("FirmwareDescriptionResponse=[{0}]", response.Result);

                // Bytes sent so far across all files. By contrast, offsetSum below restarts at
                // zero for each file.
                var sum = 0L;
                foreach (var fileBaseType in firmwareDescription.Files.File)
                {
                    try
                    {
                        var fileFragment = new FileFragment { RemoteFilePath = fileBaseType.RemoteFilePath };

                        if (fileBaseType.Length > 0)
                        {
                            // One fragmentation and one buffer of FragmentLengthMax bytes serve
                            // every fragment of this file; each GetNextFragment call refills the
                            // same buffer.
                            using (var stream = devicePackage.GetFile(fileBaseType.LocalFilePath))
                            using (var fragmentation = new DataStreamFragmentation(stream, firmwareDescription.Files.FragmentLengthMax))
                            {
                                var t = new byte[firmwareDescription.Files.FragmentLengthMax];
                                var fragmentationInfo = new DataStreamFragmentation.FragmentInfo(t);
                                uint offsetSum = 0;

                                while (true)
                                {
                                    fragmentation.GetNextFragment(fragmentationInfo);

                                    // Zero bytes written marks the end of the stream and is the
                                    // only exit from the loop.
                                    if (fragmentationInfo.BytesWritten == 0)
                                    {
                                        break;
                                    }

                                    // Offsets are relative to the file. For example, with
                                    // FragmentLengthMax 1024 and a 2500-byte file, three fragments
                                    // go out at offsets 0, 1024 and 2048, with lengths 1024, 1024
                                    // and 452.
                                    fileFragment.Offset = offsetSum;
                                    fileFragment.Length = fragmentationInfo.BytesWritten;
                                    offsetSum += fragmentationInfo.BytesWritten;
                                    sum += fragmentationInfo.BytesWritten;

                                    // A full fragment sends the shared buffer itself. This works
                                    // only because the fragment is serialized and sent before the
                                    // next GetNextFragment overwrites the buffer. A short last
                                    // fragment, such as the 452 bytes above, is copied into an
                                    // array of exactly its length, so no bytes left over from the
                                    // previous fragment are sent.
                                    if (fragmentationInfo.BytesWritten == fragmentationInfo.BufferOut.Length)
                                    {
                                        fileFragment.Value = fragmentationInfo.BufferOut;
                                    }
                                    else
                                    {
                                        fileFragment.Value = new byte[fragmentationInfo.BytesWritten];
                                        Array.Copy(fragmentationInfo.BufferOut, 0, fileFragment.Value, 0, fragmentationInfo.BytesWritten);
                                    }

                                    FileFragmentResponse.Validate(xmlRpcClient.Invoke(string.Empty, GipsDefinitions.XmlRpcSendFirmwareFileFragmentServiceId, fileFragment.Serialize(System.Text.Encoding.UTF8).ToString()));
                                }
                            }
                        }
                        else
                        {
                            // A file declared with length 0 is never opened. Instead, a single
                            // fragment with offset 0 and length 0 is sent for its remote path.
                            fileFragment.Offset = 0;
                            fileFragment.Length = 0;
                            FileFragmentResponse.Validate(xmlRpcClient.Invoke(string.Empty, GipsDefinitions.XmlRpcSendFirmwareFileFragmentServiceId, fileFragment.Serialize(System.Text.Encoding.UTF8).ToString()));
                        }

                        // Progress is updated once per file, not per fragment. For example, after
                        // 30 of 120 total bytes it is 100 * 30 / 120 = 25, computed in long
                        // arithmetic before the conversion.
                        if (sum > 0 && totalFileLength > 0)
                        {
                            progress.Value = Convert.ToInt32(100 * sum / totalFileLength);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure for a file is rethrown with its local path and declared
                        // length, keeping the original as the inner exception and ending the whole
                        // upload.
                        throw new Exception(string.Format("File '{0}' ({1} bytes)'could not be uploaded!", fileBaseType.LocalFilePath, fileBaseType.Length), e);
                    }
                }

                // Only ResetNeeded and ResetImplicitly map to a result. Any other description
                // response throws NotSupportedException, after all files have already been sent.
                switch (response.Result)
                {
                    case FirmwareDescriptionResponseResult.ResetNeeded:
                        return FirmwareUploadResult.ResetNeeded;
                    case FirmwareDescriptionResponseResult.ResetImplicitly:
                        return FirmwareUploadResult.ResetImplicitly;
                    default:
                        throw new NotSupportedException(string.Format("Firmware description response result not supported"));
                }
            }
            finally 
            {
                // Runs on success and failure alike, so callers always see progress stopped at
                // 100.
                progress.IsRunning = false;
                progress.Value = 100;
            }
        }
    }
}
