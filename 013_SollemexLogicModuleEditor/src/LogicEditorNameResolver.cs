/*
 * Supplies breadcrumb names for logic editor navigation URIs. CanResolve claims URIs naming the
 * editor container or the page sidebar, and GetName returns a fixed localized name for the
 * container or a name read from the logic page for the sidebar.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;

namespace Sollemex.LogicModule.Editor
{
    public class LogicEditorNameResolver : IBreadCrumbNameResolver
        {
            /// <summary>
            /// Lazy, so the object cache is first obtained when a sidebar page is looked up.
            /// </summary>
            private readonly Lazy<IObjectCacheFacade> repository;

            public LogicEditorNameResolver(Lazy<IObjectCacheFacade> repository)
            {
                this.repository = repository;
            }

            #region IBreadCrumbResolver Members

            public bool CanResolve(Uri uri)
            {
                if (uri == null)
                {
                    throw new ArgumentNullException("uri", "CanResolve uri failed because the argument is null");
                }

                // Matches a substring anywhere in the full URI text, not a particular segment.
                return uri.ToString().Contains("LogicEditorContainer") || uri.ToString().Contains("LogicPageSidebarView");
            }

            public IBreadCrumbName GetName(Uri uri)
            {
                if (uri == null)
                {
                    throw new ArgumentNullException("uri", "GetName of uri failed because the argument is null");
                }

                if (uri.ToString().Contains("LogicEditorContainer"))
                {
                    return new StaticBreadCrumbName(Resources.LogicEditorContainer);
                }

                if (uri.ToString().Contains("LogicPageSidebarView"))
                {
                    var id = uri.GetIdObject();
                    var page = this.repository.Value.GetModel<LogicPageModel>(id);
                    if (page != null)
                    {
                        // Built from the page, the property name Name and a getter that reads the
                        // page's Name.
                        return new ChangeableBreadCrumbName(page, "Name", o => ((LogicPageModel)o).Name);
                    }
                }

                // Reached when a sidebar URI's page is not in the cache or the URI matches neither
                // name.
                return null;
            }

            #endregion
        }
}
