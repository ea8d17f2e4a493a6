/*
 * Turns an exception into an array of display strings, usually a title in slot 0 and a hint in
 * slot 1. A logic editor exception supplies its own texts and a service connector exception
 * returns early. The remaining checks run one after another on a fixed six-slot array, so a later
 * match overwrites an earlier one. Slots that no branch fills stay null. Any exception thrown
 * while building the texts is reported in the first three slots instead.
 */
namespace Selsatia.Sollemex
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Exceptions;
    using Selsatia.Sollemex.Core.Ui.Exception;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Exceptions;
    using Selsatia.Sollemex.Universal.Localization;

    /// <summary>
    ///     Converts exceptions into localized texts for display.
    /// </summary>
    public class ExceptionLocalizer
    {
        /// <summary>
        ///     Localize the message system or class exception in a customize string
        /// </summary>
        /// <param name="e">
        ///     Exceptions to localize
        /// </param>
        /// <returns>
        ///     An array of 6 elements with the converted exception details as string, current there are 2 elements expected for
        ///     title and
        ///     subtitle and the additional information, but may be more than 5 listen item in the localized additional
        ///     collection
        /// </returns>
        public static string[] Localize(Exception e)
        {
            // Six slots are allocated, but the branches below fill at most three; unused slots
            // remain null, and a null or unmatched exception yields six nulls.
            var returnString = new string[6];
            try
            {
                if (e is LogicEditorException logicEditorException)
                {
                    // Here the result length varies: two for title and subtitle plus one per
                    // additional information entry, so three entries give five strings.
                    var retString =
                    new[] { logicEditorException.Title, logicEditorException.Subtitle }.Concat(logicEditorException.AdditionalInformation);
                    return retString.ToArray();
                }

                if (e is ServiceConnectorException)
                {
                    var exRest = (ServiceConnectorException)e;
                    if (exRest.Uri != null)
                    {
                        returnString[0] = SafeString.Format(Resources.Resources.ServiceNotAvailable, new Uri(exRest.Uri, UriKind.RelativeOrAbsolute).Host);
                    }
                    else
                    {
                        returnString[0] = SafeString.Format(Resources.Resources.ServiceNotAvailable, Resources.Resources.UnknownServiceUri);
                    }

                    returnString[1] = Resources.Resources.ServiceNotAvailableHelpTryFollowing;
                    returnString[2] = Resources.Resources.ServiceNotAvailableHelpSupportContact;
                    return returnString;
                }

                // The else means an exception matching both types gets only the first message; the
                // second branch leaves slot 1 null.
                if (e is InvalidExportFileImportGroupAddressesException importException)
                {
                    returnString[0] = string.Format(Resources.Resources.ImportGroupAddressInvalidExportFileFormat, importException.FileName);
                    returnString[1] = Resources.Resources.ImportGroupAddressInvalidExportFileFormatHelp;
                }
                else if (e is ImportGroupAddressesException importException2)
                {
                    returnString[0] = SafeString.Format(Resources.Resources.ImportGroupAddressesExceptionText, importException2.StatusCode);
                }

                if (e is NavigationException)
                {
                    returnString[0] = Resources.Resources.NavigationFailed;
                    returnString[1] = Resources.Resources.NavigationFailedHint;
                }

                if (e is ImportOperationException)
                {
                    returnString[0] = Resources.Resources.ImportFailed;
                    returnString[1] = Resources.Resources.ImportFailedFailedHint;
                }

                if (e is DeviceResolverException deviceResolverException)
                {
                    returnString[0] = string.Format(Resources.Resources.DeviceDiscoveryResolvingFailedFormatHelp1, deviceResolverException.DeviceId);
                    returnString[1] = Resources.Resources.DeviceDiscoveryResolvingFailedHelp2;
                }

                if (e is CanNotConnectToDeviceException deviceException)
                {
                    returnString[0] = Resources.Resources.DeviceNotAvailable;
                    // Only the host of the device URL is shown in the second slot, beside the
                    // generic title.
                    returnString[1] = string.Format(Resources.Resources.DeviceWithAddressNotResponding, deviceException.Url.Host);
                }

                if (e is FileInUsageException)
                {
                    returnString[0] = Resources.Resources.FileInUsageException;
                    returnString[1] = Resources.Resources.FileInUsageReason;
                }
            }
            catch (Exception ex)
            {
                // The original exception and the one raised while formatting go into slots 1 and
                // 2, so both texts reach the display.
                returnString[0] = "Error while create OBVOBEX Exception";
                returnString[1] = e.ToString();
                returnString[2] = ex.ToString();
            }

            return returnString;
        }
    }
}
