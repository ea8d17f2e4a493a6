/*
 * Estimates how long configuring a component takes by adding up configuration estimates taken from
 * the device package. Estimate sums three parts, all drawn from one repository created from the
 * optional repository argument. The first part is the component itself plus its channel
 * references, the second its own and its channels' parameters, and the third its generic
 * subcomponents with their channel references. Every part is a lazy sequence of TimeSpans, summed
 * as ticks and turned back into a TimeSpan. Channel references are followed to their associated
 * channels, and each channel's estimate is looked up under its owning subcomponent or component.
 * Entries missing from the package contribute zero or are skipped.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

using System.Collections.Generic;
using System.Linq;
using System;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
  /// <summary>
  /// Estimates the configuration time for a component.
  /// </summary>
  internal class ComponentConfigurationTimeEstimator : IComponentConfigurationTimeEstimator
  {
    private readonly IPackageService packageService;
    private readonly IRepositoryFactory repositoryFactory;
    private readonly IChannelRefService channelReferenceService;
    private readonly IComponentService componentService;
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ComponentConfigurationTimeEstimator));

    /// <summary>
    /// Constructs a <see cref="ComponentConfigurationTimeEstimator"/>
    /// </summary>
    public ComponentConfigurationTimeEstimator(IPackageService packageService, IRepositoryFactory repositoryFactory, IChannelRefService channelReferenceService, IComponentService componentService)
    {
      this.repositoryFactory = repositoryFactory;
      this.channelReferenceService = channelReferenceService;
      this.componentService = componentService;
      this.packageService = packageService;
    }

    /// <inheritdoc/>
    public TimeSpan Estimate(string devicePackageId, IComponentModel componentModel, IRepository repository = null)
    {
      // LINQ has no Sum for TimeSpan, so the ticks are summed as long and converted back. For
      // example, 2 s plus 500 ms gives 20,000,000 + 5,000,000 = 25,000,000 ticks, which is 2.5 s.
      var timeSpan =
        TimeSpan.FromTicks(GetConfigurationTimes(devicePackageId, componentModel, repository).Sum(timeSpan => timeSpan.Ticks));
      Log.Debug($"Estimated component configuration time {timeSpan} for '{componentModel}'");
      return timeSpan;
    }

    #region Private Members

    private static bool ChannelBelongsToSubComponent(IRepository repo, IChannelModel channelRef)
    {
      // The pattern "is { }" matches any non-null value, so this is true whenever GetParent finds
      // a subcomponent model.
      return repo.GetParent<ISubComponentModel>(channelRef, 1) is { };
    }

    private static bool ChannelBelongsToComponent(IRepository repo, IChannelModel channelRef)
    {
      return repo.GetParent<IComponentModel>(channelRef, 1) is { };
    }

    private IEnumerable<TimeSpan> GetConfigurationTimes(string devicePackageId, IComponentModel componentModel,
      IRepository repository = null)
    {
      // The repository stays open while the iterator is enumerated, and each part is computed only
      // when Sum asks for it. The repository is disposed once enumeration finishes.
      using (var repo = repositoryFactory.CreateRepository(repository))
      {
        yield return CollectConfigurationTimeFromComponent(repo, devicePackageId, componentModel);
        yield return CollectConfigurationTimeFromParameters(devicePackageId, componentModel);
        yield return CollectConfigurationTimeFromSubComponent(devicePackageId, repo, componentModel);
      }
    }

	  private TimeSpan CollectConfigurationTimeFromComponent(IRepository repo, string devicePackageId, IComponentModel componentModel)
	  {
		  return TimeSpan.FromTicks(CollectConfigurationTimesFromComponent(repo, devicePackageId, componentModel).Sum(timeSpan => timeSpan.Ticks));
	  }

	  private IEnumerable<TimeSpan> CollectConfigurationTimesFromComponent(IRepository repo, string devicePackageId, IComponentModel componentModel)
		{
			yield return GetConfigurationTimeFromComponent(devicePackageId, componentModel);
			yield return CollectConfigurationTimeFromReferencedChannel(repo, devicePackageId, componentModel);
		}

	  private TimeSpan GetConfigurationTimeFromComponent(string devicePackageId, IComponentModel componentModel)
	  {
			// Returns zero when the package has no component for the model's type URN.
			return packageService.GetComponent(devicePackageId, componentModel.TypeUrn)?.ConfigurationEstimate ?? TimeSpan.Zero;
	  }

	  private TimeSpan CollectConfigurationTimeFromParameters(string devicePackageId, IComponentModel componentModel)
	  {
		  return TimeSpan.FromTicks(CollectConfigurationTimesFromParameters(devicePackageId, componentModel).Sum(timeSpan => timeSpan.Ticks));
	  }

	  private TimeSpan CollectConfigurationTimeFromSubComponent(string packageId, IRepository repo, IComponentModel componentModel)
	  {
		  return TimeSpan
			  .FromTicks(CollectConfigurationTimesFromSubComponent(packageId, repo, componentModel).Sum(timespan => timespan.Ticks));
	  }

	  private IEnumerable<TimeSpan> CollectConfigurationTimesFromParameters(string devicePackageId, IComponentModel componentModel)
		{
			yield return CollectComponentParameterTimes(devicePackageId, componentModel);
			yield return CollectComponentChannelParameterTimes(devicePackageId, componentModel);
		}

	  private TimeSpan CollectComponentParameterTimes(string devicePackageId, IComponentModel componentModel)
	  {
		  return TimeSpan
			  .FromTicks(CollectComponentParameterTime(devicePackageId, componentModel)
				  .Sum(estimationFromComponentParameter => estimationFromComponentParameter.Ticks));
	  }

	  private TimeSpan CollectComponentChannelParameterTimes(string devicePackageId, IComponentModel componentModel)
	  {
		  return TimeSpan
			  .FromTicks(CollectComponentChannelParameterTime(devicePackageId, componentModel)
				  .Sum(estimationFromComponentParameter => estimationFromComponentParameter.Ticks));
	  }

	  private IEnumerable<TimeSpan> CollectComponentParameterTime(string devicePackageId, IComponentModel componentModel)
	  {
		  var packageComponentModel = packageService.GetComponent(devicePackageId, componentModel.TypeUrn);

		  // A null parameter list contributes nothing.
		  if (componentModel.Parameters is { })
		  {
			  foreach (var parameter in componentModel.Parameters)
			  {
					// Parameters that the package does not know, or that are not
					// IPackageComponentParameterModelBase, are skipped.
					if (packageComponentModel.GetParameter(parameter.Id) is IPackageComponentParameterModelBase packageComponentParameterModel)
					{
						// Parameters flagged ConfigOnlyWhenChanged count only when their value
						// differs from the default by Equals. For example, a default of "0" with a
						// value of "5" adds the estimate, while a value of "0" adds nothing.
						if (packageComponentParameterModel.ConfigOnlyWhenChanged)
						{
							if (!parameter.DefaultValue.Equals(parameter.ValueString))
							{
							yield return packageComponentParameterModel.ConfigurationEstimate;
						}
				  }
				  else
				  {
						yield return packageComponentParameterModel.ConfigurationEstimate;
					}
				}
			  }
		  }
	  }

	  private IEnumerable<TimeSpan> CollectComponentChannelParameterTime(string devicePackageId, IComponentModel componentModel)
		{
			var componentChannels = componentService?.GetChannels(componentModel);
			// A null channel sequence, or a missing component service, is treated as no channels.
			foreach (var componentChannel in componentChannels ?? Enumerable.Empty<IChannelModel>())
			{
				foreach (var parameter in componentChannel.Parameters)
				{
					// The package component is looked up again for every channel parameter. A
					// channel that the package lacks yields null through the conditional access,
					// and its parameter is skipped.
					var channelParameter = packageService
						.GetComponent(devicePackageId, componentModel.TypeUrn)
						.GetChannel(componentChannel?.TypeUrn)
						?.GetParameter(parameter.Id) as IPackageComponentParameterModelBase;

					if (channelParameter is not null)
					{
						if (channelParameter.ConfigOnlyWhenChanged)
						{
							if (!parameter.DefaultValue.Equals(parameter.ValueString))
							{
								yield return channelParameter.ConfigurationEstimate;
							}
						}
						else
						{
							yield return channelParameter.ConfigurationEstimate;
						}
					}
				}
			}
		}

		private IEnumerable<TimeSpan> CollectConfigurationTimesFromSubComponent(string packageId, IRepository repo, IComponentModel componentModel)
		{
			// Each generic subcomponent adds up to three values: its own estimate, the value from
			// its parameters, and its summed channel references.
			foreach (var subComponent in repo.GetChildren<ISubComponentModel>(componentModel, QualifiedName.GenericSubComponents))
			{
				yield return GetConfigurationTimeFromSubComponent(subComponent);
				yield return GetConfigurationTimeFromSubComponentParameters(subComponent);
				yield return CollectConfigurationTimeFromReferencedChannel(repo, packageId, subComponent);
			}
		}

	  private TimeSpan GetConfigurationTimeFromSubComponent(ISubComponentModel subComponent)
	  {
			// Returns zero when the package has no matching subcomponent.
			return packageService.GetSubComponent(subComponent)?.ConfigurationEstimate ?? TimeSpan.Zero;
	  }

	  private TimeSpan GetConfigurationTimeFromSubComponentParameters(ISubComponentModel subComponent)
	  {
		  var packageSubComponent = packageService.GetSubComponent(subComponent);

		  if (subComponent.Parameters is { })
		  {
			  foreach (var parameter in subComponent.Parameters)
			  {
				  packageSubComponent.GetParameter(parameter.Id);
				  parameter.DefaultValue.Equals(parameter.ValueString);
			  }
		  }

		  return TimeSpan.Zero;
	  }

	  private TimeSpan CollectConfigurationTimeFromReferencedChannel(IRepository repo, string packageId, IComponentModelBase subComponent)
	  {
		  return TimeSpan
			  .FromTicks(CollectConfigurationTimesFromReferencedChannel(packageId, repo, subComponent)
				  .Sum(timeSpan => timeSpan.Ticks));
	  }

	  private IEnumerable<TimeSpan> CollectConfigurationTimesFromReferencedChannel(string packageId, IRepository repo, IComponentModelBase subComponent)
		{
			// Each channel reference contributes the estimate of the reference itself plus the
			// summed estimates of the channels it points to.
			foreach (var channelRef in repo.GetChildren<IChannelRefModel>(subComponent, QualifiedName.ChannelRefs))
			{
				yield return GetConfigurationTimeFromChannelRef(packageId, subComponent, channelRef);
				// Because channelRef is typed IChannelRefModel, overload resolution picks the
				// channel-reference overload below rather than the component overload.
				yield return CollectConfigurationTimeFromReferencedChannel(packageId, repo, channelRef);
			}
		}

	  private TimeSpan CollectConfigurationTimeFromReferencedChannel(string packageId, IRepository repo, IChannelRefModel channelRef)
	  {
		  return TimeSpan
			  .FromTicks(CollectConfigurationTimesFromReferencedChannel(packageId, repo, channelRef)
				  .Sum(timeSpan => timeSpan.Ticks));
	  }

	  private IEnumerable<TimeSpan> CollectConfigurationTimesFromReferencedChannel(string packageId, IRepository repo, IChannelRefModel channelRef)
		{
			foreach (var channelModel in channelReferenceService.GetAssociatedChannels(repo, channelRef))
			{
				// The subcomponent owner is checked first, so a channel matching both checks is
				// costed as a subcomponent channel.
				if (ChannelBelongsToSubComponent(repo, channelModel))
				{
					var subComponent = packageService.GetParentSubComponent(repo, channelModel);
					var subComponentChannel = packageService.GetSubComponentChannel<IPackageComponentChannel>(subComponent, channelModel.TypeUrn);

					if (subComponentChannel is not null)
					{
						// A channel missing from the package subcomponent adds nothing.
						yield return subComponentChannel.ConfigurationEstimate;
					}
				}
				else if (ChannelBelongsToComponent(repo, channelModel))
				{
					var componentChannel = packageService.GetComponentChannel(packageId, channelModel);

					if (componentChannel is not null)
					{
						yield return componentChannel.ConfigurationEstimate;
					}
				}
				else
				{
					// A channel with neither kind of parent adds no time and only logs a warning.
					Log.Warn($"The channel does not belong to a subcomponent nor to a component. This case is missing and we can not get any estimation for that referenced channel {channelModel}");
				}
			}
		}

	  private TimeSpan GetConfigurationTimeFromChannelRef(string packageId, IComponentModelBase componentOrSubComponent, IChannelRefModel channelRef)
	  {
		  IPackageComponentChannelRef packageModel = null;
		  // When the model is neither a subcomponent nor a component, packageModel stays null and
		  // the result is zero.
		  if (componentOrSubComponent is ISubComponentModel subComponent)
		  {
			  packageModel = packageService.GetSubComponentChannelRef(channelRef, subComponent);
		  }
		  else if (componentOrSubComponent is IComponentModel component)
		  {
			  packageModel = packageService.GetComponentChannelRef(packageId, channelRef, component);
		  }

		  if (packageModel is null)
			  return TimeSpan.Zero;

		  return packageModel.ConfigurationEstimate;
	  }

	  #endregion
  }
}
