/*
 * Turns an exception into an array of user-facing text lines taken from localized resources, with
 * the first entry as headline and later entries as hints. A LogicEditorException and a
 * ServiceConnectorException return straight away. The other known types are tested in turn by
 * separate checks, so when an exception matches more than one, the last match overwrites the
 * earlier slots. Types that match nothing yield six null entries. If building the text throws, the
 * array instead carries a fixed message plus the text of both exceptions.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions;
using Selsatia.Sollemex.Properties;
using Selsatia.Sollemex.Universal.Exceptions;
using Sollemex.LegacyModule.User.Exceptions;

namespace Selsatia.Sollemex
{
    public class ExceptionLocalizer
    {
        public static string[] Localize(Exception e)
        {
            // Six slots are allocated though most branches fill only one or two; the unused
            // entries stay null.
            var errorString = new string[6];
            try
            {
                var logicException = e as LogicEditorException;
                if(logicException != null)
                {
                    // Its length follows the exception: Title and Subtitle, then each
                    // AdditionalInformation line, so two extra lines give four entries.
                    return (new[] { logicException.Title,logicException.Subtitle }).Concat(logicException.AdditionalInformation).ToArray();
                }
                if (e is ServiceConnectorException)
                {
                    var serviceConnectorException = (ServiceConnectorException)e;
                    // The host of the service Uri is named when known; a null Uri falls back to a
                    // generic unknown-service text in the same format string.
                    if (serviceConnectorException.Uri != null)
                    {
                        errorString[0] = string.Format(Resources.ServiceNotAvailable, serviceConnectorException.Uri.Host);
                    }
                    else
                    {
                        errorString[0] = string.Format(Resources.ServiceNotAvailable, Resources.UnknownServiceUri);
                    }
                    errorString[1] = Resources.ServiceNotAvailableHelpTryFollowing;
                    errorString[2] = Resources.ServiceNotAvailableHelpSupportContact;
                    return errorString;
                }
                // The invalid-export-file case is tested before the general import case, and the
                // else-if keeps the general text from replacing it.
                var invalidExportFileImportGroupAddressesException = e as InvalidExportFileImportGroupAddressesException;
                if (invalidExportFileImportGroupAddressesException != null)
                {
                    errorString[0] = string.Format(Resources.ImportGroupAddressInvalidExportFileFormat, invalidExportFileImportGroupAddressesException.FileName);
                    errorString[1] = Resources.ImportGroupAddressInvalidExportFileFormatHelp;
                }
                else if (e is ImportGroupAddressesException)
                {
                    var importGroupAddressesException = (ImportGroupAddressesException)e;
                    errorString[0] = string.Format(Resources.ImportGroupAddressesExceptionText, importGroupAddressesException.StatusCode);
                }
                if (e is UserProjectCollectionProjectNotAvailableException)
                {
                    var projectCollectionException = (UserProjectCollectionProjectNotAvailableException)e;
                    errorString[0] = string.Format(Resources.UserProjectCollectionProjectNotAvailableException, projectCollectionException.ProjectName);
                    // Reads Service.Uri, so a null Service here lands in the catch block below
                    // rather than escaping this method.
                    errorString[1] = string.Format(Resources.ProjectNotFoundOnService, projectCollectionException.Service.Uri);
                }
                if (e is UserProjectCollectionServiceNotAvailableException)
                {
                    var projectCollectionException = (UserProjectCollectionServiceNotAvailableException)e;
                    errorString[0] = string.Format(Resources.ServiceNotAvailable, projectCollectionException.ServiceUrl);
                }
                var navigationException = e as NavigationException;
                if (navigationException != null)
                {
                    errorString[0] = Resources.NavigationFailed;
                    errorString[1] = Resources.NavigationFailedHint;
                }
                var importException = e as ImportOperationException;
                if (importException != null)
                {
                    errorString[0] = Resources.ImportFailed;
                    errorString[1] = Resources.ImportFailedFailedHint;
                }
                var deviceResolverException = e as DeviceResolverException;
                if (deviceResolverException != null)
                {
                    errorString[0] = string.Format(Resources.DeviceDiscoveryResolvingFailedFormatHelp1, deviceResolverException.DeviceId);
                    errorString[1] = Resources.DeviceDiscoveryResolvingFailedHelp2;
                }
                var connectException = e as CanNotConnectToDeviceException;
                if (connectException != null)
                {
                    errorString[0] = Resources.DeviceNotAvailable;
                    errorString[1] = string.Format(Resources.DeviceWithAddressNotResponding, connectException.Url.Host);
                }
            }
            catch (Exception ex)
            {
                errorString[0] = "Error while create OBVOBEX Exception";
                errorString[1] = e.ToString();
                errorString[2] = ex.ToString();
            }
            return errorString;
        }
    }
}
