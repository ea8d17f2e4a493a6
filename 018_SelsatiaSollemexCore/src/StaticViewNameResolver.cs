/*
 * Maps navigation URIs for a fixed set of views to localized breadcrumb labels. CanResolve tests
 * whether the URI text starts with a known view name, and GetName then takes a key found anywhere
 * in that text and wraps its resource string in a StaticBreadCrumbName. Calling CanResolve first
 * matters, because GetName throws when no key occurs in the URI.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    /// <summary>
    /// Resolver for static views
    /// </summary>
    public class StaticViewNameResolver : IBreadCrumbNameResolver
    {
        /// <summary>
        /// Keys are view names matched against the start of the URI text, and values are the
        /// localized labels shown for them.
        /// </summary>
        private readonly IDictionary<string, string> staticViewNames = new Dictionary<string, string>
        {
            { "ProjectScopeMain", Resources.ProjectScope },
            { "CreateNewProject", Resources.NaviCreateProject },
            { "ChangeLogView", Resources.History },
            { ViewNames.UserAdministrationView, Resources.Users },
            { "ProjectMasterData", Resources.MasterData },
            { "AlarmSystemContainer", Resources.AlarmSystem },
            { "ReportPreview", Resources.Documentation },
            { "ConfigureSecurityView", Resources.ConfigureSecurityView},
            { "AlertSettingsView", Resources.AlertSettings},
            { "RemoteAlarmListView", Resources.RemoteAlarmListView},
            { "IoConfigListView", Resources.AlarmIoConfigListView},
            { "GeneralSettingsView", Resources.GeneralSettings },
            { "TradeListView", Resources.TradeListView},
            { ViewNames.RemoteAccessView, Resources.RemoteAccess},
            { "AlarmDiagnostics", Resources.AlarmDiagnosticsView},
            {ViewNames.LicenseManagerView, Resources.LicenseTileName }
        };

        /// <inheritdoc />
        public bool CanResolve(Uri uri)
        {
            // For example, "ChangeLogView?id=3" starts with "ChangeLogView", so this returns true.
            return staticViewNames.Keys.Any(k => uri.ToString().StartsWith(k));
        }

        /// <inheritdoc />
        public IBreadCrumbName GetName(Uri uri)
        {
            string result;
            // First throws InvalidOperationException when no key occurs in the URI; a key found
            // here always exists, so TryGetValue succeeds.
            staticViewNames.TryGetValue(staticViewNames.Keys.First(k => uri.ToString().Contains(k)), out result);
            return new StaticBreadCrumbName(result);
        }
    }
}
