/*
 * Backs a tree of devices and their scene sets. On navigation in, it loads scene set models from
 * the repository and wraps them in a synced view-model collection. It then builds device view
 * models, each of which receives that collection, so the scene sets must exist first. Selection is
 * restored from a view-settings entry written on navigation out, and a "SceneSet" navigation
 * parameter can override it. Adding a scene set claims the active device's first disabled channel
 * and creates the element through the repository service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Common.ViewModels;
using Sollemex.GdsChannels.Properties;
using Sollemex.GdsChannels.Scenes.Models;
using log4net;
using Microsoft.Practices.Prism.Regions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.GdsChannels.Scenes.ViewModels
{
   public class SceneSetManagementViewModel : ManagementViewModelBase<SceneSetModel>
   {
      /// <summary>
      /// The stored value may be either a device id or a scene set id, so restoring the selection
      /// has to search both kinds of item.
      /// </summary>
      public const string SelectedSceneKey = "SceneSetManagement.SelectedSceneSet";

      private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SceneSetManagementViewModel));

      private readonly Func<IDeviceModel, IList, int, DeviceViewModel> deviceViewModelFactory;
      private readonly Func<SceneSetModel, IDeviceModel, SceneSetViewModel> sceneSetViewModelFactory;
      private readonly IViewSettingsRepository viewSettingsRepository;

      /// <summary>
      /// These three collections stay null until OnNavigatedTo runs, which is why Dispose checks
      /// each one before releasing it.
      /// </summary>
      private ObservableSyncedViewModelCollection<IDeviceModel, DeviceViewModel> deviceViewModels;

      private ModelCollection<SceneSetModel> sceneSetModels;

      private ObservableSyncedViewModelCollection<SceneSetModel, SceneSetViewModel> sceneSetViewModels;

      public SceneSetManagementViewModel(Func<IDeviceModel, IList, int, DeviceViewModel> deviceViewModelFactory, 
         IGdsChannelRepositoryService gdsChannelRepositoryService, Func<SceneSetModel, IDeviceModel, SceneSetViewModel> sceneSetViewModelFactory, 
         IViewSettingsRepository viewSettingsRepository, IDialogService dialogService, 
         Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator, 
         INavigationRequestCreator navigationRequestCreator)
         : base(gdsChannelRepositoryService, dialogService, noDeviceAssignedDialogViewModelCreator, navigationRequestCreator)
      {
         this.deviceViewModelFactory = deviceViewModelFactory;
         this.sceneSetViewModelFactory = sceneSetViewModelFactory;
         this.viewSettingsRepository = viewSettingsRepository;
      }

      public string HelpChapter
      {
         get { return "main/Scenes/CreateScenes.htm"; }
      }

      /// <summary>
      /// Saves the device id when a device is selected, otherwise the scene set id. When neither
      /// kind is selected, an empty string is written, which replaces any earlier selection.
      /// </summary>
      public override void OnNavigatedFrom(NavigationContext navigationContext)
      {
         string selectedId = string.Empty;
         var deviceViewModel = SelectedItem as DeviceViewModel;
         if (deviceViewModel != null)
         {
            selectedId = deviceViewModel.DeviceId;
         }
         else
         {
            var sceneViewModel = SelectedItem as SceneSetViewModel;
            if (sceneViewModel != null)
            {
               selectedId = sceneViewModel.Model.Id.Id;
            }
         }

         viewSettingsRepository.Set(SelectedSceneKey, selectedId);
         base.OnNavigatedFrom(navigationContext);
      }

      public override void OnNavigatedTo(NavigationContext navigationContext)
      {
         base.OnNavigatedTo(navigationContext);

         // Scene sets are fetched from the repository again on every navigation to this view.
         sceneSetModels = GdsChannelRepositoryService.RetrieveSceneSets();

         // The order matters. CreateDeviceViewModel passes sceneSetViewModels into each device, so
         // that collection must be built before the devices.
         CreateSceneSetViewModels();
         CreateDevicesViewModels();
         if (viewSettingsRepository.Contains(SelectedSceneKey))
         {
            var selectedId = viewSettingsRepository.Get<string>(SelectedSceneKey);
            // Devices are searched first, and scene sets only when no device id matches.
            ITreeViewItem newSelected = Devices.OfType<DeviceViewModel>().FirstOrDefault(x => x.DeviceId == selectedId);
            newSelected = newSelected ?? sceneSetViewModels.FirstOrDefault(x => x.Model.Id.Id == selectedId);

            if (newSelected != null)
            {
               SelectedItem = newSelected;
               newSelected.IsSelected = true;
            }
         }

         // Without a context, only the stored selection applies.
         if (navigationContext == null)
         {
            return;
         }

         string selectedSceneSet = navigationContext.Parameters["SceneSet"] as string;

         if (!string.IsNullOrEmpty(selectedSceneSet))
         {
            if (SelectedItem != null)
            {
               SelectedItem.IsSelected = false;
            }

            // If the parameter names no known scene set, the item that was just deselected is
            // chosen again and reselected below.
            ITreeViewItem newSelectedItem = sceneSetViewModels.FirstOrDefault(x => x.Model.Id.Id == selectedSceneSet) ?? SelectedItem;
            SelectedItem = newSelectedItem;

            if (SelectedItem != null)
            {
               SelectedItem.IsSelected = true;
            }
         }
      }

      public void AddSceneset()
      {
         IDeviceModel device = ActiveDevice;
         if (device == null)
         {
            return;
         }

         // A pending name edit on the selected scene set is committed before the new one is added.
         var scenesetViewModel = SelectedItem as SceneSetViewModel;
         if (scenesetViewModel != null)
         {
            scenesetViewModel.SaveNameCommand.Execute(null);
         }

         // The new scene set takes the first disabled channel. With none free, the method returns
         // and nothing is created or changed.
         IChannelModel availableChannel = GdsChannelRepositoryService.GetSceneSetChannels(device).ToList().FirstOrDefault(x => !x.Enabled);
         if (availableChannel == null)
         {
            return;
         }

         IIdObject newIdObject = GdsChannelRepositoryService.CreateIdObject(QualifiedName.SceneSets);
         // Only names of scene sets on the same device are collected, so the generated name is
         // unique per device, not globally.
         var uniqueNameHelper = sceneSetModels.Where(x => x.DeviceId == ((IServiceObject)device).Id.Id).Select(x => x.Name).ToList();

         var newSceneSet = new SceneSetModel(newIdObject)
         {
            Enabled = true,
            Name = UniqueNameGenerator.CreateUniqueName(uniqueNameHelper, Properties.Resources.UniqueNameBaseScenes),
            DeviceId = ((IServiceObject)device).Id.Id,
            ChannelIdentifier = availableChannel.Id.Id
         };

         // The capability constraint is read as a double and truncated, so a value of 16.0 creates
         // 16 scenes.
         var maxScenes = (int)device.Capability.GetComponentContraint<double>("devicestack", "ScenesPerSceneSet");
         newSceneSet.CreateScenes(maxScenes);

         // The channel is flagged enabled before CreateElement, so it is handed over already
         // claimed.
         availableChannel.Enabled = true;
         GdsChannelRepositoryService.CreateElement(newSceneSet, availableChannel, newSceneSet.Name);

         // This relies on the synced collection having picked up the new model after
         // CreateElement. If it has not, the method returns without selecting or renaming.
         var newViewModel = sceneSetViewModels.FirstOrDefault(x => x.Model.Id.Id == newIdObject.Id);
         if (newViewModel == null)
         {
            return;
         }

         newViewModel.IsSelected = true;
         // Selecting the new item first makes the rename act on it.
         RenameCommand.Execute();

         Log.InfoFormat("Added sceneset ({0})", newViewModel.Name);
      }

      /// <summary>
      /// Allows adding while the active device has more scene set channels than existing scene
      /// sets. It queries the repository fresh on each call. For example, 4 channels and 3 sets
      /// gives true, while 4 channels and 4 sets gives false.
      /// </summary>
      public bool CanAddSceneSet()
      {
         IDeviceModel device = ActiveDevice;
         if (device == null)
         {
            return false;
         }

         return GdsChannelRepositoryService.GetSceneSetChannels(device).Count() > GdsChannelRepositoryService.RetrieveSceneSets().Count(s => s.DeviceId == ((IServiceObject)device).Id.Id);
      }

      protected override void Dispose(bool disposing)
      {
         // The base is disposed first, then the collections built in OnNavigatedTo.
         base.Dispose(disposing);

         if (disposing)
         {
            if (deviceViewModels != null)
            {
               deviceViewModels.Dispose();
            }

            if (sceneSetViewModels != null)
            {
               sceneSetViewModels.Dispose();
            }

            if (sceneSetModels != null)
            {
               sceneSetModels.Dispose();
            }
         }
      }

      private DeviceViewModel CreateDeviceViewModel(IDeviceModel model)
      {
         // The third argument is the number of scene set channels the device offers.
         return deviceViewModelFactory(model, sceneSetViewModels, GdsChannelRepositoryService.GetSceneSetChannels(model).Count());
      }

      private void CreateDevicesViewModels()
      {
         deviceViewModels = new ObservableSyncedViewModelCollection<IDeviceModel, DeviceViewModel>(DeviceModels, CreateDeviceViewModel);
         // Devices is a filtered view over the synced collection, and the filtering is done by the
         // base class's DeviceFilter.
         Devices = new ListCollectionView(deviceViewModels) { Filter = DeviceFilter };
      }

      private SceneSetViewModel CreateSceneSetViewModel(SceneSetModel model)
      {
         // Uses First, so a scene set whose DeviceId matches no loaded device model throws
         // InvalidOperationException.
         return sceneSetViewModelFactory(model, DeviceModels.First(x => ((IServiceObject)x).Id.Id == model.DeviceId));
      }

      private void CreateSceneSetViewModels()
      {
         sceneSetViewModels = new ObservableSyncedViewModelCollection<SceneSetModel, SceneSetViewModel>(sceneSetModels, CreateSceneSetViewModel);
      }
   }
}
