/*
 * Turns an exception into the text lines of the user information dialog: a headline in the first
 * entry, followed by hint or detail lines. A LogicEditorException yields its title, subtitle and
 * additional information, and the array length then varies. Every other path returns a six-entry
 * array whose unfilled entries stay null; unrecognised exception types yield all nulls. A failure
 * while building the text is caught and reported in the array itself, so Localize does not throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex {
    public class ExceptionLocalizer {
        public static string[] Localize(Exception e) {
            var exceptionStrings = new string[6];
            try {
                var logicEditorException = e as LogicEditorException;
                if (logicEditorException != null) {
                    var headlines = new List<string>() { logicEditorException.Title, logicEditorException.Subtitle };
                    // This array holds two headlines plus however many additional lines the
                    // exception carries.
                    return headlines.Concat(logicEditorException.AdditionalInformation).ToArray();
                }
                if (e is ServiceConnectorException) {
                    var serviceConnectorException = (ServiceConnectorException)e;
                    // A missing URI puts the UnknownServiceUri text in the host position of the
                    // message.
                    if (serviceConnectorException.Uri != null) {
                        exceptionStrings[0] = string.Format(Resources.Resources.ServiceNotAvailable, serviceConnectorException.Uri.Host);
                    } else {
                        exceptionStrings[0] = string.Format(Resources.Resources.ServiceNotAvailable, Resources.Resources.UnknownServiceUri);
                    };
                    exceptionStrings[1] = Resources.Resources.ServiceNotAvailableHelpTryFollowing;
                    exceptionStrings[2] = Resources.Resources.ServiceNotAvailableHelpSupportContact;
                    // Returns early, so none of the checks below run for service connector
                    // exceptions.
                    return exceptionStrings;
                }
                var importGaExportfileFormatException = e as InvalidExportFileImportGroupAddressesException;
                // The export-file exception is tested first; when it matches, the
                // ImportGroupAddressesException branch is skipped even if that type would also
                // match.
                if (importGaExportfileFormatException != null) {
                    exceptionStrings[0] = string.Format(Resources.Resources.ImportGroupAddressInvalidExportFileFormat, importGaExportfileFormatException.FileName);
                    exceptionStrings[1] = Resources.Resources.ImportGroupAddressInvalidExportFileFormatHelp;
                } else if (e is ImportGroupAddressesException) {
                    var importGAsException = (ImportGroupAddressesException)e;
                    exceptionStrings[0] = string.Format(Resources.Resources.ImportGroupAddressesExceptionText, importGAsException.StatusCode);
                }
                // These checks are not chained with else. An exception matching several of them
                // keeps the texts of the last match in entries 0 and 1.
                var navigationException = e as NavigationException;
                if (navigationException != null) {
                    exceptionStrings[0] = Resources.Resources.NavigationFailed;
                    exceptionStrings[1] = Resources.Resources.NavigationFailedHint;
                }
                var importOperationException = e as ImportOperationException;
                if (importOperationException != null) {
                    exceptionStrings[0] = Resources.Resources.ImportFailed;
                    exceptionStrings[1] = Resources.Resources.ImportFailedFailedHint;
                }
                var deviceResolverException = e as DeviceResolverException;
                if (deviceResolverException != null) {
                    exceptionStrings[0] = String.Format(Resources.Resources.DeviceDiscoveryResolvingFailedFormatHelp1, deviceResolverException.DeviceId);
                    exceptionStrings[1] = Resources.Resources.DeviceDiscoveryResolvingFailedHelp2;
                }
                var canNotConnectToDeviceException = e as CanNotConnectToDeviceException;
                if (canNotConnectToDeviceException != null) {
                    exceptionStrings[0] = Resources.Resources.DeviceNotAvailable;
                    exceptionStrings[1] = String.Format(Resources.Resources.DeviceWithAddressNotResponding, canNotConnectToDeviceException.Url.Host);
                }
            } catch (Exception ex) {
                // On failure the first three entries hold a fixed headline, the original exception
                // text and the text of the failure that occurred while building.
                exceptionStrings[0] = "Error while create OBVOBEX Exception";
                exceptionStrings[1] = e.ToString();
                exceptionStrings[2] = ex.ToString();
            }

            return exceptionStrings;
        }
    }
}
