/*
 * Turns a device-reported configuration state code into a localized message from the resource
 * table. A null code gives an empty string. A code with no resource entry gives the
 * UnknownErrorCode text with the code inserted.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using Selsatia.Sollemex.Core.Commissioning.ViewModels;

    /// <summary>
    /// Resource strings for error codes defined by device packages have the prefix "CurrentComponentConfigurationState_"
    /// </summary>
    internal static class GdsComponentStateLocalizer
    {
        internal static string Prefix
        {
            get
            {
                return "CurrentComponentConfigurationState_";
            }
        }

        public static string FromErrorCode(IJSonConfigurationResultV1 ijSonConfigurationResult)
        {
            // Uses the result's State string as the code.
            return FromErrorCode(ijSonConfigurationResult.State);
        }

        public static string FromErrorCode(string code)
        {
            if (code == null)
            {
                return string.Empty;
            }
            // For example, code "Error" is looked up as
            // "CurrentComponentConfigurationState_Error".
            string resourceStringName = Prefix + code;
            string ccStateResourceString = CurrentComponentConfigurationInformation.ResourceManager.GetString(resourceStringName);
            // An empty resource string is treated the same as a missing one.
            if(string.IsNullOrEmpty(ccStateResourceString))
            {
                return string.Format(Sollemex.Resources.Resources.UnknownErrorCode, code);
            }
            return ccStateResourceString;
        }
    }
}
