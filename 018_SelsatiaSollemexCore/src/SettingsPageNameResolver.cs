/*
 * Supplies breadcrumb names for settings pages: it claims any URI whose string form starts with
 * "SettingsView" and always names it with the localized SettingsPage resource.
 */
namespace Selsatia.Sollemex.Core
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Resources;
    using System;

    public class SettingsPageNameResolver : IBreadCrumbNameResolver
    {
        public bool CanResolve(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri), "CanResolve uri failed because the argument is null");
            }

            // StartsWith without a StringComparison is case-sensitive and uses the current
            // culture, so "settingsView" does not match.
            return uri.ToString().StartsWith("SettingsView");
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri), "GetName of uri failed because the argument is null");
            }

            return new StaticBreadCrumbName(Resources.SettingsPage);
        }
    }
}
