/*
 * Maps the navigation URIs of a few fixed views to localized breadcrumb names by checking whether
 * the URI text contains one of the known view names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Navigation;

namespace Sollemex.LegacyModule.Common
{
    public class StaticViewNameResolver : IBreadCrumbNameResolver
    {
        private readonly IDictionary<string, string> staticViewNames = new Dictionary<string, string>
                                                                   {
                                                                       { "ProjectScopeMain", Sollemex.LegacyModule.Properties.Resources.ProjectScope },
                                                                       { "CreateNewProject", Sollemex.LegacyModule.Properties.Resources.NaviCreateProject },
                                                                       { "ChangeLogView", Sollemex.LegacyModule.Properties.Resources.History },
                                                                       { "UserManagementView", Sollemex.LegacyModule.Properties.Resources.Users },
                                                                       { "ProjectMasterData", Sollemex.LegacyModule.Properties.Resources.MasterData }
                                                                   };

        public bool CanResolve(Uri uri)
        {
            // This is a substring match on the whole URI string, so a key anywhere in the path or
            // query counts, for example "...ChangeLogView?id=1".
            return staticViewNames.Keys.Any(k => uri.ToString().Contains(k));
        }


        public IBreadCrumbName GetName(Uri uri)
        {
            string result = null;
            // Picks the first matching key in dictionary enumeration order and throws if none
            // matches, so callers must check CanResolve first; for a URI containing
            // "ChangeLogView" the name becomes Resources.History.
            var stripKey = staticViewNames.Keys.First(k => uri.ToString().Contains(k));
            // The key comes from Keys, so this lookup always succeeds.
            staticViewNames.TryGetValue(stripKey, out result);
            return new StaticBreadCrumbName(result);
        }

    }
}
