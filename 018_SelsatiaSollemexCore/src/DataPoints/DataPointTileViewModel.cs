/*
 * Exposes the data-points tile for quick navigation: fixed texts, icon and item keys, a command
 * that navigates to the data point container view in the middle region, and an enabled state.
 * IsFinished is read from the tile model. IsEnabled is computed on each read from the system
 * settings services and the currently opened project. The constructor stores the model and
 * services first and only then registers property observers. These re-raise IsFinished when the
 * model's IsFinished changes, and IsEnabled when any service's IsActive changes, so bindings
 * re-read both computed properties.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Windows.Input;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.DataPoints;
   using Selsatia.Sollemex.Core.Contracts.Navigation;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
   using Selsatia.Sollemex.Resources;
   using Selsatia.Sollemex.Universal;
   using Selsatia.Sollemex.Universal.FeatureToggles;
   using Selsatia.Sollemex.Universal.Helper;
   using Selsatia.Sollemex.Universal.Mvvm;

   /// <summary>
   /// The data point tile view model.
   /// </summary>
   public class DataPointTileViewModel : NotifyBindableBase, IDataPointTileViewModel
   {
      private readonly IDataPointTileModel dataPointTileModel;
      private readonly IEnumerable<ISystemSettingsService> systemSettingsServices;
      private readonly ICurrentProjectProvider currentProjectProvider;

      /// <summary>
      /// Initializes a new instance of the <see cref="DataPointTileViewModel"/> class.
      /// </summary>
      /// <param name="navigationRequestPerformer">The request performer class.</param>
      /// <param name="dataPointTileModel">The data point tile model class.</param>
      /// <param name="systemSettingsServices">The system settings services class.</param>
      /// <param name="currentProjectProvider">The current project provider class.</param>
      public DataPointTileViewModel(
         INavigationRequestPerformer navigationRequestPerformer,
         IDataPointTileModel dataPointTileModel,
         IEnumerable<ISystemSettingsService> systemSettingsServices,
         ICurrentProjectProvider currentProjectProvider)
      {
         this.dataPointTileModel = dataPointTileModel;
         this.systemSettingsServices = systemSettingsServices;
         this.currentProjectProvider = currentProjectProvider;

         // The sort index is looked up once for the fixed key "Datapoints"; SortIndex has no
         // setter, so the tile keeps that value for its lifetime.
         this.SortIndex = TileviewDefinition.GetSortindex("Datapoints", string.Empty);

         // The lambda ignores the command parameter, so every execution requests the same
         // navigation to the data point container view in "MiddleRegion".
         this.OpenCommand = new RelayCommand(
            _ => navigationRequestPerformer.PerformNavigation(ViewNames.DataPointContainerView, "MiddleRegion", null, false), false);

         // Registration runs after the fields are assigned, because both observers read
         // dataPointTileModel and systemSettingsServices.
         this.RegisterForModelChanges();
         this.RegisterForSystemSettingsChanged();
      }

      /// <inheritdoc/>
      public bool NavigationlessItem => false;

      /// <inheritdoc/>
      public string MenuOpenString
      {
         get
         {
            return Resources.MenuOpenString;
         }
      }

      /// <inheritdoc/>
      public string Loading
      {
         get { return Resources.Loading; }
      }

      /// <inheritdoc/>
      public bool IsEnabled
      {
         get
         {
            // The module counts as enabled when at least one settings service reports an active
            // setting. A service whose SystemSettings is null counts as inactive, and an empty
            // sequence gives false.
            var isModuleEnabled = this.systemSettingsServices.Any(service => service.SystemSettings?.IsActive == true);
            // In projects flagged SyriTro, the feature toggle must also be on; a missing
            // project counts as not flagged.
            return isModuleEnabled &&
                   (!(this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false) ||
                    FeatureToggle.Instance["EnableDataPointViewForGone"]);
         }
      }

      /// <inheritdoc/>
      public ICommand OpenCommand { get; }

      /// <inheritdoc/>
      public bool IsFinished => this.dataPointTileModel.IsFinished;

      /// <inheritdoc/>
      public string TileName => Resources.DataPointContainerView;

      /// <inheritdoc/>
      public string TileDescription => null;

      /// <inheritdoc/>
      public string IconResourceKey => "SelsatiaIconChannelDatapointDatapoint";

      /// <inheritdoc/>
      public int SortIndex { get; }

      /// <inheritdoc/>
      public string ItemKey => "QuickNavigationDataPoints";

      private void RegisterForSystemSettingsChanged()
      {
         if (this.systemSettingsServices != null)
         {
            // One observer per service. IsEnabled depends on all of them through Any, so a change
            // of IsActive on any single service must re-raise it.
            foreach (var moduleSetting in this.systemSettingsServices)
            {
               // The lambdas capture the foreach variable, which C# creates fresh for each
               // iteration, so each observer reads its own service's settings.
               PropertyObserverFactory
                .CreateStatic<ISystemSettingsModel>(
                    moduleSetting.SystemSettings,
                    () => moduleSetting.SystemSettings.IsActive,
                    m => this.RaisePropertyChanged(nameof(this.IsEnabled)))
                .Register(this);
            }
         }
      }

      private void RegisterForModelChanges()
      {
         // Forwards the model's IsFinished changes as IsFinished on this view model, whose getter
         // simply reads the model.
         PropertyObserverFactory
                .CreateStatic<IDataPointTileModel>(
                    this.dataPointTileModel,
                    () => this.dataPointTileModel.IsFinished,
                    m => this.RaisePropertyChanged(nameof(this.IsFinished)))
                .Register(this);
      }
   }
}
