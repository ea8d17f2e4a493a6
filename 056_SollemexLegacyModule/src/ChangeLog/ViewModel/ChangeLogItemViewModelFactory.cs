namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System;
    using System.IO;

    using Sollemex.LegacyModule.Contracts.ChangeLog;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Model;

    /// <summary>
    ///     The ChangeLog view model factory
    /// </summary>
    public class ChangeLogItemViewModelFactory : IViewModelCreator<IDynamicModel, IChangeLogItemViewModel> 
    {
        /// <summary>
        /// The current project provider
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// The object cache
        /// </summary>
        private readonly IObjectCacheFacade objectCache;

        /// <summary>
        /// The view model creator
        /// </summary>
        private readonly IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel> viewModelCreator;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ChangeLogItemViewModelFactory" /> class.
        /// </summary>
        /// <param name="currentProjectProvider">The current project provider</param>
        /// <param name="objectCache">The object cache.</param>
        /// <param name="viewModelCreator">The view model creator.</param>
        public ChangeLogItemViewModelFactory(
            ICurrentProjectProvider currentProjectProvider, IObjectCacheFacade objectCache, IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel> viewModelCreator)
        {
            this.viewModelCreator = viewModelCreator;
            this.objectCache = objectCache;
            this.currentProjectProvider = currentProjectProvider;
        }

        /// <summary>
        /// Creates the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The IChangeLogItemViewModel</returns>
        public IChangeLogItemViewModel Create(IDynamicModel model)
        {
            // The entity id is read from the EntityId node under Change in the model's XML, and it
            // becomes part of the cache key built below.
            var id = model.XmlInterpreter.GetNodeValueWithParent("Change", "EntityId");

            // Path.Combine joins the parts with the platform separator. On Windows, project URI
            // text "p" and id "42" give "p\changes\$42". RelativeOrAbsolute accepts the result
            // whether or not it parses as an absolute URI.
            var uri = new Uri(Path.Combine(this.currentProjectProvider.GetCurrentProjectId().Uri.ToString(), "changes", "$"+id), UriKind.RelativeOrAbsolute);

            var idObject = new IdObject(uri, id);

            // The cached model is looked up by this id object and passed on unchanged. What the
            // creator receives when the cache holds no entry depends on GetModel.
            var lastNewModel = this.objectCache.GetModel<IChangeLogItemModel>(idObject);
          
            return this.viewModelCreator.Create(lastNewModel);
        }
    }
}
