/*
 * Turns the outcome of a firmware update, a project import or a configuration-to-project run into
 * the texts a user sees: Message, ShortMessage, Hint and Details, plus an error flag. Each
 * constructor starts from empty, error-free defaults and overwrites only what its input calls for.
 * The texts cannot be changed after construction. For an exception, known exception types are
 * looked for in its chain in a fixed order, and the first match decides the texts. Device faults
 * are checked next, and anything else gets generic texts with the exception's message as details.
 */
using System;
using System.Security.Authentication;
using System.Xml.Serialization;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;

    public class FirmwareUpdateStatus : IFirmwareUpdateStatus
    {
        /// <summary>
        /// Sets every field as given; the parameterless constructor calls it with empty texts and
        /// no error, and the others start from that.
        /// </summary>
        public FirmwareUpdateStatus(string message, string hint, string details, string shortMessage, bool hasError)
        {
            this.Message = message;
            this.Hint = hint;
            this.Details = details;
            this.ShortMessage = shortMessage;
            this.HasError = hasError;
        }

        public FirmwareUpdateStatus()
            : this(string.Empty, string.Empty, string.Empty, string.Empty, false)
        {
        }

        public FirmwareUpdateStatus(Exception exception, string localizedErrorMessage = null)
            : this()
        {
            // A null exception means success: the completed text fills both Message and
            // ShortMessage, while Hint and Details stay empty.
            if (exception == null)
            {
                this.Message = Resources.FirmwareUpdateFirmwareUpdateCompletedMessage;
                this.ShortMessage = Resources.FirmwareUpdateFirmwareUpdateCompletedMessage;
                return;
            }

            this.HasError = true;

            // The order of these checks decides the result when a chain holds several known types:
            // if a ConnectionTimeoutException is found, no later type is checked. With no details
            // function, Details becomes the matched inner exception's message.
            if (this.VerifyException<ConnectionTimeoutException>(exception, () => Resources.ConnectionTimedOutStatus, () => Resources.ConnectionTimedOutShortMessage, () => Resources.ConnectionTimedOutHint))
            {
                return;
            }

            // Upload failures are shown with the same texts as connection timeouts.
            if (this.VerifyException<FirmwareUploadException>(exception, () => Resources.ConnectionTimedOutStatus, () => Resources.ConnectionTimedOutShortMessage, () => Resources.ConnectionTimedOutHint))
            {
                return;
            }

            // A package download failure keeps the timeout status text but uses the generic short
            // message and the connection problem hint.
            if (this.VerifyException<DownloadPackageException>(exception, () => Resources.ConnectionTimedOutStatus, () => Resources.FirmwareUpdateGenericShortMessage, () => Resources.ConnectionProblemHint))
            {
                return;
            }

            if (this.VerifyException<AuthenticationException>(exception, () => Resources.AuthenticationFailedStatus, () => Resources.AuthenticationFailedShortMessage, () => Resources.AuthenticationFailedHint))
            {
                return;
            }

            // Here the fourth function puts a fixed resource text about the device not being
            // capable into Details, in place of the exception message.
            if (this.VerifyException<CanNotConnectToDeviceException>(exception, () => Resources.ImportProjectErrorMessage, () => Resources.ImportProjectNotCapableContent, () => Resources.ImportProjectGenericHint, () => Resources.ImportProjectHintDeviceNotCapable))
            {
                return;
            }

            // Details takes the message of the outer exception passed in, not that of the matched
            // ProjectIncompleteException.
            if (this.VerifyException<ProjectIncompleteException>(exception, () => Resources.ImportProjectErrorMessage, () => Resources.ImportProjectIncompleteVisu, () => Resources.ImportProjectGenericHint , () => exception.Message))
            {
                return;
            }



            // Reached only when no listed type matched; a device fault in the chain ends the
            // search here.
            if (this.VerifyXmlRpcFaultException(exception, localizedErrorMessage))
            {
                return;
            }

            this.Message = Resources.FirmwareUpdateGenericErrorMessage;
            this.ShortMessage = Resources.FirmwareUpdateGenericShortMessage;
            // A null or empty localized message falls back to the generic hint.
            this.Hint = string.IsNullOrEmpty(localizedErrorMessage) ? Resources.FirmwareUpdateGenericHint : localizedErrorMessage;
            // For an AggregateException, Details takes the message of its most inner exception;
            // for any other exception, it takes that exception's own message.
            this.Details = (exception as AggregateException)?.GetMostInnerException().Message ?? exception.Message;
        }


        /// <summary>
        /// Only Success produces a non-error status; any unlisted value, including future ones,
        /// falls to the default texts.
        /// </summary>
        public FirmwareUpdateStatus(ImportedProjectStatus importStatus)
            : this()
        {
            if (importStatus == ImportedProjectStatus.Success)
            {
                this.Message = Resources.ImportProjectCompletedMessage;
                this.ShortMessage = Resources.ImportProjectCompletedMessage;
                return;
            }

            this.HasError = true;

            // Every failure case shares Message and Hint and differs only in Details and
            // ShortMessage. For NotCapable, NotFound, Locked and ConnectionException these two
            // differ; for the remaining cases one text fills both.
            switch (importStatus)
            {
                case ImportedProjectStatus.NotCapable:
                    {
                        this.Message = Resources.ImportProjectErrorMessage;
                        this.Hint = Resources.ImportProjectGenericHint;
                        this.Details = Resources.ImportProjectHintDeviceNotCapable;
                        this.ShortMessage = Resources.ImportProjectNotCapableContent;
                        break;
                    }

                case ImportedProjectStatus.NotFound:
                    {
                        this.Message = Resources.ImportProjectErrorMessage;
                        this.Hint = Resources.ImportProjectGenericHint;
                        this.Details = Resources.ImportProjectHintNoProjectFound;
                        this.ShortMessage = Resources.ImportProjectNotFoundContent;
                        break;
                    }

                case ImportedProjectStatus.Locked:
                    {
                        this.Message = Resources.ImportProjectErrorMessage;
                        this.Hint = Resources.ImportProjectGenericHint;
                        this.Details = Resources.ImportProjectHintDeviceLocked;
                        this.ShortMessage = Resources.ImportProjectDeviceLockedContent;
                        break;
                    }

                case ImportedProjectStatus.ConnectionException:
                    {
                        this.Message = Resources.ImportProjectErrorMessage;
                        this.Hint = Resources.ImportProjectGenericHint;
                        this.Details = Resources.ImportProjectHintDeviceOffline;
                        this.ShortMessage = Resources.ImportProjectDeviceOfflineContent;
                        break;
                    }

                case ImportedProjectStatus.VersionMismatch:
                    {
                        this.Message = Resources.ImportProjectErrorMessage;
                        this.Hint = Resources.ImportProjectGenericHint;
                        this.Details = Resources.ImportProjectVersionMismatchContent;
                        this.ShortMessage = Resources.ImportProjectVersionMismatchContent;
                        break;
                    }

                case ImportedProjectStatus.MissingFirmware:
                    {
                        this.Message = Resources.ImportProjectErrorMessage;
                        this.Hint = Resources.ImportProjectGenericHint;
                        this.Details = Resources.ImportMissingFirmwareContent;
                        this.ShortMessage = Resources.ImportMissingFirmwareContent;
                        break;
                    }

                default:
                    {
                        this.Message = Resources.ImportProjectErrorMessage;
                        this.Hint = Resources.ImportProjectGenericHint;
                        this.Details = Resources.ImportProjectNotSuccessfulContent;
                        this.ShortMessage = Resources.ImportProjectNotSuccessfulContent;
                        break;
                    }
            }


        }

        public FirmwareUpdateStatus(IConfigurationToProjectResult configurationToProjectResult)
            : this()
        {
            // Any nonzero code counts as an error, positive codes included, though only some
            // negative codes get their own hint.
            this.HasError = configurationToProjectResult.Code != 0;
            this.EvaluateConfigurationToProject(configurationToProjectResult);
        }

        public string Message { get; private set; }
        public string Hint { get; private set; }
        public string Details { get; private set; }
        public string ShortMessage { get; private set; }
        public bool HasError { get; }

        private bool VerifyXmlRpcFaultException(Exception exception, string localizedXmlRpcMessage)
        {
            var innerException = exception.GetInnerException<IXmlRpcGipsDeviceException>();
            if (innerException != null)
            {
                // Only a null message triggers the fault code lookup; an empty string is used as
                // the hint as is, unlike the generic fallback in the constructor.
                if (localizedXmlRpcMessage == null)
                {
                    // Fault code 8 selects the configuration-locked hint, 7 the system-locked
                    // hint, 5 the update-running hint, and any other code the generic firmware
                    // update hint.
                    switch (innerException.Faultcode)
                    {
                        case 8:
                            this.Hint = Resources.FirmwareUpdateConfigurationLocked;
                            break;

                        case 7:
                            this.Hint = Resources.FirmwareUpdateSystemIsLockedHint;
                            break;

                        case 5:
                            this.Hint = Resources.FirmwareUpdateFirmwareUpdateIsRunningHint;
                            break;

                        default:
                            this.Hint = Resources.FirmwareUpdateFirmwareUpdateGenericHint;
                            break;
                    }
                }
                else
                {
                    this.Hint = localizedXmlRpcMessage;
                }

                this.Message = Resources.FirmwareUpdateFirmwareUpdateErrorMessage;
                this.ShortMessage = Resources.FirmwareUpdateFirmwareUpdateErrorMessage;
                // Details joins the fault code and the outer exception's message with a colon, so
                // fault code 7 with message X gives "7:X".
                this.Details = $"{innerException?.Faultcode}:{exception.Message}";

                return true;
            }

            return false;
        }

        /// <summary>
        /// The texts are passed as functions, so they are read from resources only when the type is
        /// found; the matched exception's own message is handed on for Details.
        /// </summary>
        private bool VerifyException<T>(Exception exception, Func<string> message, Func<string> shortMessage, Func<string> hint, Func<string> details = null)
            where T : Exception
        {
            var innerException = exception.GetInnerException<T>();
            if (innerException != null)
            {
                this.CreateUpdateStatus(message.Invoke(), shortMessage.Invoke(), hint.Invoke(), innerException.Message, details?.Invoke());
                return true;
            }

            return false;
        }

        private void CreateUpdateStatus(string message, string shortMessage, string hint, string exceptionMessage, string details = null)
        {
            this.Message = message;
            this.ShortMessage = shortMessage;
            this.Hint = hint;
            // A details text, when given, replaces the exception message.
            this.Details = details ?? exceptionMessage;
        }

        private void EvaluateConfigurationToProject(IConfigurationToProjectResult result)
        {
            // Code 0 gives the success message and any other code the failure message; Details
            // always takes the result's message.
            this.Message = result.Code == 0 ? Resources.ConfigurationToProjectSuccessfullMessage : Resources.ConfigurationToProjectFailureMessage;
            this.Details = result.Message;
            // One text serves as both ShortMessage and Hint. Codes -1, -2, -3, -4 and -6 have
            // their own text, and other codes, including 0 and -5, leave both empty. For example,
            // code -2 gives the failure message, the canceled-by-user hint and HasError true.
            this.ShortMessage = this.Hint = result.Code == -1 ? Resources.ConfigurationToProjectHintNoConfiguration :
                                            result.Code == -2 ? Resources.ConfigurationToProjectHintCanceledByUser :
                                            result.Code == -3 ? Resources.ConfigurationToProjectHintCanceledByDevice :
                                            result.Code == -4 ? Resources.ConfigurationToProjectHintSeeDetails :
                                            result.Code == -6 ? Resources.ConfigurationToProjectHintDeviceIncompatible :
                                            string.Empty;
        }
    }
}
