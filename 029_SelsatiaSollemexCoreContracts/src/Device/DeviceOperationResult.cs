/*
 * Wraps the outcome of a device command as error, cancellation and success flags plus a
 * user-facing message. One constructor takes only an error text. The other derives everything from
 * a connection command result and an optional translated GDS error.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System;

    public class DeviceOperationResult<T> : IDeviceOperationResult
    {
        public DeviceOperationResult(
            string error = default)
        {
            // A null or empty error means no error, and Message becomes an empty string instead of
            // null.
            Error = !string.IsNullOrEmpty(error);
            Message = error ?? string.Empty;
        }

        /// <summary>
        /// Erstellt eine neues OperationResult ohne Payload aber mit gefüllter Message, wenn der Server einen Fehler gemeldet hat.
        /// </summary>
        /// <param name="deviceResponse">Die Responsedaten, die vom Device geliefert wurden.</param>
        /// <param name="device">Bezug auf das Gerät, das beim Aufruf einer Request angesprochen wurde</param>
        /// <param name="translatedGdsError"></param>
        public DeviceOperationResult(IConnectionCommandResult<T> deviceResponse, IDeviceInfo device, IGdsResponseError translatedGdsError = default)
        {
            Message = CreateMessage(deviceResponse, translatedGdsError);
            Error = !deviceResponse.Success;
            GdsError = translatedGdsError;
            IsUserCancelled = deviceResponse.IsUserCanceled;
            Device = device;
        }

        public bool IsUserCancelled { get; }

        public bool IsSwapError { get; }

        /// <summary>
        /// Counts as successful only when it is neither an error nor cancelled by the user.
        /// </summary>
        public bool Success => !Error && !IsUserCancelled;
        
        public bool Error { get; }

        public string Message { get; }

        public IDeviceInfo Device { get; }

        public IGdsResponseError GdsError { get; }

        /// <summary>
        /// Checks run in priority order: user cancellation, then transport failure or prohibited
        /// communication, then any other failure, which uses the GDS error text and hint joined by
        /// a newline. Success yields an empty string. A failure with no translated error yields
        /// just the newline.
        /// </summary>
        private static string CreateMessage(IConnectionCommandResult<T> deviceResponse, IGdsResponseError translatedGdsError)
        {
            if (deviceResponse.IsUserCanceled)
            {
                return Resources.Resources.DevicePairWasCanceled;
            }

            if (deviceResponse.TransportLayerFailure || deviceResponse.CommunicationProhibited)
            {
                return Resources.Resources.DeviceNotAvailable;
            }

            if (!deviceResponse.Success)
            {
                return translatedGdsError?.Text + Environment.NewLine + translatedGdsError?.Hint;
            }

            return string.Empty;
        }
    }
}
