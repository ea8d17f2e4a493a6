/*
 * Works out a channel's display name and icon id from the rule strings of the package feature
 * channel whose name matches the channel's logical name. When no such feature channel exists, it
 * falls back to the channel's own EntityName and IconId. Each rule is tested against static sets
 * of regex placeholders. Every matching placeholder first registers observers on the parent device
 * or associated function, then has its current value substituted into the rule. The observers
 * later call back into the update path, which opens a fresh repository from the stored factory
 * because the constructor's repository is disposed once construction ends.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    public class DisplayNameAndIconProvider : NotifyBindableBase, IDisplayNameAndIconProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DisplayNameAndIconProvider));
        /// <summary>
        /// Fallback display name, the channel's own EntityName. It is used when no feature channel
        /// matches, when the rule is blank, or when the parent device or function cannot be found.
        /// </summary>
        private static readonly Func<IChannelModel, string> GetDefaultDisplayName = channel => channel.EntityName;

        /// <summary>
        /// Fallback icon id, the channel's own IconId, used in the same cases as the display-name
        /// fallback.
        /// </summary>
        private static readonly Func<IChannelModel, string> GetDefaultIconId =
            channel => channel.IconId;

        private readonly IChannelModel channelModel;
        /// <summary>
        /// Stays null when no matching feature channel definition was found; in that case none of
        /// the rule-based initializers run.
        /// </summary>
        private readonly IPackageFeaturedChannel featureChannel;

        public DisplayNameAndIconProvider(IChannelModel deviceChannel, ILocalizationService localizationService,
            IAvailableDevicePackageCollection availableDevicePackageCollection,
            IRepositoryFactory repositoryFactory, IDeviceIconReceiver deviceIconReceiver)
        {
            channelModel = deviceChannel;
            // Both the icon receiver and the repository factory are stored before rule evaluation
            // because the update path reads them from the instance rather than from constructor
            // arguments.
            DeviceIconReceiver = deviceIconReceiver;
            RepositoryFactory = repositoryFactory;
            // This repository lives only for the constructor; later updates triggered by observers
            // create their own through RepositoryFactory.
            using (var repository = repositoryFactory.CreateRepository())
            {
                var featureChannel = GetFeatureChannel(deviceChannel, localizationService,
                    availableDevicePackageCollection,
                    repository);
                if (featureChannel != null)
                {
                    // Must be assigned before the two initializers, which read the display-name
                    // and icon rules through the instance.
                    this.featureChannel = featureChannel;

                    InitializeDisplayName(this, repository, repositoryFactory);
                    InitializeIconProvider(this, repository, repositoryFactory);
                }
                else
                {
                    DisplayName = GetDefaultDisplayName(deviceChannel);
                    IconId = GetDefaultIconId(deviceChannel);
                }
            }
        }

        public string DisplayName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string IconId
        {
            get => Get<string>();
            private set => Set(value);
        }

        public IDeviceIconReceiver DeviceIconReceiver
        {
            get => Get<IDeviceIconReceiver>();
            private set => Set(value);
        }

        public IRepositoryFactory RepositoryFactory
        {
            get => Get<IRepositoryFactory>();
            private set => Set(value);
        }

        private static IPackageFeaturedChannel GetFeatureChannel(IChannelModel deviceChannel,
            ILocalizationService localizationService,
            IAvailableDevicePackageCollection availableDevicePackageCollection, IRepository repository)
        {
            // Package id comes from the channel's parent physical device; without a parent or
            // package id the search is skipped and only the debug message is logged.
            var packageId = repository.GetParent<IPhysicalDeviceModel>(deviceChannel)?.PackageId;

            if (packageId != null)
            {
                // Waits synchronously on the localized package model; if that yields null, the
                // model is taken from the available package collection by the same id.
                var packageDeviceModel = localizationService.GetPackageDeviceModelAsync(packageId).Result ??
                                         availableDevicePackageCollection[packageId];

                var crossDeviceFeatures = packageDeviceModel?.CrossDeviceFeatures;

                // Walks provided features and their featured channels in order and returns the
                // first one whose non-empty Name equals LogicalName with a case-sensitive ordinal
                // comparison, so "Ch1" matches "Ch1" but not "ch1".
                if (crossDeviceFeatures != null)
                    foreach (var providedFeature in crossDeviceFeatures.DeviceFeatures.ProvidedFeatures)
                    foreach (var featureChannel in providedFeature.FeaturedChannels)
                        if (!string.IsNullOrEmpty(featureChannel.Name) &&
                            featureChannel.Name.Equals(deviceChannel.LogicalName))
                            return featureChannel;
            }

            // Reached when there is no parent device, package id, package model, cross-device
            // features or name match.
            Log.Debug($"Failed to find matching feature channel definition for '{deviceChannel.LogicalName}'.");
            return null;
        }

        private static void InitializeDisplayName(DisplayNameAndIconProvider viewModel, IRepository repository,
            IRepositoryFactory repositoryFactory)
        {
            InitializeProperty(viewModel.featureChannel.DisplayNameRule, displayName => viewModel.DisplayName = displayName,
                () => GetDefaultDisplayName(viewModel.channelModel), viewModel, repository,
                DisplayNameEvaluations);
        }

        private static void InitializeIconProvider(DisplayNameAndIconProvider viewModel, IRepository repository,
            IRepositoryFactory repositoryFactory)
        {
            InitializeProperty(viewModel.featureChannel.IconProviderRule, iconId => viewModel.IconId = iconId,
                () => GetDefaultIconId(viewModel.channelModel), viewModel, repository,
                IconProviderEvaluations);
        }

        /// <summary>
        /// A blank or whitespace rule sets the default directly. For any other rule, each
        /// evaluation whose pattern occurs in the rule registers its observers and then triggers a
        /// full update pass over all evaluations. A non-blank rule matching no placeholder leaves
        /// the property unassigned here.
        /// </summary>
        private static void InitializeProperty(string rule, Action<string> setValue, Func<string> getDefault,
            DisplayNameAndIconProvider viewModel, IRepository repository, params Evaluation[] evaluations)
        {
            if (!string.IsNullOrWhiteSpace(rule))
            {
                foreach (var evaluation in evaluations)
                    if (evaluation.Expression.IsMatch(rule))
                    {
                        // With two matching placeholders, Observe runs twice and the update pass
                        // also runs twice, once after each registration.
                        evaluation.Observe(viewModel, repository);

                        UpdateProperty(rule, setValue, viewModel, evaluations);
                    }
            }
            else
            {
                setValue(getDefault());
            }
        }

        /// <summary>
        /// Target of the EntityName observers; recomputes only the display name, using a newly
        /// created repository.
        /// </summary>
        private static void UpdateDisplayName(DisplayNameAndIconProvider viewModel)
        {
            UpdateProperty(viewModel.featureChannel.DisplayNameRule, displayName => viewModel.DisplayName = displayName,
                viewModel, DisplayNameEvaluations);
        }

        /// <summary>
        /// Target of the function IconId observer; recomputes only the icon id.
        /// </summary>
        private static void UpdateIconProvider(DisplayNameAndIconProvider viewModel)
        {
            UpdateProperty(viewModel.featureChannel.IconProviderRule, iconId => viewModel.IconId = iconId, viewModel,
                IconProviderEvaluations);
        }

        /// <summary>
        /// Each matching evaluation's replacement is substituted into the unmodified rule and
        /// assigned, so when several placeholders match, the value from the last one in array order
        /// remains. Example: rule "{$DeviceEntityName} Out" with device EntityName "Pump" becomes
        /// "Pump Out".
        /// </summary>
        private static void UpdateProperty(string rule, Action<string> setValue, DisplayNameAndIconProvider viewModel,
            params Evaluation[] evaluations)
        {
            using (var repository = viewModel.RepositoryFactory.CreateRepository())
            {
                foreach (var evaluation in evaluations)
                    if (evaluation.Expression.IsMatch(rule))
                    {
                        var replacement = evaluation.Update(viewModel, repository);
                        // A null replacement leaves the property at its previous value.
                        if (replacement != null) setValue(evaluation.Expression.Replace(rule, replacement));
                    }
            }
        }

        /// <summary>
        /// Static and shared by every instance; the lambdas receive the view model as an argument,
        /// so they hold no per-instance state.
        /// </summary>
        private static readonly Evaluation[] DisplayNameEvaluations =
        {
            new Evaluation
            {
                Expression = new Regex(@"\{\$DeviceEntityName\}"),
                Observe = (viewModel, repository) =>
                {
                    // Watches the parent device's EntityName so a rename recomputes the display
                    // name; without a parent no observer is registered.
                    var deviceModel = repository.GetParent<IPhysicalDeviceModel>(viewModel.channelModel);
                    if (deviceModel != null)
                        PropertyObserverFactory.CreateStatic(deviceModel, nameof(IPhysicalDeviceModel.EntityName),
                            _ => UpdateDisplayName(viewModel), false).Register(viewModel);
                },
                Update = (viewModel, repository) =>
                {
                    // Falls back to the channel's EntityName when the parent device is missing at
                    // update time.
                    var deviceModel = repository.GetParent<IPhysicalDeviceModel>(viewModel.channelModel);
                    return deviceModel == null
                        ? GetDefaultDisplayName(viewModel.channelModel)
                        : deviceModel.EntityName;
                }
            },
            new Evaluation
            {
                Expression = new Regex(@"\{\$FunctionEntityName\}"),
                Observe = (viewModel, repository) =>
                {
                    // SingleOrDefault gives null when no function is associated and throws
                    // InvalidOperationException when more than one is.
                    var functionModel = repository
                        .GetAssociatedEntities<IFunctionModel>(viewModel.channelModel,
                            QualifiedName.ChannelViewsToChannels)
                        ?.SingleOrDefault();
                    if (functionModel != null)
                        PropertyObserverFactory.CreateStatic(functionModel, nameof(IFunctionModel.EntityName),
                            _ => UpdateDisplayName(viewModel), false).Register(viewModel);
                },
                Update = (viewModel, repository) =>
                {
                    var functionModel = repository.GetAssociatedEntities<IFunctionModel>(viewModel.channelModel,
                        QualifiedName.ChannelViewsToChannels)?.SingleOrDefault();
                    // Falls back to the channel's EntityName when no single function is
                    // associated.
                    return functionModel == null ? GetDefaultDisplayName(viewModel.channelModel) : functionModel.EntityName;
                }
            }
        };

        private static readonly Evaluation[] IconProviderEvaluations =
        {
            new Evaluation
            {
                // Any digit run counts as a literal icon id: Update returns the whole rule, so
                // rule "42" yields "42". Observe is empty because nothing can change it.
                Expression = new Regex(@"\d+"),
                Observe = (viewModel, repository) => { },
                Update = (viewModel, repository) => viewModel.featureChannel.IconProviderRule
            },
            new Evaluation
            {
                Expression = new Regex(@"\{\$DeviceIcon\}"),
                Observe = (viewModel, repository) => { },
                Update = (viewModel, repository) =>
                {
                    // The icon comes from the parent device's Type. No observer is registered, so
                    // it is recomputed only when another update pass runs.
                    var deviceType = repository.GetParent<IPhysicalDeviceModel>(viewModel.channelModel)?.Type;
                    if (deviceType != null) return viewModel.DeviceIconReceiver.GetDeviceIconId(deviceType);

                    Log.Debug("The parent device was not found.");
                    // Fixed fallback icon id returned when the parent device or its type is
                    // missing.
                    return "327";
                }
            },
            new Evaluation
            {
                Expression = new Regex(@"\{\$FunctionIcon\}"),
                Observe = (viewModel, repository) =>
                {
                    // Watches the associated function's IconId so a change recomputes the icon.
                    var functionModel = repository
                        .GetAssociatedEntities<IFunctionModel>(viewModel.channelModel,
                            QualifiedName.ChannelViewsToChannels)
                        ?.SingleOrDefault();
                    if (functionModel != null)
                        PropertyObserverFactory.CreateStatic(functionModel, nameof(IFunctionModel.IconId),
                            _ => UpdateIconProvider(viewModel), false).Register(viewModel);
                },
                Update = (viewModel, repository) =>
                {
                    var functionModel = repository.GetAssociatedEntities<IFunctionModel>(viewModel.channelModel,
                        QualifiedName.ChannelViewsToChannels)?.SingleOrDefault();
                    // Falls back to the channel's IconId when no single function is associated.
                    return functionModel == null ? GetDefaultIconId(viewModel.channelModel) : functionModel.IconId;
                }
            }
        };

        /// <summary>
        /// Pairs a placeholder pattern with Observe, which registers change observers once at
        /// initialization, and Update, which returns replacement text or null to leave the property
        /// untouched.
        /// </summary>
        private class Evaluation
        {
            public Regex Expression { get; set; }

            public Action<DisplayNameAndIconProvider, IRepository> Observe { get; set; }

            public Func<DisplayNameAndIconProvider, IRepository, string> Update { get; set; }
        }
    }
}
