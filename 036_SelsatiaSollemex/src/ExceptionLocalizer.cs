/*
 * Turns an exception into localized text lines for display. A LogicEditorException gives its
 * title, subtitle and additional lines, so that array's length varies. A ServiceConnectorException
 * gives three filled slots, the first naming the service host. The other known types are checked
 * one after another, each filling the first two of six slots, so a later match overwrites an
 * earlier one. An unknown type, or a null e, returns six nulls. An exception thrown while building
 * the text produces fallback lines holding both exceptions.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Localization;

namespace Selsatia.Sollemex
{
    /// <summary>
    /// Localizes exceptions and translates them to required Message-Types
    /// </summary>
    public class ExceptionLocalizer
    {
        /// <summary>
        /// Localizes the specified e.
        /// </summary>
        /// <param name="e">The e.</param>
        public static string[] Localize(Exception e)
        {
            // Six slots in all; slots that are not filled stay null.
            var stringArray = new string[6];
            try
            {
                if (e is LogicEditorException selsatiaLogicEditorException)
                {
                    // The array length is two plus the number of AdditionalInformation entries.
                    return new string[] { selsatiaLogicEditorException.Title, selsatiaLogicEditorException.Subtitle }.Concat(selsatiaLogicEditorException.AdditionalInformation).ToArray();
                }
                else if (e is ServiceConnectorException)
                {
                    var connectorException = (ServiceConnectorException) e;

                    if (connectorException.Uri != null)
                    {
                        stringArray[0] = SafeString.Format(Resources.Resources.ServiceNotAvailable, new Uri(connectorException.Uri, UriKind.RelativeOrAbsolute).Host);
                    }
                    else
                    {
                        stringArray[0] = SafeString.Format(Resources.Resources.ServiceNotAvailable, Resources.Resources.UnknownServiceUri);
                    }

                    stringArray[1] = Resources.Resources.ServiceNotAvailableHelpTryFollowing;
                    stringArray[2] = Resources.Resources.ServiceNotAvailableHelpSupportContact;

                    return stringArray;
                }
                    
                // Plain ifs, not else-if, so when an exception matches more than one type, the
                // last matching check wins.
                if (e is NavigationException)
                {
                    stringArray[0] = Resources.Resources.NavigationFailed;
                    stringArray[1] = Resources.Resources.NavigationFailedHint;
                }
                if (e is ImportOperationException)
                {
                    stringArray[0] = Resources.Resources.ImportFailed;
                    stringArray[1] = Resources.Resources.ImportFailedFailedHint;
                }
                if (e is DeviceResolverException deviceException)
                {
                    // string.Format throws FormatException if the resource's placeholders do not
                    // fit the arguments; that exception is caught below.
                    stringArray[0] = string.Format(Resources.Resources.DeviceDiscoveryResolvingFailedFormatHelp1, deviceException.DeviceId);
                    stringArray[1] = Resources.Resources.DeviceDiscoveryResolvingFailedHelp2;
                }
                if (e is CanNotConnectToDeviceException canNotConnectToDeviceException)
                {
                    stringArray[0] = Resources.Resources.DeviceNotAvailable;
                    // A null Url throws here and leads to the fallback lines.
                    stringArray[1] = string.Format(Resources.Resources.DeviceWithAddressNotResponding, canNotConnectToDeviceException.Url.Host);
                }
                if (e is FileInUsageException)
                {
                    stringArray[0] = Resources.Resources.FileInUsageException;
                    stringArray[1] = Resources.Resources.FileInUsageReason;
                }
            }
            catch (Exception ex)
            {
                // The fallback fills three slots with a fixed message and the full text of both
                // exceptions.
                stringArray[0] = "Error while create OBVOBEX Exception";
                stringArray[1] = e.ToString();
                stringArray[2] = ex.ToString();
            }

            return stringArray;
        }
    }
}
