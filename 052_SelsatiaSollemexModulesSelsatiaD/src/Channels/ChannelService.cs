/*
 * Turns package channel definitions into channel models, stores them in a repository, and offers
 * lookups, updates and deletion for existing channels. Every creation entry point first drops
 * hidden package channels and then funnels into CreateChannelModels. CreateChannelModels expands
 * each definition into one or more models and builds each one through a matching factory or the
 * generic fallback. For each model it adds the model to the repository, then creates its data
 * points, then updates its parameter dependencies. Logical names taken so far are collected in a
 * set that is shared across one call.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Channels
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Channel;
  using Selsatia.Sollemex.Core.Contracts.Components;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Core.Contracts.Package;
  using Selsatia.Sollemex.Core.Contracts.Parameter;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Types;

  /// <summary>Handles channel and COC creation based on IPackageBase.</summary>
  public class ChannelService : IChannelService
  {
    /// <summary>
    /// Factories are tried in enumeration order; the first one whose CanCreate accepts a channel
    /// builds it.
    /// </summary>
    private readonly IEnumerable<IChannelModelFactory> channelModelFactories;

    /// <summary>
    /// Fallback used when no factory accepts a channel; it builds a model from a fresh id and the
    /// channel information.
    /// </summary>
    private readonly Func<IIdObject, IChannelInformation, IChannelModel>
      createGenericChannelModel;

    private readonly IRepositoryFactory repositoryFactory;
    private readonly IDataPointOperations dataPointOperations;
    private readonly IParameterDependencyService parameterDependencyService;
    private readonly IParameterSetsModelFactory parameterSetsModelFactory;
    private readonly IChannelInformationCreator channelInformationCreator;

    /// <summary>Initializes a new instance of the <see cref="ChannelService"/> class.</summary>
    /// <param name="repositoryFactory">Current repository instance</param>
    /// <param name="channelModelFactories">Collection of all registered channel model factories</param>
    /// <param name="createGenericChannelModel">Method to create an generic channel model</param>
    /// <param name="datapointOperations">DataPointOperation instance</param>
    /// <param name="parameterDependencyService">parameter dependency service</param>
    /// <param name="parameterSetsModelFactory">factory to create parameter sets for channels</param>
    /// <param name="channelInformationCreator">Creates channel information objects from package information.</param>
    public ChannelService(
      IRepositoryFactory repositoryFactory,
      IEnumerable<IChannelModelFactory> channelModelFactories,
      Func<IIdObject, IChannelInformation, IChannelModel> createGenericChannelModel,
      IDataPointOperations datapointOperations,
      IParameterDependencyService parameterDependencyService,
      IParameterSetsModelFactory parameterSetsModelFactory,
      IChannelInformationCreator channelInformationCreator)
    {
      this.dataPointOperations = datapointOperations;
      this.parameterDependencyService = parameterDependencyService;
      this.repositoryFactory = repositoryFactory;
      this.channelModelFactories = channelModelFactories;
      this.createGenericChannelModel = createGenericChannelModel;
      this.parameterSetsModelFactory = parameterSetsModelFactory;
      this.channelInformationCreator = channelInformationCreator;
    }

    /// <summary>
    /// Collection name used when generating ids for channels built by the generic fallback.
    /// </summary>
    private static readonly QualifiedName ChannelCollectionName = QualifiedName.Channels;

    /// <summary>Filters out the channels that are marked as hidden.</summary>
    /// <param name="channels">Collection of the package channels to filter</param>
    /// <returns>All channels that are not hidden</returns>
    public static IEnumerable<IPackageChannelModel> GetUnhiddenChannels(IEnumerable<IPackageChannelModel> channels)
    {
      // Both hidden hints are excluded, so any other hint value, including none, keeps the
      // channel.
      return channels.Where(c => c.ObvobexHint != ObvobexHintEnum.HiddenNonDelete && c.ObvobexHint != ObvobexHintEnum.HiddenDelete);
    }

    /// <inheritdoc/>
    public void CreateComponentChannels(
      IPackageAlarmComponentModel devicePackageAlarmComponentModel,
      IServiceObject parent,
      IRepository repository)
    {
      // The alarm component is passed as the only dependency, so factories can see which package
      // element the channels came from.
      this.CreateChannelModels(GetUnhiddenChannels(devicePackageAlarmComponentModel.Channels), parent, repository, null, null, devicePackageAlarmComponentModel);
    }

    /// <inheritdoc/>
    public string CreateComponentChannels(
      IPackageComponentModel devicePackageComponentModel,
      IComponentModelBase parentComponent,
      IRepository repository, Predicate<IChannelModel> overrideEnabledFromPackage = default(Predicate<IChannelModel>))
    {
      // A null sub-component makes the shared helper take the channels from the component itself.
      return this.CreateChannelsForComponentOrSubComponent(
        devicePackageComponentModel,
        null,
        parentComponent,
        repository,
        overrideEnabledFromPackage);
    }

    /// <inheritdoc/>
    public string CreateSubComponentChannels(
      IPackageComponentModel devicePackageComponentModel,
      IPackageSubComponentModel devicePackageSubComponentModel,
      IComponentModelBase parentComponent,
      IRepository repository)
    {
      return this.CreateChannelsForComponentOrSubComponent(
        devicePackageComponentModel,
        devicePackageSubComponentModel,
        parentComponent,
        repository);
    }

    /// <inheritdoc/>
    public void CreateDeviceChannels(
      IRepository repository,
      IPackageSubDeviceModel devicePackageSubDeviceModel,
      ISubDeviceModel subDeviceModel)
    {
      this.CreateChannelModels(GetUnhiddenChannels(devicePackageSubDeviceModel.Channels), subDeviceModel, repository);
    }

    /// <inheritdoc/>
    public void DeleteChannel(IChannelModel model)
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        repository.Delete(model);
        // The history entry uses the model's entity name as a non-localized element.
        repository.SaveChanges("DeleteChannel", new LocalizationElement(model.EntityName, false));
      }
    }

    /// <inheritdoc/>
    public IObservableCollection<IChannelModel> GetChannels(IServiceObject parent)
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        // The repository is disposed on return, while the returned collection is still in use by
        // the caller.
        return repository.GetChildCollection<IChannelModel>(parent, QualifiedName.Channels);
      }
    }

    /// <inheritdoc/>
    public IEnumerable<IChannelModel> GetChannels(
      IPhysicalDeviceModel device, IRepository repository = null)
    {
      // The method is an iterator, so this repository is only created when enumeration starts and
      // is disposed when enumeration finishes or is abandoned.
      using (var localRepository = this.repositoryFactory.CreateRepository(repository))
      {
        // ToArray snapshots the children before iterating, and a null child list is treated as
        // empty.
        foreach (var subDeviceModel in
          localRepository.GetChildren<ISubDeviceModel>(device, QualifiedName.SubDevices)
          ?.ToArray()
          ?? Array.Empty<ISubDeviceModel>())
        {
          foreach (var channelModel in
            localRepository.GetChildCollection<IChannelModel>(subDeviceModel, QualifiedName.Channels)
            ?.ToArray()
            ?? Array.Empty<IChannelModel>())
          {
            yield return channelModel;
          }
        }
      }
    }

    /// <inheritdoc/>
    public IServiceObject GetHostofChannel(IChannelModel channelModel)
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        // The host is found by deriving the parent id from the channel's own id, not by a parent
        // query.
        return repository.GetById<IServiceObject>(channelModel.Id.GetParentIdObject()); 
      }
    }

    /// <inheritdoc/>
    public IChannelModel GetHostingChannel(IDataPointModel dataPointModel)
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        return repository.GetParent<IChannelModel>(dataPointModel); 
      }
    }

    /// <inheritdoc />
    public void UpdateAndSaveChannel<T>(T channelModel, string historyKey = null, params LocalizationElement[] localizedElements) where T : IChannelModel
    {
      using (IRepository repository = this.repositoryFactory.CreateRepository())
      {
        // A history entry is only written when there is both a key and at least one localization
        // element; otherwise a plain update-and-save is done.
        if (historyKey == null || localizedElements.Any() == false)
        {
          repository.UpdateAndSave(channelModel);
        }
        else
        {
          repository.Update(channelModel);
          repository.SaveChanges(historyKey, localizedElements);
        }
      }
    }

    /// <inheritdoc/>
    public void UpdateAndSaveChannel<T>(T channelModel, IHistoryElement historyElement) where T : IChannelModel
    {
      this.UpdateAndSaveChannel(channelModel, historyElement.HistoryKey, historyElement.LocalizationElements);
    }

    /// <inheritdoc/>
    public IEnumerable<IChannelModel> AllOtherChannels(IServiceObject channelHost, IEntityModel model)
    {
      var channels = this.GetChannels(channelHost);
      // Channels are compared by Id, so a different instance of the same entity is still excluded;
      // a null channel list gives an empty result.
      return channels?.Where(c => !c.Id.Equals(model.Id)) ?? new List<IChannelModel>();
    }

    /// <inheritdoc />
    public IEnumerable<IChannelModel> CreateChannelModels(
      IEnumerable<IPackageChannelModel> channels,
      IServiceObject parent,
      IRepository repository,
      HashSet<string> existingLogicalNames = null,
      Predicate<IChannelModel> overrideEnabledFromPackage = null,
      params IPackageModelBase[] dependencies)
    {
      var channelArray = channels.ToArray();

      // A caller-supplied set is filled in place, so the names created here stay visible to the
      // caller afterwards.
      existingLogicalNames = existingLogicalNames ?? new HashSet<string>();

      IList<IChannelModel> createdChannels = new List<IChannelModel>();
      // The smart index runs across the whole call. For two definitions with Count 2 and 1, the
      // models get "1", "2" and "3" in creation order.
      var smartIndex = 1;
      // Grouping by LogicalNameTemplate only changes the order: definitions that share a template
      // are created one after another.
      foreach (var batch in channelArray.GroupBy(c => c.LogicalNameTemplate))
      {
        foreach (var channel in batch)
        {
          var counter = 0;
          // A do-while always creates at least one model, even when Count is zero or negative.
          do
          {
            // Example: with Index 5 and Count 3, the loop produces calculatedIndex 5, 6 and 7 and
            // passes counter 1, 2 and 3. These values arrive in CreateChannelModel's
            // calculatedObjectId and calculatedIndex parameters, in that order.
            var calculatedIndex = channel.Index + counter;
            counter += 1;

            IChannelModel model = this.CreateChannelModel(
              channel,
              parent,
              existingLogicalNames,
              calculatedIndex,
              counter,
              (smartIndex++).ToString(),
              overrideEnabledFromPackage,
              dependencies);

            repository.Create(model);
            // Adding the name straight after creation lets the next model in the same call see it
            // as taken when its name is derived.
            existingLogicalNames.Add(model.LogicalName);

            // Data points are created after the channel is in the repository and before
            // dependencies are updated, so the dependency update sees the finished channel.
            this.dataPointOperations.CreateValidDataPointsOfChannel(model, channel, repository);
            createdChannels.Add(model);
            this.UpdateParameterDependencies(model);
          }
          while (counter < channel.Count);
        }
      }

      return createdChannels;
    }

    private IChannelModel CreateChannelModel(
      IPackageChannelModel channel,
      IServiceObject parent,
      HashSet<string> existingNames,
      int calculatedObjectId = 0,
      int calculatedIndex = 0,
      string smartIndex = null,
      Predicate<IChannelModel> overrideEnabledFromPackage = null,
      params IPackageModelBase[] dependencies)
    {
      // A factory receives the package Index unchanged, while the fallback path uses only the
      // calculated values passed to the information creator.
      var factory = this.channelModelFactories.FirstOrDefault(fac => fac.CanCreate(channel, parent));

      IChannelModel model;
      if (factory != null)
      {
        model = factory.Create(channel, parent.Id.UriString, channel.Index, smartIndex, calculatedIndex, calculatedObjectId, existingNames, dependencies);
      }
      else
      {
        IChannelInformation channelInformation = this.channelInformationCreator.Create(channel, existingNames, calculatedObjectId, calculatedIndex, smartIndex);
        // The new id is placed under the parent's URI in the channel collection.
        var channelId = IdObject.CreateNewId(parent.Id.UriString, ChannelCollectionName);

        model = this.createGenericChannelModel(channelId, channelInformation);
      }

      // Enabled and Visible are left as the factory or fallback set them unless the parent is not
      // a sub-device and is a generic parameter host.
      if (!(parent is ISubDeviceModel))
      {
        if (parent is IGenericParameterHostModel parameterHostBaseModel)
        {
          // The override predicate, when given, fully replaces the host condition check for both
          // Enabled and Visible.
          model.Enabled = model.Visible = overrideEnabledFromPackage != null 
            ? overrideEnabledFromPackage(model) 
            : this.parameterDependencyService.CheckHostCondition(parameterHostBaseModel, model);
        }
      }

      // Parameter sets are only built when the package declares at least one; otherwise the model
      // keeps whatever its creator assigned.
      if (channel.ParameterSets != null && channel.ParameterSets.ParameterSets.Any())
      {
        model.ParameterSetsModel = this.parameterSetsModelFactory.Create(channel);
      }

      return model;
    }

    private string CreateChannelsForComponentOrSubComponent(
      IPackageComponentModel devicePackageComponentModel,
      IPackageSubComponentModel devicePackageSubComponentModel,
      IComponentModelBase parentComponent,
      IRepository repository,
      Predicate<IChannelModel> overrideEnabledFromPackage = null)
    {
      // When a sub-component is given and has a non-null channel list, only its channels are used;
      // otherwise the component's channels are used.
      IEnumerable<IPackageChannelModel> channels =
        devicePackageSubComponentModel?.Channels ??
        devicePackageComponentModel.Channels;

      // Returns the SmartIndex of the last created channel, or null when nothing was created. Null
      // package entries are stripped from the dependency array.
      return this.CreateChannelModels(
          GetUnhiddenChannels(channels),
          parentComponent,
          repository,
          null,
          overrideEnabledFromPackage,
          new IPackageModelBase[]
          {
            devicePackageComponentModel, devicePackageSubComponentModel
          }.Where(entry => entry != null).ToArray()).LastOrDefault()?.SmartIndex;
    }

    private void UpdateParameterDependencies(IChannelModel channelModel)
    {
      // Only channels that are also parameter hosts get dependency updates; any other channel is
      // skipped.
      if (channelModel is IParameterHostBaseModel destinationModel)
      {
        foreach (var parameterModel in channelModel.Parameters)
        {
          this.parameterDependencyService.UpdateParameterDependencies(destinationModel, parameterModel);
        }

        // Parameters inside parameter sets are updated against the same channel host as its direct
        // parameters.
        foreach (var parameterSetModel in channelModel.ParameterSetsModel)
        {
          foreach (var parameterModel in parameterSetModel)
          {
            this.parameterDependencyService.UpdateParameterDependencies(destinationModel, parameterModel);
          }
        }
      }
    }
  }
}
