/*
 * Manages the functional channels (timers, switch times, switch-time sets, scene sets, function
 * timers, function scenes) that sit under a physical device's first sub-device: finding free ones,
 * enabling, moving, disabling and resetting them, and editing their settings and data-point
 * references. Per-type behaviour is chosen through static dictionaries keyed by the channel
 * interface type, so each generic method looks up `typeof(T)` and casts inside the stored
 * delegate. Every mutating operation ends with `repository.Update`, and `Dispose` saves the
 * repository's changes under the history key before disposing it. A static focus buffer receives
 * the Id of whatever was last enabled or created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class FunctionalChannelService : IFunctionalChannelService, IDisposable
    {
        /// <summary>
        /// Type URNs stored on channel models; `ChannelUrns` maps each channel interface to one of
        /// these, and channels are told apart by comparing their `TypeUrn` against them.
        /// </summary>
        internal const string TimerChannelUrn = "de.selsatia.schema.channels.Timer";
        internal const string SwitchTimeChannelUrn = "de.selsatia.schema.channels.SwitchTime";
        internal const string SwitchTimeSetChannelUrn = "de.selsatia.schema.channels.SwitchTimeSet";
        internal const string SceneSetChannelUrn = "de.selsatia.schema.channels.SceneSet";
        internal const string FunctionTimerChannelUrn = "de.selsatia.schema.channels.FunctionTimer";
        internal const string FunctionSceneChannelUrn = "de.selsatia.schema.channels.FunctionScene";

        /// <summary>
        /// Copies the timer's name and the scalar settings of its single timer configuration onto
        /// the target; data points and the XML configuration are moved separately in
        /// `MoveChannelProperties`.
        /// </summary>
        private static readonly Action<ITimerModel, ITimerModel> CopyTimerProperties = (source, target) =>
        {
            target.EntityName = source.EntityName;
            target.TimerConfiguration.Name = source.TimerConfiguration.Name;
            target.TimerConfiguration.Enabled = source.TimerConfiguration.Enabled;
            target.TimerConfiguration.Type = source.TimerConfiguration.Type;
            target.TimerConfiguration.Recurrence = source.TimerConfiguration.Recurrence;
            target.TimerConfiguration.Validity = source.TimerConfiguration.Validity;
        };

        /// <summary>
        /// Returns a timer to its unconfigured state. The name is rebuilt from the resource
        /// template plus the logical-name suffix, and `Configuration` is replaced by an empty
        /// `&lt;Configuration&gt;` element rather than left null.
        /// </summary>
        private static readonly Action<ITimerModel> ResetTimerProperties = source =>
        {
            source.EntityName = string.Format(Selsatia.Sollemex.Resources.Resources.TemplateName4Timer, GetDefaultEntityName(source));
            source.TimerConfiguration.Name = string.Empty;
            source.TimerConfiguration.Enabled = false;
            source.TimerConfiguration.Type = null;
            source.TimerConfiguration.Recurrence = null;
            source.TimerConfiguration.Validity = null;
            source.Configuration = new System.Xml.Linq.XElement("Configuration");
            source.InputDataPoints.Clear();
            source.OutputDataPoints.Clear();
        };

        /// <summary>
        /// Appends the source's timer configurations to the target's collection; any entries
        /// already on the target stay.
        /// </summary>
        private static readonly Action<ISwitchTimeModel, ISwitchTimeModel> CopySwitchTimeProperties = (source, target) =>
        {
            target.EntityName = source.EntityName;
            source.TimerConfigurations.ForEach(target.TimerConfigurations.Add);
        };

        private static readonly Action<ISwitchTimeModel> ResetSwitchTimeProperties = source =>
        {
            // The suffix after the last hyphen of the logical name fills the template. For
            // "channel-4" it is "4"; a name with no hyphen gives index -1 + 1 = 0, so the whole
            // name is used.
            source.EntityName = string.Format(Selsatia.Sollemex.Resources.Resources.TemplateName4SwitchTime,
                source.LogicalName.Substring(source.LogicalName.LastIndexOf("-", StringComparison.Ordinal) + 1));
            source.TimerConfigurations.Clear();
            source.InputDataPoints.Clear();
            source.OutputDataPoints.Clear();
        };

        /// <summary>
        /// Scene data points are copied along with the settings so that each data point's per-index
        /// configurations still match the settings on the target.
        /// </summary>
        private static readonly Action<ISwitchTimeSetModel, ISwitchTimeSetModel> CopySwitchTimeSetProperties = (source, target) =>
        {
            target.EntityName = source.EntityName;
            source.TimerConfigurations.ForEach(target.TimerConfigurations.Add);
            source.SceneDataPoints.ForEach(target.SceneDataPoints.Add);
        };

        private static readonly Action<ISwitchTimeSetModel> ResetSwitchTimeSetProperties = source =>
        {
            source.EntityName = string.Format(Selsatia.Sollemex.Resources.Resources.TemplateName4SwitchTimeSet,
                source.LogicalName.Substring(source.LogicalName.LastIndexOf("-", StringComparison.Ordinal) + 1));
            source.TimerConfigurations.Clear();
            source.SceneDataPoints.Clear();
            source.InputDataPoints.Clear();
            source.OutputDataPoints.Clear();
        };

        private static readonly Action<ISceneSetModel, ISceneSetModel> CopySceneSetProperties = (source, target) =>
        {
            target.EntityName = source.EntityName;
            source.SceneConfigurations.ForEach(target.SceneConfigurations.Add);
            source.SceneDataPoints.ForEach(target.SceneDataPoints.Add);
        };

        private static readonly Action<ISceneSetModel> ResetSceneSetProperties = source =>
        {
            source.EntityName = string.Format(Selsatia.Sollemex.Resources.Resources.TemplateName4SceneSet,
                source.LogicalName.Substring(source.LogicalName.LastIndexOf("-", StringComparison.Ordinal) + 1));
            source.SceneConfigurations.Clear();
            source.SceneDataPoints.Clear();
            source.InputDataPoints.Clear();
            source.OutputDataPoints.Clear();
        };

        /// <summary>
        /// Maps each channel interface to its type URN. Lookups use `typeof(T)`, so T must be the
        /// interface itself; a concrete class as T, or a type not listed here, makes the indexer
        /// throw `KeyNotFoundException`.
        /// </summary>
        private static readonly IDictionary<Type, string> ChannelUrns = new Dictionary<Type, string>
        {
            { typeof (ITimerModel), TimerChannelUrn},
            { typeof (ISwitchTimeModel), SwitchTimeChannelUrn},
            { typeof (ISwitchTimeSetModel), SwitchTimeSetChannelUrn},
            { typeof (ISceneSetModel), SceneSetChannelUrn},
            { typeof (IFunctionTimerModel), FunctionTimerChannelUrn},
            { typeof (IFunctionSceneModel), FunctionSceneChannelUrn},
        };

        /// <summary>
        /// Work done after a channel is enabled. Only timers do anything: they get a timer
        /// configuration with index 1 named after the channel. The two function types have no entry
        /// here, so `EnableChannel&lt;T&gt;` for them throws on the lookup.
        /// </summary>
        private static readonly IDictionary<Type, Action<IChannelModel>> AdditionalCreationTasks = new Dictionary<Type, Action<IChannelModel>>()
        {
            { typeof(ITimerModel), item =>
            {
                ((ITimerModel) item).TimerConfiguration = CreateNewTimerConfiguration(1, ((ITimerModel) item).TimerConfiguration, ((ITimerModel) item).EntityName);
            } },
            { typeof(ISwitchTimeModel), item =>
            {
            } },
            { typeof(ISwitchTimeSetModel), item =>
            {
            } },
            { typeof(ISceneSetModel), item =>
            {
            } },
        };

        /// <summary>
        /// Type-specific copy used by `MoveChannel`; only the four listed types can be moved.
        /// </summary>
        private static readonly IDictionary<Type, Action<IChannelModel, IChannelModel>> CopyProperties = new Dictionary<Type, Action<IChannelModel, IChannelModel>>()
        {
            { typeof(ITimerModel), (source, target) => CopyTimerProperties((ITimerModel) source, (ITimerModel) target) },
            { typeof(ISwitchTimeModel), (source, target) => CopySwitchTimeProperties((ISwitchTimeModel) source, (ISwitchTimeModel) target) },
            { typeof(ISwitchTimeSetModel), (source, target) => CopySwitchTimeSetProperties((ISwitchTimeSetModel) source, (ISwitchTimeSetModel) target) },
            { typeof(ISceneSetModel), (source, target) => CopySceneSetProperties((ISceneSetModel) source, (ISceneSetModel) target) },
        };

        /// <summary>
        /// Type-specific reset used by `DisableChannel`, so only these four types can be disabled
        /// through it.
        /// </summary>
        private static readonly IDictionary<Type, Action<IChannelModel>> ResetProperties = new Dictionary<Type, Action<IChannelModel>>()
        {
            { typeof(ITimerModel), item => ResetTimerProperties((ITimerModel) item) },
            { typeof(ISwitchTimeModel), item => ResetSwitchTimeProperties((ISwitchTimeModel) item) },
            { typeof(ISwitchTimeSetModel), item => ResetSwitchTimeSetProperties((ISwitchTimeSetModel) item) },
            { typeof(ISceneSetModel), item => ResetSceneSetProperties((ISceneSetModel) item) },
        };

        /// <summary>
        /// Builds the per-setting configurations for a newly added scene data point. Set models get
        /// one disabled, empty configuration for each existing setting index, keeping every scene
        /// data point aligned with the settings; e.g. settings with indexes 1 and 3 yield
        /// configurations with indexes 1 and 3. Timer and switch-time models get none.
        /// </summary>
        private static readonly IDictionary<Type, Func<IChannelModel, string, IEnumerable<ISceneDataPointConfiguration>>> CreateSceneDataPointConfigurations = new Dictionary
            <Type, Func<IChannelModel, string, IEnumerable<ISceneDataPointConfiguration>>>()
        {
            {
                typeof (ISceneSetModel), (sceneSet, parentEntityId) => ((ISceneSetModel) sceneSet).SceneConfigurations.Select(
                    timerConfig => new SceneDataPointConfiguration()
                    {
                        ParentEntityId = parentEntityId,
                        Enabled = false,
                        Index = timerConfig.Index,
                        Value = string.Empty,
                        Delay = string.Empty
                    }
                )
            },
            {
                typeof (ISwitchTimeSetModel), (switchTimeSet, parentEntityId) => ((ISwitchTimeSetModel) switchTimeSet).TimerConfigurations.Select(
                    timerConfig => new SceneDataPointConfiguration()
                    {
                        ParentEntityId = parentEntityId,
                        Enabled = false,
                        Index = timerConfig.Index,
                        Value = string.Empty,
                        Delay = string.Empty
                    }
                )
            },
            {
                typeof (ITimerModel), (timerModel, parentDataPoint) =>
                    new List<ISceneDataPointConfiguration>()
            },
            {
                typeof (ISwitchTimeModel), (switchTimeModel, parentDataPoint) =>
                    new List<ISceneDataPointConfiguration>()
            },
        };

        /// <summary>
        /// Decides where a new data point goes: set models store it among their scene data points,
        /// timer and switch-time models among their output data points. Each returns false when a
        /// data point with the same EntityId already exists.
        /// </summary>
        private static readonly IDictionary<Type, Func<IChannelModel, ISceneDataPoint, bool>> AddNewSceneOrOutputDataPoint = new Dictionary
            <Type, Func<IChannelModel, ISceneDataPoint, bool>>()
        {
            {
                typeof(ISceneSetModel),
                (sceneSetModel, newSceneDataPoint) =>
                    AddIfNotExisting(((ISceneSetModel)sceneSetModel).SceneDataPoints, newSceneDataPoint)
            },
            {
                typeof(ISwitchTimeSetModel),
                (sceneSetModel, newSceneDataPoint) =>
                    AddIfNotExisting(((ISwitchTimeSetModel)sceneSetModel).SceneDataPoints, newSceneDataPoint)
            },
            {
                typeof(ITimerModel),
                (timerModel, newSceneDataPoint) => AddIfNotExisting<IDataPointReferenceWithValue>(((ITimerModel)timerModel).OutputDataPoints, newSceneDataPoint)
            },
            {
                typeof(ISwitchTimeModel),
                (switchTimeModel, newSceneDataPoint) => AddIfNotExisting<IDataPointReferenceWithValue>(((ISwitchTimeModel)switchTimeModel).OutputDataPoints, newSceneDataPoint)
            },
        };

        private readonly IEntityAddressingScheme entityAddressingScheme;
        /// <summary>
        /// Lazy, so the invalidity service is resolved only when a channel is first disabled.
        /// </summary>
        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;
        private readonly IRepository repository;
        /// <summary>
        /// When non-null, `Dispose` saves the repository changes under this key together with the
        /// localization strings.
        /// </summary>
        private readonly string historyKey;
        private readonly string[] localizationStrings;
        private readonly IFreeChannelService freeChannelService;

        /// <summary>
        /// The repository is owned by this instance: `Dispose` saves it (if a history key is given)
        /// and disposes it.
        /// </summary>
        public FunctionalChannelService(IRepository repository,
            IFocusSelectionBuffer focusSelectionBuffer,
            IEntityAddressingScheme entityAddressingScheme,
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService,
            IFreeChannelService freeChannelService,
            string historyKey = null,
            params string[] localizationStrings)
        {
            this.freeChannelService = freeChannelService;
            this.repository = repository;
            this.historyKey = historyKey;
            this.localizationStrings = localizationStrings;
            // The focus buffer is held in a static field, so every instance and the static helpers
            // use the buffer passed to the most recently constructed service.
            focusSelectionTrigger = focusSelectionBuffer;
            this.entityAddressingScheme = entityAddressingScheme;
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
        }

        private static IFocusSelectionBuffer focusSelectionTrigger;

        public T GetFirstFreeChannel<T>(IEnumerable<T> channels) where T : class, IChannelModel
        {
            // Picks the disabled channel with the smallest ObjectId, or null when there is none or
            // `channels` is null. For ObjectIds 3 (disabled), 1 (enabled), 2 (disabled) it returns
            // channel 2.
            return channels?.OrderBy(c => c.ObjectId).FirstOrDefault(tc => !tc.Enabled);
        }

        public IObservableCollection<T> GetChannels<T>(IPhysicalDeviceModel deviceModel) where T : class, IChannelModel
        {
            // A device's channel collection can hold several channel kinds; only those whose
            // TypeUrn matches T's URN are kept.
            return GetChannelByType<T>(deviceModel).CreateStatic(item => item.TypeUrn == ChannelUrns[typeof (T)]);
        }

        public IObservableCollection<IChannelModel> GetAllFunctionalChannels(IPhysicalDeviceModel deviceModel)
        {
            // Keeps every channel whose TypeUrn is any of the six functional URNs, dropping other
            // channel kinds.
            return GetChannelByType<IChannelModel>(deviceModel).CreateStatic(item => ChannelUrns.Values.Any(v => v == item.TypeUrn));
        }

        /// <summary>
        /// Enables the first free channel of type T on the device, runs T's creation task and moves
        /// focus to it. When no free channel exists, nothing happens and no exception is thrown.
        /// </summary>
        public void EnableChannel<T>(IPhysicalDeviceModel physicalDeviceModel) where T : class, IChannelModel
        {
            var channels = GetChannels<T>(physicalDeviceModel);
            var availableChannel = (IChannelModel) GetFirstFreeChannel(channels);
            if (availableChannel != null)
            {
                EnableChannel(availableChannel);
                // The creation task runs after the enable and its repository update, so for a
                // timer the new timer configuration is not part of that update.
                AdditionalCreationTasks[typeof (T)](availableChannel);
                focusSelectionTrigger.Id = availableChannel.Id;
            }
        }

        /// <summary>
        /// Same steps as the device overload, but for a channel the caller has already chosen; it
        /// does not check that the channel is disabled.
        /// </summary>
        public void EnableChannel<T>(IChannelModel channel) where T : class, IChannelModel
        {
            EnableChannel(channel);
            AdditionalCreationTasks[typeof (T)](channel);
            focusSelectionTrigger.Id = channel.Id;
        }


        /// <summary>
        /// Moves the source into the first free channel of the same type on `device`; throws
        /// `ArgumentException` from the other overload when none is free.
        /// </summary>
        public T MoveChannel<T>(T source, IPhysicalDeviceModel device) where T : class, IChannelModel
        {
            var target = GetFirstFreeChannel(GetChannels<T>(device));

            return MoveChannel(source, target);
        }

        public T MoveChannel<T>(T source, T target) where T : class, IChannelModel
        {
            if (target == null)
            {
                throw new ArgumentException("No disabled " + source.GetType().Name + " available.");
            }

            // Type-specific values are copied first, then the shared data points and
            // configuration, after which the target is enabled and the source disabled and reset.
            CopyProperties[typeof (T)](source, target);
            MoveChannelProperties(source, target);

            return target;
        }

        /// <summary>
        /// Disables and resets a channel. Order matters: the free-channel service disables it, the
        /// type-specific reset clears its settings and data points, the cleared model is saved, and
        /// only then are references to it elsewhere removed.
        /// </summary>
        public void DisableChannel<T>(T channelModel) where T : class, IChannelModel
        {
            freeChannelService.DisableChannel(channelModel, repository);

            ResetProperties[typeof (T)](channelModel);
            repository.Update(channelModel);

            resolveDataPointInvalidityService.Value.RemoveReferences(channelModel, repository);
        }

        /// <summary>
        /// Walks up the parent chain through the repository until an object of type T is found. If
        /// the direct parent is a sub-device and its parent a device, asking for a device recurses
        /// once and returns the grandparent; reaching a missing parent returns `default(T)`.
        /// </summary>
        public T GetParentDeviceOf<T>(IServiceObject model)
        {
            var parent = repository.GetById<IServiceObject>(model.Id.GetParentIdObject());

            if (parent is T)
            {
                return (T) parent;
            }

            return parent != null ? GetParentDeviceOf<T>(parent) : default(T);
        }

        /// <summary>
        /// For scene-set and switch-time-set models the Enabled flags of all scene data point
        /// configurations are recomputed before saving; any other model is saved unchanged.
        /// </summary>
        public void UpdateModel(IServiceObject model)
        {
            var sceneSetModel = model as ISwitchTimeSetModel;
            if (sceneSetModel != null)
            {
                EnableConfigurationsIfValid(sceneSetModel.SceneDataPoints);
            }
            else
            {
                var switchTimeSetModel = model as ISceneSetModel;
                if (switchTimeSetModel != null)
                {
                    EnableConfigurationsIfValid(switchTimeSetModel.SceneDataPoints);
                }
            }
            repository.Update(model);
        }

        /// <summary>
        /// A configuration counts as enabled when any of Value, Delay, ExitValue or ExitDelay is
        /// non-empty. Value "" with Delay "5" becomes enabled; all four null or empty becomes
        /// disabled.
        /// </summary>
        private void EnableConfigurationsIfValid(IDeferredEventingObservableCollection<ISceneDataPoint> sceneDataPoints)
        {
            foreach (var sceneDataPoint in sceneDataPoints)
            {
                foreach (var configuration in sceneDataPoint.SceneDataPointConfigurations)
                {
                    configuration.Enabled = !(string.IsNullOrEmpty(configuration.Value) &&
                        string.IsNullOrEmpty(configuration.Delay) &&
                        string.IsNullOrEmpty(configuration.ExitValue) &&
                        string.IsNullOrEmpty(configuration.ExitDelay));
                }
            }
        }

        /// <summary>
        /// Duplicate detection is by EntityId only; the bool tells the caller whether anything
        /// changed and so whether a repository update is needed.
        /// </summary>
        private static bool AddIfNotExisting<T>(ICollection<T> sceneDataPoints, T newSceneDataPoint) where T : IDataPointReferenceWithValue
        {
            if (sceneDataPoints.All(item => item.EntityId != newSceneDataPoint.EntityId))
            {
                sceneDataPoints.Add(newSceneDataPoint);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a default timer configuration at the model's first free index and moves focus to
        /// it.
        /// </summary>
        public void CreateTimeOrSceneSetting(ISwitchTimeModel model)
        {
            model.TimerConfigurations.Add(CreateNewTimerConfiguration(SwitchTimeModel.GetFirstFreeIndex(model)));

            repository.Update(model);
        }

        /// <summary>
        /// Creates a scene setting at the first free index and gives every existing scene data
        /// point a disabled, empty configuration with that same index, so settings and
        /// per-data-point configurations stay matched by index.
        /// </summary>
        public void CreateTimeOrSceneSetting(ISceneSetModel model)
        {
            var setting = CreateNewSceneConfiguration(SceneSetModel.GetFirstFreeIndex(model));

            var sceneSetModel = model;
            foreach (var sceneDataPoint in sceneSetModel.SceneDataPoints)
            {
                sceneDataPoint.SceneDataPointConfigurations.Add(new SceneDataPointConfiguration()
                {
                    ParentEntityId = sceneDataPoint.EntityId,
                    Enabled = false,
                    Index = setting.Index,
                    Value = string.Empty,
                    Delay = string.Empty
                });
            }

            sceneSetModel.SceneConfigurations.Add(setting);

            repository.Update(model);
        }

        /// <summary>
        /// Same as the scene-set overload, but the new setting is a timer configuration added to
        /// `TimerConfigurations`.
        /// </summary>
        public void CreateTimeOrSceneSetting(ISwitchTimeSetModel model)
        {
            var setting = CreateNewTimerConfiguration(SwitchTimeSetModel.GetFirstFreeIndex(model));

            var sceneSetModel = model;
            foreach (var sceneDataPoint in sceneSetModel.SceneDataPoints)
            {
                sceneDataPoint.SceneDataPointConfigurations.Add(new SceneDataPointConfiguration()
                {
                    ParentEntityId = sceneDataPoint.EntityId,
                    Enabled = false,
                    Index = setting.Index,
                    Value = string.Empty,
                    Delay = string.Empty
                });
            }

            sceneSetModel.TimerConfigurations.Add(setting);

            repository.Update(model);
        }

        /// <summary>
        /// Removes the setting and, from every scene data point, the configuration with the same
        /// index. `SingleOrDefault` throws if a data point holds more than one configuration with
        /// that index.
        /// </summary>
        public void DeleteTimeOrSceneSetting(ISceneSetModel model, ISceneSetting timerConfiguration)
        {
            var sceneSetModel = model;
            sceneSetModel.SceneConfigurations.Remove(timerConfiguration);

            foreach (var sceneDataPoint in sceneSetModel.SceneDataPoints)
            {
                var sceneDataPointConfiguration = sceneDataPoint.SceneDataPointConfigurations.SingleOrDefault(
                    configuration => configuration.Index == timerConfiguration.Index);

                sceneDataPoint.SceneDataPointConfigurations.Remove(sceneDataPointConfiguration);
            }

            repository.Update(model);
        }

        /// <summary>
        /// Switch-time models have no scene data points, so only the timer configuration is
        /// removed. The setting passed in must be an `ITimerConfiguration` or the cast throws.
        /// </summary>
        public void DeleteTimeOrSceneSetting(ISwitchTimeModel model, ISceneSetting timerConfiguration)
        {
            model.TimerConfigurations.Remove((ITimerConfiguration) timerConfiguration);
            repository.Update(model);
        }

        public void DeleteTimeOrSceneSetting(ISwitchTimeSetModel model, ISceneSetting timerConfiguration)
        {
            model.TimerConfigurations.Remove((ITimerConfiguration) timerConfiguration);

            var switchTimeSetModel = model;
            foreach (var sceneDataPoint in switchTimeSetModel.SceneDataPoints)
            {
                var sceneDataPointConfiguration = sceneDataPoint.SceneDataPointConfigurations.SingleOrDefault(
                    configuration => configuration.Index == timerConfiguration.Index);

                sceneDataPoint.SceneDataPointConfigurations.Remove(sceneDataPointConfiguration);
            }

            repository.Update(model);
        }

        /// <summary>
        /// Sets the Enabled flag of the timer configuration with the given index and of each scene
        /// data point configuration with that index. Matching is by Index, not by reference. When
        /// no configuration has the index nothing is changed, but the model is still saved.
        /// </summary>
        public void DeActivateTimeOrSceneSetting(ISwitchTimeSetModel model, ISceneSetting timerConfiguration, bool active = false)
        {
            var timerConfig = model.TimerConfigurations.SingleOrDefault(config => config.Index == timerConfiguration.Index);
            if (timerConfig != null)
            {
                timerConfig.Enabled = active;

                foreach (var sceneDataPoint in model.SceneDataPoints)
                {
                    var sceneDataPointConfiguration = sceneDataPoint.SceneDataPointConfigurations.SingleOrDefault(
                        configuration => configuration.Index == timerConfiguration.Index);

                    if (sceneDataPointConfiguration != null)
                    {
                        sceneDataPointConfiguration.Enabled = active;
                    }
                }
            }

            repository.Update(model);
        }

        public bool HasFreeChannel<T>(IPhysicalDeviceModel device) where T : class, IChannelModel
        {
            // True when at least one disabled channel of T's URN exists on the device.
            return GetChannelByType<T>(device).Any(channel => !channel.Enabled && channel.TypeUrn == ChannelUrns[typeof(T)]);
        }

        private static string GetDefaultEntityName(ITimerModel timerModel)
        {
            // Returns the text after the last hyphen of the logical name; "timer-12" gives "12".
            return timerModel.LogicalName.Substring(timerModel.LogicalName.LastIndexOf("-", StringComparison.Ordinal) + 1);
        }

        /// <summary>
        /// `TimerConfiguration.GetDefault` is given the optional existing configuration; the name
        /// falls back to the timer-setting resource when null. Focus moves to the new
        /// configuration's Id, using the static buffer.
        /// </summary>
        private static ITimerConfiguration CreateNewTimerConfiguration(int index, ITimerConfiguration timerConfiguration = null, string name = null)
        {
            var config = TimerConfiguration.GetDefault(timerConfiguration);
            config.Name = name ?? Selsatia.Sollemex.Resources.Resources.TimerSetting;
            config.Index = index;
            focusSelectionTrigger.Id = config.Id;
            return config;
        }

        /// <summary>
        /// Creates a scene setting with the resource name and given index and moves focus to it.
        /// </summary>
        private static ISceneSetting CreateNewSceneConfiguration(int index)
        {
            var setting = new SceneConfiguration()
            {
                Name = Selsatia.Sollemex.Resources.Resources.SceneSetting,
                Index = index
            };
            focusSelectionTrigger.Id = setting.Id;
            return setting;
        }

        /// <summary>
        /// Channels are read from the first sub-device of the physical device; null is returned
        /// when the repository yields no sub-device collection, and `First()` throws when the
        /// collection is empty.
        /// </summary>
        private IObservableCollection<T> GetChannelByType<T>(IPhysicalDeviceModel deviceModel) where T : class, IChannelModel
        {
            var subDevices = repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices);
            return subDevices != null
                ? repository.GetChildCollection<T>(subDevices.First(), QualifiedName.Channels) : null;
        }

        /// <summary>
        /// Data-point references are appended to the target, and the XML configuration is handed
        /// over and cleared on the source before the source is reset. Enabling the target before
        /// disabling the source is followed by a focus move to the target.
        /// </summary>
        private void MoveChannelProperties<T>(T source, T target) where T : class, IChannelModel
        {
            source.InputDataPoints.ForEach(target.InputDataPoints.Add);
            source.OutputDataPoints.ForEach(target.OutputDataPoints.Add);
            target.Configuration = source.Configuration;
            source.Configuration = null;

            EnableChannel(target);
            DisableChannel(source);
            focusSelectionTrigger.Id = target.Id;
        }

        /// <summary>
        /// Marks the channel enabled through the free-channel service and saves it.
        /// </summary>
        private void EnableChannel(IChannelModel channelModel)
        {
            freeChannelService.EnableChannel(channelModel, repository);
            repository.Update(channelModel);
        }

        /// <summary>
        /// Creates a scene data point for the given data-point Id with one configuration per
        /// existing setting index (for set models), then stores it where T's entry says. T must be
        /// the channel interface type, because the lookups use `typeof(T)`. The repository is
        /// updated only when the data point was new.
        /// </summary>
        public void CreateSceneOrOutputDataPoint<T>(T sceneSetModel, string datapointModelId) where T : IChannelModel
        {
            var newSceneDataPoint = new SceneDataPoint()
            {
                EntityId = datapointModelId,
                Value = null
            };

            CreateSceneDataPointConfigurations[typeof(T)](sceneSetModel, datapointModelId)
                .ForEach(newSceneDataPoint.SceneDataPointConfigurations.Add);

            if (AddNewSceneOrOutputDataPoint[typeof(T)](sceneSetModel, newSceneDataPoint))
            {
                repository.Update(sceneSetModel);
            }
        }

        /// <summary>
        /// Adds an input (trigger) reference holding the data point's Id and its URN from the
        /// addressing scheme. No duplicate check is made, so the same data point can be added
        /// twice.
        /// </summary>
        public void CreateTriggerDatapoint<T>(T model, IDataPointModel dp) where T : IChannelModel
        {
            model.InputDataPoints.Add(new DataPointReferenceWithValue()
            {
                EntityId = dp.Id.Id,
                Urn = entityAddressingScheme.GetUrn(dp),
                Value = null
            });

            repository.Update(model);
        }

        public void RemoveInputDataPoint(IChannelModel model, string dataPointId)
        {
            // Both `ToList` calls snapshot the matches before anything is removed, so the
            // collection is not changed while it is being enumerated; every reference with that
            // EntityId is removed.
            var dataPointReferences = model.InputDataPoints
                .ToList()
                .Where(idp => idp.EntityId.Equals(dataPointId))
                .ToList();

            if (dataPointReferences.Any())
            {
                dataPointReferences.ForEach(idp => model.InputDataPoints.Remove(idp));
                repository.Update(model);
            }
        }

        public void RemoveOutputDataPoint(IChannelModel model, string dataPointId)
        {
            // Same approach as `RemoveInputDataPoint`, applied to the output data points.
            var dataPointReferences = model.OutputDataPoints
                .ToList()
                .Where(odp => odp.EntityId.Equals(dataPointId))
                .ToList();

            if (dataPointReferences.Any())
            {
                dataPointReferences.ForEach(odp => model.OutputDataPoints.Remove(odp));
                repository.Update(model);
            }
        }

        /// <summary>
        /// Only the two set interfaces are handled; for any other T, including concrete classes,
        /// nothing is removed or saved.
        /// </summary>
        public void RemoveSceneSetDataPoint<T>(T model, string dataPointId) where T : IChannelModel
        {
            if (typeof (T) == typeof (ISwitchTimeSetModel))
            {
                var dataPointReferences = ((ISwitchTimeSetModel) model).SceneDataPoints
                    .ToList()
                    .Where(sdp => sdp.EntityId.Equals(dataPointId))
                    .ToList();

                if (dataPointReferences.Any())
                {
                    dataPointReferences.ForEach(sdp => ((ISwitchTimeSetModel) model).SceneDataPoints.Remove(sdp));
                    repository.Update(model);
                }
            }

            if (typeof (T) == typeof (ISceneSetModel))
            {
                var dataPointReferences = ((ISceneSetModel) model).SceneDataPoints
                    .ToList()
                    .Where(sdp => sdp.EntityId.Equals(dataPointId))
                    .ToList();

                if (dataPointReferences.Any())
                {
                    dataPointReferences.ForEach(sdp => ((ISceneSetModel) model).SceneDataPoints.Remove(sdp));
                    repository.Update(model);
                }
            }
        }

        /// <summary>
        /// Saves pending changes under the history key with the localization strings (each marked
        /// with `false`) when a key was given, then disposes the repository this service owns.
        /// </summary>
        public void Dispose()
        {
            if (historyKey != null)
            {
                repository.SaveChanges(historyKey, localizationStrings.Select(entry => new LocalizationElement(entry, false)).ToArray());
            }
            repository.Dispose();
        }

        /// <summary>
        /// Clears the function timer's settings, scene data points and trigger and output
        /// references, then saves it through `UpdateModel`, which for this type just updates the
        /// repository.
        /// </summary>
        public void ResetFunctionTimer(IFunctionTimerModel functionTimerModel)
        {
            functionTimerModel?.TimerConfigurations?.Clear();
            functionTimerModel?.SceneDataPoints?.Clear();
            functionTimerModel?.InputDataPoints?.Clear();
            functionTimerModel?.OutputDataPoints?.Clear();
            UpdateModel(functionTimerModel);
        }
    }
}
