/*
 * Turns navigation URIs into breadcrumb names by matching view names in the URI text, returning a
 * fixed resource string for whichever view matched.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Navigation;
using Sollemex.VisuModule.Editor.Properties;

namespace Sollemex.VisuModule.Editor
{
    public class VisuEditorNameResolver : IBreadCrumbNameResolver
    {
        #region IBreadCrumbNameResolver Members

        /// <summary>
        /// Determines whether this instance can resolve the specified URI.
        /// </summary>
        public bool CanResolve(Uri uri)
        {
            // Case-sensitive substring test anywhere in the full URI string; a null uri throws on
            // ToString.
            if (uri.ToString().Contains("VisuEditorContainerView") ||
                uri.ToString().Contains("VisualizationEditorContentView"))
                return true;
            else return false;
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            // The container check runs first, so a URI containing both names gets the container
            // name, and an unmatched URI falls back to it too.
            if (uri.ToString().Contains("VisuEditorContainerView")) 
                return new StaticBreadCrumbName(Resources.VisuEditorTileName);
            else if (uri.ToString().Contains("VisualizationEditorContentView")) 
                return new StaticBreadCrumbName(Resources.VisualizationEditorTileName);
            else return new StaticBreadCrumbName(Resources.VisuEditorTileName);
        }

        #endregion
    }
}
