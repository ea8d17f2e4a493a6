/*
 * Prism module that, when the VisuEditor feature toggle is on, adds the editor's views to named
 * regions. On each project-opened event it creates the editor settings record if the project has
 * none. Views and repositories are resolved through the Autofac component context held from
 * construction.
 */
using System;
using System.Windows;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Core.ViewModels;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Models;
using Sollemex.VisuModule.Editor.Operations;
using Sollemex.VisuModule.Editor.Types;
using Sollemex.VisuModule.Editor.Views;
using Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Sollemex.VisuModule.Editor
{	
	public class VisuEditorModule : IModule
	{
		private readonly IComponentContext container;
		private readonly IRegionManager regionManager;
        private readonly IEventAggregator eventAggregator;		

		public VisuEditorModule(IComponentContext container, IRegionManager regionManager, IEventAggregator eventAggregator)
		{
			this.container = container;
			this.regionManager = regionManager;
		    this.eventAggregator = eventAggregator;

            // The handler is subscribed in the constructor, before Initialize runs; with the
            // toggle off, neither the subscription nor the views are set up.
            if (FeatureToggle.Instance["VisuEditor"])
            {
                RegisterActions();    
            }
		}

	    public void Initialize()
		{
            if (!FeatureToggle.Instance["VisuEditor"])
                return;

            regionManager.RegisterViewWithRegion("ProjectScopeTabsRegion", typeof(VisuEditorSettingsView));
            // The tile is built lazily by a factory, which resolves TileView with the view model
            // registered under the given name as its ITileViewModel argument.
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", () => container.Resolve<TileView>(new TypedParameter(typeof(ITileViewModel), container.ResolveNamed<ITileViewModel>("VisuEditorMainTileViewModel"))));
            regionManager.RegisterViewWithRegion("VisuEditorTilesRegion", typeof(CombinedTileView));
            regionManager.RegisterViewWithRegion("VisuEditorTilesRegion", typeof(VisualizationEditorTileView));
            regionManager.RegisterViewWithRegion("VisuEditorTilesRegion", typeof(DataPointsTileView));
		}

	    private void RegisterActions()
	    {
	        // The true argument keeps a strong reference to the handler, so the subscription does
	        // not depend on this module staying referenced elsewhere.
	        eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(CreateSettingsModel, true);
	    }

        private void CreateSettingsModel(OpenProjectEventArgs projectModel)
	    {
	        var repo = container.Resolve<IModuleSettingsRepository<IVisuEditorSettingsModel>>();
	        var editorSettings = repo.Get();

            // A settings record is created only when Get returns null, so reopening a project that
            // already has one changes nothing.
            if (editorSettings == null)
            {
                repo.Create(repo.CreateInstance(), false);
            }
	    }
	}
}
