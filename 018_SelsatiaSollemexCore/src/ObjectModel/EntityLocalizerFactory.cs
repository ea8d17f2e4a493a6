/*
 * Turns channel, component, alarm, data point and function models into display names. Each public
 * Create pairs an async lookup of localized package data with a starting name and the caller's
 * setValue callback, using either the injected createNotifyTaskCompletion delegate or
 * NotifyTaskCompletion directly. The private Load methods query ILocalizationService or
 * IDefinitionsNameProvider and fall back to text taken from the model's URN, its entity name or an
 * empty string. Channel origin handling is shared with LocalizationOriginsLoader, which
 * CreateAndCheckOrigin builds and which calls back into Create and GetLocalizedValueOrEntityName.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.ObjectModel
{
  public class EntityLocalizerFactory : IEntityLocalizerFactory
  {
    /// <summary>
    /// Takes the name-loading task, the starting name and the callback; some overloads call this
    /// and others construct NotifyTaskCompletion directly.
    /// </summary>
    private readonly Func<Task<string>, string, Action<string>, INotifyTaskCompletion<string>> createNotifyTaskCompletion;
    private readonly IDefinitionsNameProvider definitionsNameProvider;
    private readonly ILocalizationService localizationService;
    private readonly IPackageVariableResolver packageVariableResolver;

    public EntityLocalizerFactory(ILocalizationService localizationService, IDefinitionsNameProvider definitionsNameProvider, IPackageVariableResolver packageVariableResolver,
      Func<Task<string>, string, Action<string>, INotifyTaskCompletion<string>> createNotifyTaskCompletion)
    {
      this.createNotifyTaskCompletion = createNotifyTaskCompletion;
      this.packageVariableResolver = packageVariableResolver;
      this.definitionsNameProvider = definitionsNameProvider;
      this.localizationService = localizationService;
    }

    /// <summary>
    /// The origin flag is passed through to GetPackageChannelModelAsync; the task yields an empty
    /// string when no package channel is found.
    /// </summary>
    public Task<string> Create(IChannelModel channelModel, Action<string> setValue, bool origin, IWeakEventListenerHost host)
    {
      var namedEntity = new NotifyTaskCompletion<string>(LoadPackageChannelName(channelModel, origin), channelModel.EntityName, setValue);
      return namedEntity.Task;
    }

    /// <summary>
    /// The loader is set up fluently before Register, because Register reads the channel model and
    /// callback stored by the earlier calls.
    /// </summary>
    public ILocalizationOriginsLoader CreateAndCheckOrigin(IChannelModel channelModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      var loader = new LocalizationOriginsLoader(this);
      loader
        .Load(channelModel)
        .OnLoadedAndNameChangedUpdate(setValue)
        .Register(host);

      return loader;
    }

    /// <summary>
    /// Starts two independent loads for the same channel: origin true for the package's original
    /// name, false for its localized default.
    /// </summary>
    public void Create(IChannelModel channelModel, Action<string> setOrigin, Action<string> setLocalizedDefaultValue, IWeakEventListenerHost host)
    {
      Create(channelModel, setOrigin, true, host);
      Create(channelModel, setLocalizedDefaultValue, false, host);
    }

    /// <summary>
    /// Chooses which name to show for a channel.
    /// </summary>
    public string GetLocalizedValueOrEntityName(IChannelModel channelModel, string originDefaultName, string localizedDefaultName)
    {
      // Ordinal comparison, so case matters. Example: entity "Channel 1", origin "Channel 1",
      // localized "Kanal 1" gives "Kanal 1"; if localized is blank it gives "Channel 1"; if the
      // entity was renamed to "Kitchen" it gives "Kitchen".
      if (channelModel.EntityName.Equals(originDefaultName, StringComparison.Ordinal))
      {
        if (!string.IsNullOrWhiteSpace(localizedDefaultName))
        {
          return localizedDefaultName;
        }

        return channelModel.EntityName;
      }

      return channelModel.EntityName;
    }

    /// <summary>
    /// The text extracted from the type URN is both the starting name and the fallback used when no
    /// package model is found.
    /// </summary>
    public void Create(IComponentModelBase componentModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      createNotifyTaskCompletion(LoadTypeNameAsync(componentModel), definitionsNameProvider.ExtractTextFromUrn(componentModel.TypeUrn), setValue);
    }

    public Task<string> Create(IAlarmComponentModel alarmComponentModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      var notifyTaskCompletion = createNotifyTaskCompletion(LoadTypeNameAsync(alarmComponentModel), definitionsNameProvider.ExtractTextFromUrn(alarmComponentModel.TypeUrn), setValue);
      return notifyTaskCompletion.Task;
    }

    public void Create(IChannelModel channelModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      createNotifyTaskCompletion(LoadTypeNameAsync(channelModel), definitionsNameProvider.ExtractTextFromUrn(channelModel.TypeUrn), setValue);
    }
    public void Create(IDataPointModel dataPointModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      createNotifyTaskCompletion(LoadTypeNameAsync(dataPointModel), definitionsNameProvider.ExtractTextFromUrn(dataPointModel.Urn), setValue);
    }

    public void Create(IChannelRefModel channelRefModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      createNotifyTaskCompletion(LoadTypeNameAsync(channelRefModel), definitionsNameProvider.ExtractTextFromUrn(channelRefModel.TypeUrn), setValue);
    }

    /// <summary>
    /// Looks up the name for an explicit URN rather than the data point's own Urn.
    /// </summary>
    public void Create(string urn, IDataPointModel dataPointModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      new NotifyTaskCompletion<string>(LoadTypeNameFromUrnAsync(dataPointModel, urn), definitionsNameProvider.ExtractTextFromUrn(urn), setValue);
    }

    /// <summary>
    /// Uses the data point's URN text as the starting value, but the loaded value falls back to its
    /// entity name instead.
    /// </summary>
    public void CreateKnxDataPointInfo(IDataPointInfo dataPointModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      new NotifyTaskCompletion<string>(LoadDataPointTypeNameAsync(dataPointModel), definitionsNameProvider.ExtractTextFromUrn(dataPointModel.Urn), setValue);
    }

    /// <summary>
    /// Uses the current FullName as both the starting value and the fallback when no localized
    /// value exists.
    /// </summary>
    public void Create(IPackageFunctionChannelModel functionChannelModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      new NotifyTaskCompletion<string>(
        LoadLocalizedPropertyAsync(functionChannelModel, m => m.FullName, functionChannelModel.FullName),
        functionChannelModel.FullName,
        setValue);
    }
    public void CreateGroupName(IPackageFunctionChannelModel functionChannelModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      new NotifyTaskCompletion<string>(
        LoadLocalizedPropertyAsync(functionChannelModel, model => model.GroupName, functionChannelModel.GroupName),
        functionChannelModel.GroupName,
        setValue);
    }

    public Task<string> Create(IPackageAlarmComponentModel packageAlarmComponentModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      var notifyTaskCompletion = new NotifyTaskCompletion<string>(
        LoadLocalizedPropertyAsync(packageAlarmComponentModel, m => m.Name, packageAlarmComponentModel.Name),
        packageAlarmComponentModel.Name,
        setValue);

      return notifyTaskCompletion.Task;
    }

    public void Create(IFunctionModel functionModel, Action<string> setValue, IWeakEventListenerHost host)
    {
      var namedEntity = new NotifyTaskCompletion<string>(LoadFunctionTypeAsync(functionModel), functionModel.FullName, setValue);
    }

    /// <summary>
    /// Starts from the data point's entity name and replaces it with the channel-specific
    /// definition name when one exists.
    /// </summary>
    public void Create(IChannelModel channelModel, IDataPointModel datapoint, Action<string> setValue, IWeakEventListenerHost host)
    {
      createNotifyTaskCompletion(LoadChannelDataPointName(channelModel, datapoint), datapoint.EntityName, setValue);
    }

    /// <summary>
    /// Resolves a function's name from the package channel whose Id equals the function's
    /// ChannelTypeId.
    /// </summary>
    private async Task<string> LoadFunctionTypeAsync(IFunctionModel functionModel)
    {
      var packageFunctionModel = await localizationService.GetPackageFunctionModelAsync(functionModel);
      // The null-conditional operator skips the whole Channels query when no package function
      // model is returned.
      var packageFunctionChannelModel = packageFunctionModel?.Channels
        .OfType<IPackageFunctionChannelModel>().
        FirstOrDefault(c => c.Id.Equals(functionModel.ChannelTypeId));

      // A missing channel, a null name and an empty name all fall back to the function's own
      // FullName.
      if (!string.IsNullOrEmpty(packageFunctionChannelModel?.FullName))
      {
        return packageFunctionChannelModel.FullName;
      }

      return functionModel.FullName;
    }

    /// <summary>
    /// Returns the fallback when the localized value is null or equal to the type's default.
    /// </summary>
    private async Task<TReturnValue> LoadLocalizedPropertyAsync<TReturnValue>(IPackageFunctionChannelModel functionChannelModel, Func<IPackageFunctionChannelModel, TReturnValue> getLocalizedPropertyValue,
      TReturnValue fallback)
    {
      var value = await localizationService.GetPackageFunctionChannelPropertyAsync(functionChannelModel, getLocalizedPropertyValue);
      if (value is null)
      {
        return fallback;
      }

      // For strings the default is null, so this only matters for value types; for example, an int
      // result of 0 is replaced by the fallback.
      return !value.Equals(default(TReturnValue)) ? value : fallback;
    }

    private async Task<TReturnValue> LoadLocalizedPropertyAsync<TReturnValue>(IPackageAlarmComponentModel packageAlarmComponentModel,
      Func<IPackageAlarmComponentModel, TReturnValue> getLocalizedPropertyValue, TReturnValue fallback)
    {
      var value = await localizationService.GetPackageAlarmComponentPropertyAsync(packageAlarmComponentModel, getLocalizedPropertyValue);
      if (value is null)
      {
        return fallback;
      }

      return !value.Equals(default(TReturnValue)) ? value : fallback;
    }

    private async Task<string> LoadPackageChannelName(IChannelModel model, bool origin)
    {
      var value = await localizationService.GetPackageChannelModelAsync(model, origin);
      // Unlike the type-name loaders, this returns an empty string instead of URN text when no
      // package channel exists.
      return value?.Name ?? string.Empty;
    }

    private async Task<string> LoadTypeNameAsync(IComponentModelBase model)
    {
      // Subcomponents are looked up through their own service call; the cast gives both branches
      // of the conditional a common type.
      var packageModelBase = model is ISubComponentModel subComponentModelBase
        ? (IPackageComponentModelBase)await localizationService.GetPackageSubComponentModelAsync(subComponentModelBase)
        : await localizationService.GetPackageComponentModelAsync(model);
      return packageModelBase?.Name ?? definitionsNameProvider.ExtractTextFromUrn(model.TypeUrn);
    }

    private async Task<string> LoadTypeNameAsync(IAlarmComponentModel model)
    {
      var packageModelBase = await localizationService.GetPackageAlarmComponentModelAsync(model);
      return packageModelBase?.Name ?? definitionsNameProvider.ExtractTextFromUrn(model.TypeUrn);
    }

    /// <summary>
    /// Queries with origin false, the same lookup used for the localized default name.
    /// </summary>
    private async Task<string> LoadTypeNameAsync(IChannelModel model)
    {
      var packageModelBase = await localizationService.GetPackageChannelModelAsync(model, false);
      var value = packageModelBase?.Name ?? definitionsNameProvider.ExtractTextFromUrn(model.TypeUrn);
      // The package name may be a template; the channel's entity name is fed into any variable it
      // contains.
      return EvaluatePropertyVariable(value, model.EntityName);
    }

    private async Task<string> LoadTypeNameAsync(IChannelRefModel model)
    {
      var packageChannelRefModel = await localizationService.GetPackageChannelRefModelAsync(model);
      return packageChannelRefModel?.Name ?? definitionsNameProvider.ExtractTextFromUrn(model.TypeUrn);
    }

    private async Task<string> LoadTypeNameAsync(IDataPointModel model)
    {
      var value = await definitionsNameProvider.GetLocalizedDataPointNameAsync(model.Urn, model);
      return value ?? definitionsNameProvider.ExtractTextFromUrn(model.Urn);
    }

    private async Task<string> LoadTypeNameFromUrnAsync(IDataPointModel model, string urn)
    {
      var value = await definitionsNameProvider.GetLocalizedDataPointNameAsync(urn, model);
      return value ?? definitionsNameProvider.ExtractTextFromUrn(urn);
    }

    /// <summary>
    /// With a null model the query runs on an empty URN, and if that yields null the result is an
    /// empty string.
    /// </summary>
    private async Task<string> LoadDataPointTypeNameAsync(IDataPointInfo dataPointModel = null)
    {
      var value = await definitionsNameProvider.GetLocalizedDataPointNameAsync(dataPointModel?.Urn ?? string.Empty, dataPointModel);
      return value ?? dataPointModel?.EntityName ?? string.Empty;
    }

    private async Task<string> LoadChannelDataPointName(IChannelModel channelModel, IDataPointModel dataPointModel)
    {
      var channelDataPointDefinition = await localizationService.GetPackageChannelDataPointDefinitionAsync(channelModel, dataPointModel);
      return channelDataPointDefinition?.Name ?? dataPointModel.EntityName;
    }

    /// <summary>
    /// Returns the template unchanged unless the resolver reports that it contains a variable.
    /// </summary>
    private string EvaluatePropertyVariable(string template, string value)
    {
      if (!packageVariableResolver.TemplateContainsVariable(template))
      {
        return template;
      }

      return packageVariableResolver.SynchronizeTemplateWithVariable(template, value);
    }
  }
}
