/*
 * Builds a per-package cache of Dual Tec channel information from device packages and answers
 * actuator mapping queries from that cache. The constructor passes each package already in the
 * available collection to Add, then follows the collection's change notifications: packages are
 * added or removed, and a Reset clears the cache. A cached channel has a component channel whose
 * "DTController" set holds non-blank ChannelUrn and StyleUrn defaults. It keeps sensor data, the
 * create function plus mappings matched on sensor URNs, and actuator data, mappings per supported
 * function matched on actuator URNs. GetActuatorMappings walks every cached channel of one
 * package, filters by function and sensor URNs, and returns the distinct matches.
 */
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
	public class DualTecPackageInformationProvider : NotifyBindableBase, IDualTecPackageInformationProvider, IWeakEventListenerHost
	{
		/// <summary>
		/// Placeholder inside a component channel's SlotId; CompareChannelsId swaps it with each
		/// digit run of a slot channel id, using the same literal.
		/// </summary>
		private const string Counter = "$auto$";

		/// <summary>
		/// Parameter set key for slot channel parameters; GetDualTecUrnsForSupportedChannel passes
		/// the same literal to the dependency evaluator.
		/// </summary>
		private const string ChannelParameterSet = "Channel";

		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DualTecPackageInformationProvider));

		private readonly IParameterDependencyEvaluator parameterDependencyEvaluator;

		/// <summary>
		/// Prefixes a supported channel parameter id with the channel set key, so "3" becomes
		/// "Channel:3".
		/// </summary>
		private static readonly Func<string, string> DependencyParameterId = delegate(string supportedChannelParameterId)
		{
			return "Channel:" + supportedChannelParameterId;
		};

		/// <summary>
		/// Finds every run of decimal digits, so "Ch12a3" yields "12" and then "3".
		/// </summary>
		private static readonly Regex NumericExpression = new Regex("\\d+", RegexOptions.None);

		/// <summary>
		/// Yields null when the host is null or has no parameter sets; otherwise it indexes the
		/// sets by "DTController".
		/// </summary>
		private static readonly Func<IPackageParameterSetsHostModel, IPackageParameterSetModel> DualTecParameterSet = delegate(IPackageParameterSetsHostModel host)
		{
			if (host == null)
			{
				return null;
			}
			return host.ParameterSets?["DTController"];
		};

		/// <summary>
		/// Returns the first string parameter whose key equals the given key (ordinal,
		/// case-sensitive), or null when the set or its parameter collection is missing.
		/// </summary>
		private static readonly Func<IPackageParameterSetsHostModel, string, IPackageParameterStringModel> DualTecParameter = delegate(IPackageParameterSetsHostModel host, string key)
		{
			IPackageParameterSetModel packageParameterSetModel = DualTecParameterSet(host);
			if (packageParameterSetModel == null)
			{
				return null;
			}
			ICollection<IPackageParameterModelBase> parameters = packageParameterSetModel.Parameters;
			if (parameters == null)
			{
				return null;
			}
			return parameters.OfType<IPackageParameterStringModel>().FirstOrDefault((IPackageParameterStringModel parameter) => parameter.Key.Equals(key));
		};

		private static readonly Func<IPackageParameterSetsHostModel, IPackageParameterStringModel> DualTecParameterChannelUrn = (IPackageParameterSetsHostModel set) => DualTecParameter(set, "ChannelUrn");

		private static readonly Func<IPackageParameterSetsHostModel, IPackageParameterStringModel> DualTecParameterStyleUrn = (IPackageParameterSetsHostModel set) => DualTecParameter(set, "StyleUrn");

		/// <summary>
		/// A mapping serves a sensor only when both its sensor channel URN and sensor style URN
		/// equal the given values exactly.
		/// </summary>
		private static readonly Func<IPackageDualTecMapping, string, string, bool> IsSensorMapping = (IPackageDualTecMapping mapping, string channelUrn, string styleUrn) => mapping.SensorChannelUrn.Equals(channelUrn) && mapping.SensorStyleUrn.Equals(styleUrn);

		/// <summary>
		/// Keyed by PackageId. Add stores an entry only when the package produced at least one Dual
		/// Tec component, so a missing key also covers packages with no such data.
		/// </summary>
		private readonly IDictionary<string, HashSet<DualTecComponent>> packageComponentCache = new Dictionary<string, HashSet<DualTecComponent>>();

		public DualTecPackageInformationProvider(IAvailableDevicePackageCollection availableDevicePackageCollection, IParameterDependencyEvaluator parameterDependencyEvaluator)
		{
			this.parameterDependencyEvaluator = parameterDependencyEvaluator;
			// Packages already present are cached before the subscription starts, so later changes
			// arrive only through Update.
			availableDevicePackageCollection.ForEach(Add);
			new CollectionObserverFactory().Observe(availableDevicePackageCollection).OnChangeDo((Action<NotifyCollectionChangedEventArgs>)Update)
				.Register(this);
		}

		public IEnumerable<IPackageDualTecMapping> GetActuatorMappings(string packageId, string functionUrn, string functionId, string channelTypeUrn, string sensorChannelUrn, string sensorStyleUrn)
		{
			// Distinct removes a mapping reached through several channels or functions. ToArray
			// runs the lazy iterator now, so the result reflects the cache at call time.
			return CollectActuatorMappings(packageId, functionUrn, functionId, channelTypeUrn, sensorChannelUrn, sensorStyleUrn).Distinct().ToArray();
		}

		private IEnumerable<IPackageDualTecMapping> CollectActuatorMappings(string packageId, string functionUrn, string functionId, string channelTypeUrn, string sensorChannelUrn, string sensorStyleUrn)
		{
			// An uncached package id yields an empty sequence instead of failing.
			if (packageComponentCache.ContainsKey(packageId))
			{
				// Flattens component → slot → channel into one array of every Dual Tec channel in
				// the package.
				DualTecChannel[] array = (from component in packageComponentCache[packageId]
					from slot in component.Slots
					from channel in slot.Channels
					select channel).ToArray();
				if (array != null)
				{
					DualTecChannel[] array2 = array;
					foreach (DualTecChannel channel in array2)
					{
						foreach (IPackageDualTecMapping item in FilterChannelMappings(channel, functionUrn, functionId, channelTypeUrn, sensorChannelUrn, sensorStyleUrn))
						{
							yield return item;
						}
					}
				}
			}
		}

		private IEnumerable<IPackageDualTecMapping> FilterChannelMappings(DualTecChannel channel, string functionUrn, string functionId, string channelTypeUrn, string sensorChannelUrn, string sensorStyleUrn)
		{
			// A channel whose slot channel lists no supported functions has no actuator data and
			// adds nothing.
			if (channel.ActuatorInformation == null)
			{
				yield break;
			}
			foreach (IPackageSlotSupportedFunction supportedFunction in channel.ActuatorInformation.SupportedFunctions)
			{
				if (!IsFunctionMatching(supportedFunction, functionUrn, functionId, channelTypeUrn))
				{
					continue;
				}
				// GetActuatorMappings returns an array or null; a null result skips the function.
				// The function comes from the dictionary's own keys, so the lookup finds it.
				if (!(channel.ActuatorInformation.GetActuatorMappings(supportedFunction) is IPackageDualTecMapping[] actuatorMappings))
				{
					continue;
				}
				foreach (IPackageDualTecMapping actuatorMapping in actuatorMappings)
				{
					// Actuator mappings are kept only when their sensor side equals the requested
					// sensor channel and style URNs.
					if (actuatorMapping.SensorChannelUrn.Equals(sensorChannelUrn) && actuatorMapping.SensorStyleUrn.Equals(sensorStyleUrn))
					{
						yield return actuatorMapping;
					}
				}
			}
		}

		/// <summary>
		/// The function URN must match first. A non-blank FunctionId then decides alone; otherwise
		/// the channel type URN decides. Example: a function {Urn "A", Id "", ChannelType "T"}
		/// matches a query ("A", "x", "T") through the channel type.
		/// </summary>
		private bool IsFunctionMatching(IPackageSlotSupportedFunction function, string functionUrn, string functionId, string channelTypeUrn)
		{
			if (CompareValues(function?.FunctionUrn, functionUrn))
			{
				if (!string.IsNullOrWhiteSpace(function?.FunctionId))
				{
					return CompareValues(function.FunctionId, functionId);
				}
				return CompareValues(function?.ChannelTypeUrn, channelTypeUrn);
			}
			return false;
		}

		/// <summary>
		/// A null first value gives false, even when the second value is also null.
		/// </summary>
		private bool CompareValues(string value1, string value2)
		{
			return value1?.Equals(value2) ?? false;
		}

		private void Update(NotifyCollectionChangedEventArgs eventArgs)
		{
			switch (eventArgs.Action)
			{
			case NotifyCollectionChangedAction.Add:
				eventArgs.NewItems?.OfType<IPackageDeviceModel>().ForEach(Add);
				break;
			case NotifyCollectionChangedAction.Remove:
				eventArgs.OldItems?.OfType<IPackageDeviceModel>().ForEach(Remove);
				break;
			case NotifyCollectionChangedAction.Reset:
				// The cache stays empty after a Reset until later Add notifications fill it again.
				packageComponentCache.Clear();
				break;
			// Replace and Move only write a debug entry and leave the cache unchanged.
			default:
				Log.Debug((object)$"Action '{eventArgs.Action}' is not supported from '{"DualTecPackageInformationProvider"}'.");
				break;
			}
		}

		private void Add(IPackageDeviceModel packageDeviceModel)
		{
			// A package already in the cache is not rebuilt. A package that produces no components
			// is not stored, and both cases reach the debug entry below.
			if (!packageComponentCache.ContainsKey(packageDeviceModel.PackageId))
			{
				HashSet<DualTecComponent> packageComponent = GetPackageComponent(packageDeviceModel);
				if (packageComponent != null && packageComponent.Any())
				{
					packageComponentCache.Add(packageDeviceModel.PackageId, packageComponent);
					return;
				}
			}
			Log.Debug((object)("Package '" + packageDeviceModel.PackageId + "' is already cached."));
		}

		private HashSet<DualTecComponent> GetPackageComponent(IPackageDeviceModel packageDeviceModel)
		{
			// Without at least one Dual Tec mapping in the package, nothing is built and null is
			// returned.
			IPackageDualTecMapping[] packageMappings = packageDeviceModel.DualTecMappings?.OfType<IPackageDualTecMapping>().ToArray();
			if (packageMappings != null && packageMappings.Any())
			{
				// Collects every top-level component of every sub device that has slot
				// definitions.
				IEnumerable<IPackageComponentModel> arg = from subDevice in packageDeviceModel.SubDevices
					select subDevice.Components into components
					from com in components
					where com.SlotsDefinitions != null
					select com;
				// Collects the sub-components of those sub devices' components, again only those
				// with slot definitions.
				IEnumerable<IPackageSubComponentModel> arg2 = from subDevice in packageDeviceModel.SubDevices
					select subDevice.Components.SelectMany((IPackageComponentModel com) => from sub in com.SubComponents
						where sub.SlotsDefinitions != null
						select sub) into subDevices
					from subComponents in subDevices
					select subComponents;
				// Both kinds share IPackageComponentModelBase, so one pass turns them all into
				// Dual Tec components.
				IPackageComponentModelBase[] array = arg.Cast<IPackageComponentModelBase>().Concat(arg2).ToArray();
				if (array != null)
				{
					HashSet<DualTecComponent> hashSet = new HashSet<DualTecComponent>();
					foreach (DualTecComponent item in from component in array
						select GetDualTecComponent(component, packageMappings) into component
						where component != null
						select component)
					{
						// DualTecComponent does not override equality, so the set compares entries
						// by reference.
						if (!hashSet.Add(item))
						{
							Log.Warn((object)("Failed to add \"" + item.Component.TypeUrn + "\" to cache."));
						}
					}
					return hashSet;
				}
			}
			Log.Debug((object)("Package '" + packageDeviceModel.PackageId + "' does not contain any Dual Tec mapping or component information."));
			return null;
		}

		private DualTecComponent GetDualTecComponent(IPackageComponentModelBase component, params IPackageDualTecMapping[] packageMappings)
		{
			// The always-true predicate takes every slot. Each slot becomes a DualTecSlot, and
			// slots without Dual Tec channels (null) are dropped.
			DualTecSlot[] array = component.SlotsDefinitions.FindSlots((IPackageSlotModelBase slot) => true).SelectWhere((IPackageSlotModelBase slot) => GetDualTecSlot(slot, component, packageMappings), (DualTecSlot slot) => slot != null).ToArray();
			// A component with no Dual Tec slot yields null, and GetPackageComponent filters it
			// out.
			if (array == null || !array.Any())
			{
				return null;
			}
			return new DualTecComponent
			{
				Component = component,
				Slots = array
			};
		}

		private DualTecSlot GetDualTecSlot(IPackageSlotModelBase slot, IPackageComponentModelBase component, params IPackageDualTecMapping[] packageMappings)
		{
			// Each slot channel is turned into a DualTecChannel against the owning component; null
			// results are dropped, and an empty result makes the slot null.
			DualTecChannel[] array = slot.SlotChannels.SelectWhere((IPackageSlotChannelModel channel) => GetDualTecChannel(channel, component, packageMappings), (DualTecChannel channel) => channel != null).ToArray();
			if (array == null || !array.Any())
			{
				return null;
			}
			return new DualTecSlot
			{
				Slot = slot,
				Channels = array
			};
		}

		private DualTecChannel GetDualTecChannel(IPackageSlotChannelModel channel, IPackageComponentModelBase component, params IPackageDualTecMapping[] packageMappings)
		{
			// Pairs the slot channel with the first component channel whose SlotId matches its id,
			// including "$auto$" patterns.
			IPackageComponentChannel packageComponentChannel = (from packChannel in component.Channels.OfType<IPackageComponentChannel>()
				where CompareChannelsId(packChannel, channel.Id)
				select packChannel).FirstOrDefault();
			// Both URN defaults must be non-blank; otherwise the channel is not treated as Dual
			// Tec.
			if (!(packageComponentChannel is null) && !string.IsNullOrWhiteSpace(DualTecParameterChannelUrn(packageComponentChannel)?.DefaultValue) && !string.IsNullOrWhiteSpace(DualTecParameterStyleUrn(packageComponentChannel)?.DefaultValue))
			{
				return new DualTecChannel
				{
					SlotId = channel.Id,
					DefinitionChannel = channel,
					ComponentChannel = packageComponentChannel,
					SensorInformation = GetSensorInformation(DualTecParameterChannelUrn(packageComponentChannel), DualTecParameterStyleUrn(packageComponentChannel), channel.CreateFunction, packageMappings),
					ActuatorInformation = GetActuatorInformation(DualTecParameterChannelUrn(packageComponentChannel), DualTecParameterStyleUrn(packageComponentChannel), channel.SupportedFunctions, packageMappings)
				};
			}
			return null;
		}

		private DualTecSensorInformation GetSensorInformation(IPackageParameterStringModel channelUrnParameter, IPackageParameterStringModel styleUrnParameter, IPackageSlotCreateFunction createFunction = null, params IPackageDualTecMapping[] packageMappings)
		{
			// Only slot channels that have a create function get sensor data.
			if (createFunction == null)
			{
				return null;
			}
			// Sensor mappings are those whose sensor URNs equal this channel's ChannelUrn and
			// StyleUrn defaults.
			return new DualTecSensorInformation
			{
				CreateFunction = createFunction,
				Mappings = (from mapping in packageMappings
					where IsSensorMapping(mapping, channelUrnParameter.DefaultValue, styleUrnParameter.DefaultValue)
					select mapping).ToArray()
			};
		}

		/// <summary>
		/// Returns null when the slot channel lists no supported functions; FilterChannelMappings
		/// then skips that channel.
		/// </summary>
		private DualTecActuatorInformation GetActuatorInformation(IPackageParameterStringModel channelUrnParameter, IPackageParameterStringModel styleUrnParameter, IEnumerable<IPackageSlotSupportedFunction> supportedFunctions = null, params IPackageDualTecMapping[] packageMappings)
		{
			IPackageSlotSupportedFunction[] array = supportedFunctions?.ToArray();
			if (array != null)
			{
				DualTecActuatorInformation dualTecActuatorInformation = new DualTecActuatorInformation();
				IPackageSlotSupportedFunction[] array2 = array;
				foreach (IPackageSlotSupportedFunction packageSlotSupportedFunction in array2)
				{
					// ToList never returns null, so each supported function gets an entry,
					// possibly with an empty list.
					IList<IPackageDualTecMapping> list = GetSlotChannelDualTecInformation(packageSlotSupportedFunction, channelUrnParameter, styleUrnParameter, packageMappings).ToList();
					if (list != null)
					{
						dualTecActuatorInformation.FunctionMappings.Add(packageSlotSupportedFunction, list);
					}
				}
				return dualTecActuatorInformation;
			}
			return null;
		}

		/// <summary>
		/// With channel parameters present, candidate actuator URNs are resolved per parameter
		/// through dependencies and every channel/style pair is matched. Without them, only the URN
		/// defaults are matched.
		/// </summary>
		private IEnumerable<IPackageDualTecMapping> GetSlotChannelDualTecInformation(IPackageSlotSupportedFunction slotSupportedFunction, IPackageParameterStringModel channelUrnParameter, IPackageParameterStringModel styleUrnParameter, params IPackageDualTecMapping[] packageMappings)
		{
			IPackageSlotChannelParameter[] array = slotSupportedFunction.ChannelParameter?.ToArray();
			if (array != null && array.Any())
			{
				Log.Debug((object)(slotSupportedFunction.FunctionUrn + "::" + slotSupportedFunction.FunctionId + "::" + slotSupportedFunction.ChannelTypeUrn));
				IPackageSlotChannelParameter[] array2 = array;
				foreach (IPackageSlotChannelParameter supportedChannelParameter in array2)
				{
					// Example: resolved channel URNs {c1, c2} and style URNs {s1} test the pairs
					// (c1, s1) and (c2, s1) against each mapping's actuator side.
					string[] dualTecChannelUrns = GetDualTecUrnsForSupportedChannel(supportedChannelParameter, channelUrnParameter).Distinct().ToArray();
					string[] dualTecStyleUrns = GetDualTecUrnsForSupportedChannel(supportedChannelParameter, styleUrnParameter).Distinct().ToArray();
					string[] array3 = dualTecChannelUrns;
					int num = 0;
					while (num < array3.Length)
					{
						string dualTecChannelUrn = array3[num];
						string[] array4 = dualTecStyleUrns;
						int num2 = 0;
						while (num2 < array4.Length)
						{
							string dualTecStyleUrn = array4[num2];
							foreach (IPackageDualTecMapping item in from packageMapping in packageMappings
								where packageMapping.ActuatorChannelUrn.Equals(dualTecChannelUrn) && packageMapping.ActuatorStyleUrn.Equals(dualTecStyleUrn)
								select packageMapping)
							{
								Log.Debug((object)(item.SensorChannelUrn + "::" + item.SensorStyleUrn));
								yield return item;
							}
							num2++;
						}
						num++;
					}
				}
				// Ends here so the default-value matching below runs only when the function has no
				// channel parameters.
				yield break;
			}
			foreach (IPackageDualTecMapping item2 in from packageMapping in packageMappings
				where packageMapping.ActuatorChannelUrn.Equals(channelUrnParameter.DefaultValue) && packageMapping.ActuatorStyleUrn.Equals(styleUrnParameter.DefaultValue)
				select packageMapping)
			{
				yield return item2;
			}
		}

		private IEnumerable<string> GetDualTecUrnsForSupportedChannel(IPackageSlotChannelParameter supportedChannelParameter, IPackageParameterStringModel channelOrStyleUrnParameter)
		{
			// Picks the change attributes whose dependency parameters refer to this supported
			// channel parameter in the channel set, as judged by the dependency evaluator.
			IPackageParameterChangeAttributes[] array = channelOrStyleUrnParameter.ChangeAttributes.Where((IPackageParameterChangeAttributes changeAtt) => changeAtt.DependencyParameter.Any((string dp) => parameterDependencyEvaluator.CompareSetKeyAndIdWithIdentifier("Channel", supportedChannelParameter.Id, dp))).ToArray();
			if (array == null || !array.Any())
			{
				// With no such dependency, the parameter's default value is the single candidate.
				yield return channelOrStyleUrnParameter.DefaultValue;
				yield break;
			}
			// The same filter runs again lazily to walk the matching change attributes.
			IEnumerable<IPackageParameterChangeAttributes> enumerable = from changeAtt in channelOrStyleUrnParameter.ChangeAttributes
				where changeAtt.DependencyParameter.Any((string dp) => parameterDependencyEvaluator.CompareSetKeyAndIdWithIdentifier("Channel", supportedChannelParameter.Id, dp))
				select changeAtt;
			foreach (IPackageParameterChangeAttributes item in enumerable)
			{
				// Each dependency condition is a regular expression tested with IsMatch, which
				// matches anywhere unless anchored: condition "2" accepts value "12". If no
				// condition matches, no URN is produced for this parameter.
				IEnumerable<IPackageParameterSetAttribute> enumerable2 = from setAtt in item.SetAttributes
					where setAtt.DependencyConditions.Any((string dc) => Regex.IsMatch(supportedChannelParameter.Value, dc))
					select setAtt;
				foreach (IPackageParameterSetAttribute item2 in enumerable2)
				{
					yield return item2.Value;
				}
			}
		}

		private bool CompareChannelsId(IPackageComponentChannel packageChannel, string channelId)
		{
			// For a SlotId such as "Out$auto$" and channel id "Out3", the digit run "3" gives
			// "Out3", which matches. Ids with several digit runs try each run in turn.
			string slotId = packageChannel.SlotId;
			if (slotId != null && slotId.Contains("$auto$"))
			{
				MatchCollection matchCollection = NumericExpression.Matches(channelId);
				if (matchCollection != null)
				{
					foreach (Match item in matchCollection)
					{
						if (slotId.Replace("$auto$", item.Value).Equals(channelId))
						{
							return true;
						}
					}
				}
			}
			// Without a placeholder match, the ids must be equal exactly; a null SlotId never
			// matches.
			return packageChannel.SlotId?.Equals(channelId) ?? false;
		}

		private void Remove(IPackageDeviceModel packageDeviceModel)
		{
			// Removing an id that is not cached does nothing.
			if (packageComponentCache.ContainsKey(packageDeviceModel.PackageId))
			{
				packageComponentCache.Remove(packageDeviceModel.PackageId);
			}
		}

		/// <summary>
		/// A package component with its Dual Tec slots; it is only created with at least one slot.
		/// </summary>
		private class DualTecComponent
		{
			public IPackageComponentModelBase Component { get; set; }

			public DualTecSlot[] Slots { get; set; }
		}

		private class DualTecSlot
		{
			public IPackageSlotModelBase Slot { get; set; }

			public DualTecChannel[] Channels { get; set; }
		}

		/// <summary>
		/// Pairs a slot definition channel with its component channel and the sensor and actuator
		/// mappings derived from their URN defaults.
		/// </summary>
		private class DualTecChannel
		{
			public string SlotId { get; set; }

			public IPackageSlotChannelModel DefinitionChannel { get; set; }

			public IPackageComponentChannel ComponentChannel { get; set; }

			public DualTecSensorInformation SensorInformation { get; set; }

			public DualTecActuatorInformation ActuatorInformation { get; set; }
		}

		private class DualTecSensorInformation
		{
			public IPackageSlotCreateFunction CreateFunction { get; set; }

			public IPackageDualTecMapping[] Mappings { get; set; }
		}

		private class DualTecActuatorInformation
		{
			/// <summary>
			/// A fresh array of the dictionary keys, so the functions FilterChannelMappings
			/// iterates are exactly the ones that can be looked up.
			/// </summary>
			public IPackageSlotSupportedFunction[] SupportedFunctions => FunctionMappings.Keys.ToArray();

			public IDictionary<IPackageSlotSupportedFunction, ICollection<IPackageDualTecMapping>> FunctionMappings { get; } = new Dictionary<IPackageSlotSupportedFunction, ICollection<IPackageDualTecMapping>>();

			public IEnumerable<IPackageDualTecMapping> GetActuatorMappings(IPackageSlotSupportedFunction function)
			{
				// The dictionary indexer throws for a key it does not hold, so callers must pass a
				// function from SupportedFunctions.
				ICollection<IPackageDualTecMapping> mappings = FunctionMappings?[function];
				if (mappings == null)
				{
					return null;
				}
				return mappings.Distinct().ToArray();
			}
		}
	}
}
