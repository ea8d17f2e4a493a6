/*
 * Gives the breadcrumb name for navigation URIs that contain "SceneSetContainer". The name is a
 * fixed localized string from the SceneSetContainer resource.
 */
namespace Sollemex.GdsChannels.Scenes
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Navigation;

    using GdsChannels.Properties;

    public class SceneNameResolver : IBreadCrumbNameResolver
    {
        public bool CanResolve(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // This is a case-sensitive substring test on the whole URI text, so a match anywhere
            // in the URI, query included, counts.
            return uri.ToString().Contains("SceneSetContainer");
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // GetName repeats the test and returns null for URIs that CanResolve would reject.
            if (!uri.ToString().Contains("SceneSetContainer"))
            {
                return null;
            }

            return new StaticBreadCrumbName(Resources.SceneSetContainer);
        }
    }
}
