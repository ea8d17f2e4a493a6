using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.GdsChannels.Common.Model;
using Sollemex.GdsChannels.Properties;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IObservableServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IObservableServiceObject;
using INamedEntity = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.INamedEntity;

namespace Sollemex.GdsChannels.Common.ViewModels
{
  /// <summary>
  /// Base viewmodel for one channel in the tree. It renames the channel, moves it to another free
  /// hardware channel, and adds or removes its datapoints. Each repository change is saved under a
  /// history key that the subclass supplies.
  /// </summary>
  public abstract class GdsChannelViewModelBase<T> : ViewModelBase, ITreeViewItem
    where T : IObservableServiceObject, IGdsChannelModelBase
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (GdsChannelViewModelBase<T>));
    private readonly IAsyncResultNotifier asyncResultNotifier;
    private readonly bool acceptsEventing;
    private readonly bool acceptsReading;
    private readonly bool acceptsWriting;
    private readonly IRepositoryFactory repositoryFactory;
    private string associatedChannelId;
    private bool isExpanded;
    private bool isNameFocused;
    private bool isOutputDataPointSelectionPopupOpen;
    private bool isSelected;
    private ILifetimeScope lifetimeScope;
    private string name;
    private IDataPointHostSmallViewModel hostViewModel;


    protected GdsChannelViewModelBase(IRepositoryFactory repositoryFactory, IGdsChannelRepositoryService channelRepositoryService, IDeviceModel deviceModel,
      IAsyncResultNotifier asyncResultNotifier, Func<IGdsChannelRepositoryService, IDeviceModel, IEnumerable<IChannelModel>> retrieveAllChannelModels,
      T model, ILifetimeScope lifetimeScope, bool acceptsEventing, bool acceptsReading, bool acceptsWriting)
    {
      this.repositoryFactory = repositoryFactory;
      this.asyncResultNotifier = asyncResultNotifier;
      this.acceptsEventing = acceptsEventing;
      this.acceptsReading = acceptsReading;
      this.acceptsWriting = acceptsWriting;

      Model = model;

      // Model is assigned before these checks and is dereferenced just below, so a null model
      // fails there rather than with ArgumentNullException.
      if(deviceModel == null)
        throw new ArgumentNullException("deviceModel");

      if (retrieveAllChannelModels == null)
        throw new ArgumentNullException("retrieveAllChannelModels");

      LifetimeScope = lifetimeScope;
      SelectedDataPoints = new ObservableCollection<BasicDataPointViewModel>();

      // The initial association comes from the model. It has to be set before the filter, which
      // compares against it, first runs.
      associatedChannelId = Model.ChannelIdentifier;
      AllChannels = (IList)retrieveAllChannelModels(channelRepositoryService, deviceModel);

      var availableChannels = new ListCollectionView(AllChannels);
      availableChannels.Filter = it =>
      {
        var x = it as IChannelModel;
        // Free (disabled) channels pass the filter, and so does the currently associated channel.
        // Keeping the current channel in the list lets a selector bound to AvailableChannels still
        // show the current value.
        return x != null && (!x.Enabled || x.Id.Id == associatedChannelId);
      };

      AvailableChannels = availableChannels;
      // Live filtering re-runs the filter when Enabled or Id.Id changes on an item, without a
      // manual Refresh.
      AvailableChannels.LiveFilteringProperties.Add("Enabled");
      AvailableChannels.LiveFilteringProperties.Add("Id.Id");
      AvailableChannels.IsLiveFiltering = true;

      SaveNameCommand = new DelegateCommand(SaveNameIfNotEqaul);

      AddDataPointCommand = new DelegateCommand(() => IsOutputDataPointSelectionPopupOpen = true, CanAddDataPoint);
      // Closing is dispatched at ContextIdle rather than set immediately.
      CloseOutputDataPointSelectionPopupCommand = new DelegateCommand(() => Dispatch.Action(() => IsOutputDataPointSelectionPopupOpen = false, DispatcherPriority.ContextIdle, true));
      DeleteSelectedDataPointsCommand = new RelayCommand(DeleteChildrenViaRelayCommandHandler, CanDeleteChildrenViaRelayCommand, false);
      DeleteAllDataPointsCommand = new DelegateCommand(DeleteAllDataPoints, CanDeleteAllDataPoints);

      // DeviceModel is only assigned after the commands exist. AssociatedDevice returns "---"
      // while it is null.
      DeviceModel = deviceModel;
    }

    /// <summary>Gets the command that adds a new datapoint to this channel</summary>
    public ICommand AddDataPointCommand { get; private set; }

    /// <summary>Gets all available channels of all enabled devices</summary>
    public IList AllChannels { get; private set; }

    /// <summary>
    /// Gets and sets the id of the channel that this datapoint <see cref="Model"/> is linked to.
    /// The channel connection can be changed by switching the associated channel, while supporting undo/redo for the change.
    /// </summary>
    public string AssociatedChannelId
    {
      get
      {
        return associatedChannelId;
      }
      set
      {
        // The old channel is looked up in AllChannels, but the new one only in AvailableChannels.
        // A value naming a channel that is enabled and not the current one is never found there.
        // If either lookup fails, the setter returns without changing anything.
        var oldChannelModel = AllChannels.OfType<IChannelModel>().FirstOrDefault(x => x.Id.Id == associatedChannelId);
        var newChannelModel = AvailableChannels.OfType<IChannelModel>().FirstOrDefault(x => x.Id.Id == value);

        if(oldChannelModel == null || newChannelModel == null)
          return;

        // The field is set before the repository work, so the new id is what gets written to
        // Model.ChannelIdentifier below.
        SetProperty(ref associatedChannelId, value, "AssociatedChannelId");

        // Choosing the channel that is already associated only raises the property change. Nothing
        // is saved and no history entry is written.
        if (!ReferenceEquals(oldChannelModel, newChannelModel))
        {
          using(var repository = repositoryFactory.CreateRepository())
          {
            Model.ChannelIdentifier = associatedChannelId;
            repository.Update(Model);

            {
              // The old channel drops its configuration and is disabled. The live filter then puts
              // it back into AvailableChannels, while enabling the new channel removes that one
              // from the list.
              oldChannelModel.Configuration = null;

              oldChannelModel.Enabled = false;
              repository.Update(oldChannelModel);

              newChannelModel.Enabled = true;
              repository.Update(newChannelModel);
            }

            // Model, old channel and new channel are saved in one SaveChanges call, so they share
            // a single history entry.
            repository.SaveChanges(ChannelChangedHistoryKey, new LocalizationElement(Name), new LocalizationElement(oldChannelModel.EntityName), new LocalizationElement(newChannelModel.EntityName));
          }
        }
      }
    }

    /// <summary>
    /// Gets the name of the device that owns the <see cref="Model"/>'s parent channel.
    /// This property merely forwards <see cref="IDeviceModel.EntityName"/>. However it's nice to already have a
    /// viewmodel configured which can be bound to the UI.
    /// </summary>
    public string AssociatedDevice
    {
      get
      {
        if(DeviceModel == null)
          return "---";

        return ((INamedEntity)DeviceModel).EntityName;
      }
    }

    /// <summary>Gets a <see cref="ListCollectionView"/> containing the channels of <see cref="AllChannels"/> that can be associated.</summary>
    /// <remarks>
    /// This exists to help make changing an output datapoint's channel more user friendly.
    /// The collection returned by this property should only contain channels which are not yet
    /// linked to a datapoint yet.
    /// </remarks>
    public ListCollectionView AvailableChannels { get; protected set; }

    /// <summary>Gets the command that closes the output datapoint selection popup</summary>
    public ICommand CloseOutputDataPointSelectionPopupCommand { get; private set; }

    /// <summary>
    /// Gets the datapoint title which should be displayed to the user.
    /// This title already includes the current datapoint count and maximum number of datapoints.
    /// </summary>
    public string DataPointTitle
    {
      get
      {
        // Count is argument 2 and maximum is argument 1. With header "Points", maximum 8 and count
        // 3, the title is "Points 3 / 8".
        return string.Format(CultureInfo.CurrentCulture, "{0} {2} / {1}", DataPointHeader, MaximumNumberOfDataPoints, DataPointCount);
      }
    }

    /// <summary>Gets the collection of datapoint viewmodels contained by this channel.</summary>
    public ICollectionView DataPoints { get; set; }

    /// <summary>Gets or sets a command for deleting the selected child datapoints.</summary>
    public RelayCommand DeleteSelectedDataPointsCommand { get; protected set; }
    /// <summary>Gets or sets the command that deletes all datapoints</summary>
    public ICommand DeleteAllDataPointsCommand { get; protected set; }

    /// <summary>Gets the id of the device model owning this channel.</summary>
    public string DeviceId
    {
      get
      {
        return Model.DeviceId;
      }
    }

    public IDeviceModel DeviceModel { get; private set; }

    ///<summary>Gets whether the representing ui coponent should be shown as ghost.</summary>
    public Visibility GhostVisibility
    {
      get
      {
        return Visibility.Collapsed;
      }
    }

    /// <summary>Gets whether the hint should be visible in the ui</summary>
    public Visibility HintVisibility
    {
      get
      {
        // DataPoints must already be assigned by the subclass before this is read, and also before
        // the delete-all command is evaluated.
        if(DataPoints.IsEmpty)
          return Visibility.Visible;
        
        return Visibility.Collapsed;
      }
    }

    /// <summary>Gets or sets whether the channel tree view item is expanded</summary>
    public bool IsExpanded
    {
      get
      {
        return isExpanded;
      }
      set
      {
        SetProperty(ref isExpanded, value, "IsExpanded");
      }
    }

    /// <summary>Gets or sets whether the channel's name is focused</summary>
    public bool IsNameFocused
    {
      get
      {
        return isNameFocused;
      }
      set
      {
        SetProperty(ref isNameFocused, value, "IsNameFocused");
      }
    }

    /// <summary>Gets or sets whether the channel's add datapoint popup is open</summary>
    public bool IsOutputDataPointSelectionPopupOpen
    {
      get
      {
        return isOutputDataPointSelectionPopupOpen;
      }
      set
      {
        SetProperty(ref isOutputDataPointSelectionPopupOpen, value, "IsOutputDataPointSelectionPopupOpen");
      }
    }

    /// <summary>Gets or sets whether the channel tree view item is selected</summary>
    public bool IsSelected
    {
      get
      {
        return isSelected;
      }
      set
      {
        SetProperty(ref isSelected, value, "IsSelected");
      }
    }

    public ILifetimeScope LifetimeScope
    {
      get
      {
        return lifetimeScope;
      }
      set
      {
        // Assigning the same scope again raises no change notification.
        if (object.Equals(value, lifetimeScope))
          return;

        lifetimeScope = value;
        RaisePropertyChanged(() => LifetimeScope);
      }
    }

    /// <summary>Gets a datapoint host viewmodel with support for editable datapoint viewmodels.</summary>
    public IDataPointHostSmallViewModel HostViewModel
    {
      get
      {
        if (hostViewModel == null)
        {
          // Resolved lazily on first access. LifetimeScope must be set by then. The accept flags
          // are copied once, at creation.
          hostViewModel = LifetimeScope.Resolve<IDataPointHostSmallViewModel>();
          hostViewModel.AcceptsEventing = acceptsEventing;
          hostViewModel.AcceptsReading = acceptsReading;
          hostViewModel.AcceptsWriting = acceptsWriting;
        }
        return hostViewModel;
      }
    }

    /// <summary>Gets the configuration model to be viewmodeled</summary>
    public T Model { get; private set; }

    /// <summary>Gets or sets the name of this channel</summary>
    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        SetProperty(ref name, value, "Name");
      }
    }

    /// <summary>Gets or sets the command that invokes a history aware saving of the channel's <see cref="Name"/>.</summary>
    public ICommand SaveNameCommand { get; protected set; }

    /// <summary>Gets the collection of selected datapoint viewmodels contained by this channel.</summary>
    public ObservableCollection<BasicDataPointViewModel> SelectedDataPoints { get; private set; }

    /// <summary>Implements ITreeViewItem</summary>
    public void RefreshUiBindings()
    {
      RaisePropertyChanged(() => SelectedDataPoints);
      AvailableChannels.Refresh();
      // If the associated id is not in the filtered view, FirstOrDefault yields null and
      // MoveCurrentTo clears the current item.
      var currentChannel = AvailableChannels.OfType<IChannelModel>().FirstOrDefault(x => x.Id.Id == AssociatedChannelId);
      AvailableChannels.MoveCurrentTo(currentChannel);

      RaisePropertyChanged(() => AvailableChannels);
      RaisePropertyChanged(() => AssociatedChannelId);
    }

    public void DeleteChildren()
    {
      // Snapshot of the selection, taken before the deletes can change SelectedDataPoints.
      DeleteDataPoints(SelectedDataPoints.Select(x => x.Model).ToList());
    }

    public bool CanDeleteChildren()
    {
      return SelectedDataPoints.Any();
    }

    /// <summary>
    /// Inspects and adds the <paramref name="datapoints"/> to <see cref="Model"/> even respecting the current <see cref="DataPointCount"/>.
    /// This is the single point of truth for adding datapoints to model.
    /// The resulting <see cref="BasicDataPointViewModel"/> (which are the children of this aggregator) are exposed by the <see cref="DataPoints"/> property.
    /// </summary>
    /// <param name="datapoints">The datapoints to add</param>
    protected void AddDataPoints(IEnumerable<IDataPointModel> datapoints)
    {
      // ToArray runs AddDataPoint exactly once per datapoint. The counts below then read the
      // stored results instead of re-running the adds.
      var added = datapoints.Select(AddDataPoint).ToArray();

      if(added.Any(x => x.GetValueOrDefault() && x != null))
      {
        using(var repository = repositoryFactory.CreateRepository())
        {
          repository.Update(Model);

          // More than one success uses the plural key together with the count. Exactly one success
          // uses the singular key.
          if(added.Count(x => x.GetValueOrDefault() && x != null) > 1)
          {
            repository.SaveChanges(DataPointsAddedHistoryKey, new LocalizationElement(added.Count(x => x.GetValueOrDefault() && x != null).ToString(CultureInfo.InvariantCulture)), new LocalizationElement(Name));
          }
          else
          {
            repository.SaveChanges(DataPointAddedHistoryKey, new LocalizationElement(Name));
          }
        }
      }

      // show warning if some datapoints have been skipped or failed to be added
      var skipped = added.Count(x => x == null);
      var failed = added.Count(x => x.HasValue && x.Value == false);

      // Nothing is shown when every add succeeded. The warning can appear even when nothing was
      // saved, for example when every add was skipped.
      if(skipped + failed > 0)
      {
        var information = new List<string>();
        if(skipped > 0)
          information.Add(string.Format(CultureInfo.CurrentUICulture, Resources.SceneSetAddDataPointsSkipped, skipped));

        if(failed > 0)
          information.Add(string.Format(CultureInfo.CurrentUICulture, Resources.SceneSetAddDataPointsFailed, failed));

        asyncResultNotifier.Notify(string.Join(Environment.NewLine, information), InfoMessageEventLevel.Warning);
      }
    }

    /// <summary>
    /// Adds the specified datapoint (if not added already) to <see cref="Model"/> and an associated (topology) datapoint viewmodel to <see cref="DataPoints"/>.
    /// </summary>
    /// <param name="newDataPoint">The new datapoint to add as child</param>
    /// <returns>
    /// Returns 'true' if the datapoint has been added successfully.
    /// Returns 'false' if the datapoint could not be added for some reason.
    /// Returns 'null' if the datapoint is already added.
    /// </returns>
    protected abstract bool? AddDataPoint(IDataPointModel newDataPoint);

    protected bool CanAddDataPoint()
    {
      // MaximumNumberOfDataPoints is a double, so the int count is widened for the comparison.
      return DataPointCount < MaximumNumberOfDataPoints;
    }

    /// <summary>
    /// Subclasses that add commands can override this to refresh them too. Call base so the add and
    /// delete-all commands stay current.
    /// </summary>
    protected virtual void CanExecuteChanged()
    {
      AddDataPointCommand.RaiseCanExecuteChanged();
      DeleteAllDataPointsCommand.RaiseCanExecuteChanged();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Only an explicit Dispose clears the selection. A finalizer call (disposing == false)
      // touches no managed state.
      if (disposing == false)
        return;

      if (SelectedDataPoints != null)
        SelectedDataPoints.Clear();
    }
    /// <summary>
    /// Intended to be attached to the datapoint collection's changes, so the title, the hint and
    /// the command availability follow the count.
    /// </summary>
    protected void OnDataPointsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      RaisePropertyChanged(() => DataPointTitle);
      RaisePropertyChanged(() => HintVisibility);
      CanExecuteChanged();
    }
    
    /// <summary>Registers several tokens at once, each under a key of its own.</summary>
    protected void RegisterToken(params IDisposable[] tokens)
    {
      foreach (var token in tokens)
      {
        base.RegisterToken(token);
      }
    }

    /// <summary>Registers the weak event handlers for tracking changes.</summary>
    protected virtual void RegisterWeakEvents()
    {
      // The handlers are registered as weak tokens. The model and device can then raise changes
      // without keeping this viewmodel alive.
      RegisterToken(
          Model.AddPropertyChangeHandler(
              (sender, args) =>
              {
                // A model rename is copied into Name through the plain setter, which does not
                // save. Saving happens only through SaveNameCommand.
                Name = Model.Name;
              },
              () => Model.Name),

          Model.AddPropertyChangeHandler(
              (sender, args) =>
              {
                RaisePropertyChanged(() => DeviceId);
              },
              () => Model.DeviceId),

          Model.AddPropertyChangeHandler(
              (sender, args) =>
              {
                // Writes the field directly instead of going through the AssociatedChannelId
                // setter. The setter would treat this as a user switch and save again, with
                // another history entry.
                associatedChannelId = Model.ChannelIdentifier;
                RaisePropertyChanged(() => AssociatedChannelId);
              },
              () => Model.ChannelIdentifier),

          DeviceModel.AddPropertyChangeHandler(
              (sender, args) =>
              {
                RaisePropertyChanged(() => AssociatedDevice);
              },
              () => ((INamedEntity)DeviceModel).EntityName)

      );
    }

    private bool CanDeleteChildrenViaRelayCommand(object obj)
    {
      return SelectedDataPoints.Any();
    }

    private void DeleteChildrenViaRelayCommandHandler(object obj)
    {
      DeleteChildren();
    }

    private bool CanDeleteAllDataPoints()
    {
      return DataPoints.IsEmpty == false;
    }

    private void DeleteAllDataPoints()
    {
      // ToList takes a snapshot before deletion, so removing datapoints does not modify the
      // collection being enumerated.
      DeleteDataPoints(DataPoints.OfType<BasicDataPointViewModel>().Select(it => it.Model).ToList());
    }

    private void DeleteDataPoints(IEnumerable<IDataPointModel> toDelete)
    {
      using(var repository = repositoryFactory.CreateRepository())
      {
        // The input is materialized once. Count and First then see the same items that were
        // deleted, even if the source was a lazy query.
        toDelete = toDelete.ToArray();

        foreach(var dataPointModel in toDelete)
        {
          Model.DeleteDataPoint(dataPointModel);
        }

        repository.Update(Model);

        // Exactly one item uses the singular key with its name. Any other count, including zero,
        // uses the plural key. For example, deleting 3 items records "3".
        if (toDelete.Count() == 1)
        {
          var singleChild = toDelete.First();
          repository.SaveChanges(DataPointDeletedHistoryKey, new LocalizationElement(singleChild == null ? "[Null]" : singleChild.EntityName), new LocalizationElement(Name));
        }
        else
        {
          repository.SaveChanges(DataPointsDeletedHistoryKey, new LocalizationElement(toDelete.Count().ToString(CultureInfo.InvariantCulture)), new LocalizationElement(Name));
        }
      }
    }

    /// <summary>Gets a key pointing out the resource locale for this channel item</summary>
    public abstract string ChannelChangedHistoryKey { get; }

    public abstract string DataPointAddedHistoryKey { get; }

    /// <summary>Gets the number of child items in <see cref="DataPoints"/>.</summary>
    public abstract int DataPointCount { get; }

    public abstract string DataPointDeletedHistoryKey { get; }

    /// <summary>Gets the title of the datapoint container</summary>
    public abstract string DataPointHeader { get; }

    public abstract string DataPointsAddedHistoryKey { get; }
    public abstract string DataPointsDeletedHistoryKey { get; }

    /// <summary>Gets the maximum allowed number child items in <see cref="DataPoints"/>.</summary>
    public abstract double MaximumNumberOfDataPoints { get; }

    /// <summary>Gets a key pointing out the resource locale for this channel item</summary>
    public abstract string RenameHistoryKey { get; }

    /// <summary>Gets a property indicating that the value column should be shown in the ui</summary>
    public abstract bool ShowValueColumn { get; }

    public abstract void ExecuteDataPointSelected(object value);

    private void SaveNameIfNotEqaul()
    {
      // An unchanged name writes nothing, so no empty rename entry reaches the history.
      if (String.Equals(Model.Name, Name))
        return;

      using (var repo = repositoryFactory.CreateRepository())
      {
        // The old name is captured before Model.Name is overwritten, because the history entry and
        // the log line need both values.
        var oldName = Model.Name;
        Model.Name = Name;
        repo.Update(Model);
        repo.SaveChanges(RenameHistoryKey, new LocalizationElement(oldName), new LocalizationElement(Model.Name));

        Log.InfoFormat("GdsChannel name changed [old:'{0}', new:'{1}']", oldName, Model.Name);
      }
    }
  }
}
