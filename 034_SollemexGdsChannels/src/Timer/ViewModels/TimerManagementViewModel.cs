/*
 * Drives a timer management screen that shows devices and their timers as a tree, keeps the
 * selected node across navigation, and creates new timers on free timer channels. On navigation to
 * the view, timers are loaded from the repository service and wrapped in synced view-model
 * collections, and the devices become a filtered collection view. The stored selection key, then
 * an optional "Timer" navigation parameter, decide which item is selected. On navigation away, the
 * selected device or timer id is written back under that same key. AddTimer and CanAddTimer both
 * weigh the active device's timer channels against the timers already on it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Common.ViewModels;
using Sollemex.GdsChannels.Timer.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts;
using Microsoft.Practices.Prism.Regions;
using Sollemex.GdsChannels.Properties;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.GdsChannels.Timer.ViewModels
{
    public class TimerManagementViewModel : ManagementViewModelBase<TimerModel>
    {
        /// <summary>
        /// OnNavigatedFrom writes this key and OnNavigatedTo reads it; its value may be a device
        /// id, a timer id or an empty string.
        /// </summary>
        public const string SelectedTimerKey = "TimerManagement.SelectedTimer";
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(TimerManagementViewModel));

        /// <summary>
        /// Receives the device model, the shared timer view-model collection and that device's
        /// timer channel count; see CreateDeviceViewModel.
        /// </summary>
        private readonly Func<IDeviceModel, IList, int, DeviceViewModel> deviceViewModelFactory;
        private readonly Func<TimerModel, IDeviceModel, TimerViewModel> timerViewModelFactory;
        private readonly IViewSettingsRepository viewSettingsRepository;

        /// <summary>
        /// These three are built in OnNavigatedTo and stay null until then, which Dispose allows
        /// for.
        /// </summary>
        private ObservableSyncedViewModelCollection<IDeviceModel, DeviceViewModel> deviceViewModels;
        private ModelCollection<TimerModel> timerModels;
        private ObservableSyncedViewModelCollection<TimerModel, TimerViewModel> timerViewModels;

        public TimerManagementViewModel(Func<IDeviceModel, IList, int, DeviceViewModel> deviceViewModelFactory, IGdsChannelRepositoryService gdsChannelRepositoryService, Func<TimerModel, IDeviceModel, TimerViewModel> timerViewModelFactory, IViewSettingsRepository viewSettingsRepository, IDialogService dialogService, Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator, INavigationRequestCreator navigationRequestCreator)
            : base(gdsChannelRepositoryService, dialogService, noDeviceAssignedDialogViewModelCreator, navigationRequestCreator)
        {
            this.deviceViewModelFactory = deviceViewModelFactory;
            this.timerViewModelFactory = timerViewModelFactory;
            this.viewSettingsRepository = viewSettingsRepository;
        }

        #region Public Properties

        public string HelpChapter
        {
            get { return "main/Timer/CreateTimer.htm"; }
        }

        #endregion Public Properties

        #region Public Methods

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Stays empty when the selection is neither a device nor a timer, so an empty string
            // overwrites any earlier stored id.
            var id = string.Empty;
            var deviceViewModel = SelectedItem as DeviceViewModel;
            if (deviceViewModel != null)
            {
                id = deviceViewModel.DeviceId;
            }
            else
            {
                var timerViewModel = SelectedItem as TimerViewModel;
                if (timerViewModel != null)
                {
                    id = timerViewModel.Model.Id.Id;
                }
            }

            viewSettingsRepository.Set(SelectedTimerKey, id);
            base.OnNavigatedFrom(navigationContext);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            timerModels = GdsChannelRepositoryService.RetrieveTimers();
            // Must be built before deviceViewModels, because CreateDeviceViewModel passes
            // timerViewModels to every device view model it makes.
            timerViewModels = new ObservableSyncedViewModelCollection<TimerModel, TimerViewModel>(timerModels, CreateTimerViewModel);
            deviceViewModels = new ObservableSyncedViewModelCollection<IDeviceModel, DeviceViewModel>(DeviceModels, CreateDeviceViewModel);
            Devices = new ListCollectionView(deviceViewModels) { Filter = DeviceFilter };

            if (viewSettingsRepository.Contains(SelectedTimerKey))
            {
                var selectedId = viewSettingsRepository.Get<string>(SelectedTimerKey);
                // Device ids are tried first; timers are searched only when no device matches the
                // stored id.
                ITreeViewItem deviceTreeViewItem = Devices.OfType<DeviceViewModel>().FirstOrDefault(x => x.DeviceId == selectedId);
                deviceTreeViewItem = deviceTreeViewItem ?? timerViewModels.FirstOrDefault(x => x.Model.Id.Id == selectedId);

                if (deviceTreeViewItem != null)
                {
                    SelectedItem = deviceTreeViewItem;
                    deviceTreeViewItem.IsSelected = true;
                }
            }

            // With no context, the stored selection stands and the query-parameter step is
            // skipped.
            if (navigationContext == null) return;

            #region Set selected TimerModel if TimerModel.Id is in NavigationContext query-parameter

            string selectedTimerId = navigationContext.Parameters["Timer"] as string;
            if (!string.IsNullOrEmpty(selectedTimerId))
            {
                // The old item's IsSelected is cleared first; if no timer matches the id, the
                // previous selection is kept and marked selected again.
                if (SelectedItem != null) SelectedItem.IsSelected = false;
                SelectedItem = timerViewModels.FirstOrDefault(x => x.Model.Id.Id == selectedTimerId) ?? SelectedItem;
                if (SelectedItem != null) SelectedItem.IsSelected = true;
            }

            #endregion Set selected TimerModel if TimerModel.Id is in NavigationContext query-parameter
        }

        public void AddTimer()
        {
            var device = ActiveDevice;
            if (device == null) return;

            var timerViewModel = SelectedItem as TimerViewModel;
            // Saves the selected timer's name before the new timer takes over the selection.
            if (timerViewModel != null)
                timerViewModel.SaveNameCommand.Execute(null);

            // Takes the first channel that is not enabled, so with channels A enabled, B and C
            // disabled, B is used; if all are enabled, nothing is created.
            var timerChannelModel = GdsChannelRepositoryService.GetTimerChannels(device).ToList().FirstOrDefault(x => !x.Enabled);
            if(timerChannelModel == null)
                return;

            var idObject = GdsChannelRepositoryService.CreateIdObject(QualifiedName.Timer);
            // Only names on the same device count as taken, so the same generated name can appear
            // on different devices.
            var takenNames = timerModels.Where(x => x.DeviceId == ((IServiceObject)device).Id.Id).Select(x => x.Name).ToList();
            var nowTime = DateTime.Now;

            // The new timer fires once today at the current time of day and is valid open-ended
            // from today.
            TimerModel timerModel = new TimerModel(idObject)
            {
                TimerType = new FixedTimeOfDay()
                {
                    Time = nowTime.TimeOfDay
                },
                Recurrence = new OnceTimeInterval()
                {
                    Date = nowTime.Date
                },
                Validity = new OpenEndTimerValidity()
                {
                    BeginDate = nowTime.Date
                },
                Name = UniqueNameGenerator.CreateUniqueName(takenNames, Resources.UniqueNameBaseTimer),
                DeviceId = ((IServiceObject)device).Id.Id,
                ChannelIdentifier = timerChannelModel.Id.Id,
            };

            // The channel is marked enabled before being handed to CreateElement, so a later
            // search skips it as taken.
            timerChannelModel.Enabled = true;
            GdsChannelRepositoryService.CreateElement(timerModel, timerChannelModel, timerModel.Name);

            // The new timer is found by its new id only once its model has reached the synced
            // collection; otherwise no selection, rename or log happens.
            timerViewModel = timerViewModels.FirstOrDefault(x => x.Model.Id.Id == idObject.Id);
            if (timerViewModel != null)
            {
                timerViewModel.IsSelected = true;
                RenameCommand.Execute();
                Log.InfoFormat("Added timer ({0})", timerViewModel.Name);
            }
        }

        public bool CanAddTimer()
        {
            var device = ActiveDevice;
            if (device == null)
                return false;

            // True while the device has more timer channels than timers, e.g. 4 channels and 3
            // timers gives true, 4 and 4 gives false; timers are fetched fresh here rather than
            // read from timerModels.
            return GdsChannelRepositoryService.GetTimerChannels(device).Count() > GdsChannelRepositoryService.RetrieveTimers().Count(s => s.DeviceId == ((IServiceObject)device).Id.Id);
        }

        protected override void Dispose(bool disposing)
        {
            // The collections are disposed only on explicit disposal; the null checks cover a view
            // that was never navigated to.
            base.Dispose(disposing);

            if (disposing)
            {
                if (deviceViewModels != null)
                    deviceViewModels.Dispose();

                if (timerViewModels != null)
                    timerViewModels.Dispose();
            }
        }

        #endregion Public Methods

        #region Private Methods

        private DeviceViewModel CreateDeviceViewModel(IDeviceModel model)
        {
            // Counts the channels of this device on each call, so every device view model gets its
            // own count alongside the shared timer collection.
            return deviceViewModelFactory.Invoke(model, timerViewModels, GdsChannelRepositoryService.GetTimerChannels(model).Count());
        }

        private TimerViewModel CreateTimerViewModel(TimerModel model)
        {
            // First throws if no device model has the timer's DeviceId.
            return timerViewModelFactory(model, DeviceModels.First(x => ((IServiceObject)x).Id.Id == model.DeviceId));
        }

        #endregion Private Methods
    }
}
