/*
 * Answers lookups for a package's device, sub-device, function, component, sub-component,
 * alarm-component and channel models, identified by a package id plus type URNs. Device and
 * sub-device queries read the package collection directly. Every other query first makes sure the
 * package has been flattened into a string-keyed model cache, then looks up the joined key. The
 * first such lookup for a package walks its sub-devices once, storing each container under
 * parent/TypeUrn and each channel under parent/id:ObjectId, and records the id so later calls skip
 * the walk. Channel queries fall back from an exact object number to a derived one, then to the
 * trailing number of a channel name matched against Index or Name, then to any channel under the
 * path.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    /// <summary>
    /// Represents a base class for resolving package models.
    /// </summary>
    public abstract class PackageResolverBase
    {
        /// <summary>
        /// Joins path segments of cache keys. Callers' URNs are joined with the same character, so
        /// lookup keys line up with stored keys only while both sides use it.
        /// </summary>
        private const char KeySeparator = '/';

        /// <summary>
        /// Separates a channel's path from its object number, as in P/func/ch:3. Prefix searches
        /// end with this character, so they match only channels directly under that path and not
        /// deeper keys such as P/func/ch/x:1.
        /// </summary>
        private const char KeySuffixSeparator = ':';

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PackageResolverBase));

        /// <summary>
        /// Package ids already flattened into objectCache, including ids whose package was not
        /// found, so each id is walked at most once per instance. Access is guarded by locking this
        /// set itself.
        /// </summary>
        private readonly HashSet<string> cachedPackages = new HashSet<string>();

        /// <summary>
        /// Maps full keys to models. Entries are only ever added, never removed or replaced, so the
        /// first model stored under a key wins.
        /// </summary>
        private readonly ConcurrentDictionary<string, IPackageModelBase> objectCache = new ConcurrentDictionary<string, IPackageModelBase>();

        /// <summary>
        /// Captures the trailing run of digits in a channel name, e.g. 12 in Output12.
        /// </summary>
        private static readonly Regex EndsWithCounterExpression = new Regex(@"\d+$");

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PackageResolverBase"/> class.
        /// </summary>
        protected PackageResolverBase(IDevicePackageCollectionQueryContained<IPackageDeviceModel> packages)
        {
            this.Packages = packages;
        }

        /// <summary>
        /// Gets the packages used for resolving.
        /// </summary>
        /// <value>
        /// The packages used for resolving.
        /// </value>
        protected IDevicePackageCollectionQueryContained<IPackageDeviceModel> Packages { get; }

        /// <inheritdoc />
        public virtual IPackageDeviceModel GetDevice(string packageId)
        {
            // Device and sub-device lookups go straight to the package collection and never
            // populate the object cache.
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.Packages[packageId];
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageSubDeviceModel GetSubDevice(string packageId, SystemTypeEnum systemType)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                var device = this.Packages[packageId];

                if (device == null)
                {
                    return null;
                }

                // Returns the first sub-device of the given system type, or null when no
                // sub-device has it.
                return device.SubDevices.FirstOrDefault(subDevice => subDevice.SystemType.Equals(systemType));
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetSubDeviceChannel(string packageId, string channelUrn, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, channelUrn, objectId);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetSubDeviceChannel(string packageId, string channelUrn, string channelName, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, channelUrn, objectId, channelName);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageFunctionModel GetFunction(string packageId, string functionUrn)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindModel<IPackageFunctionModel>(packageId, functionUrn);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelIdOrUrn, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                // Function channels are keyed by Id when they have a non-empty one and by TypeUrn
                // otherwise (see AddChannel), so channelIdOrUrn must be whichever of the two the
                // channel was stored with.
                return this.FindChannel(packageId, $"{functionUrn}{KeySeparator}{channelIdOrUrn}", objectId);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelIdOrUrn, string channelName, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, $"{functionUrn}{KeySeparator}{channelIdOrUrn}", objectId, channelName);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageComponentModel GetComponent(string packageId, string componentUrn)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindModel<IPackageComponentModel>(packageId, componentUrn);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetComponentChannel(string packageId, string componentUrn, string channelUrn, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, $"{componentUrn}{KeySeparator}{channelUrn}", objectId);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetComponentChannel(string packageId, string componentUrn, string channelUrn, string channelName, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, $"{componentUrn}{KeySeparator}{channelUrn}", objectId, channelName);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageSubComponentModel GetSubComponent(string packageId, string componentUrn, string subComponentUrn)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindModel<IPackageSubComponentModel>(packageId, componentUrn, subComponentUrn);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetSubComponentChannel(string packageId, string componentUrn, string subComponentUrn, string channelUrn, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                // Builds componentUrn/subComponentUrn/channelUrn, matching the nesting produced by
                // AddComponent, AddSubComponent and AddChannel.
                return this.FindChannel(packageId, $"{componentUrn}{KeySeparator}{subComponentUrn}{KeySeparator}{channelUrn}", objectId);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetSubComponentChannel(string packageId, string componentUrn, string subComponentUrn, string channelUrn, string channelName, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, $"{componentUrn}{KeySeparator}{subComponentUrn}{KeySeparator}{channelUrn}", objectId, channelName);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageAlarmComponentModel GetAlarmComponent(string packageId, string alarmComponentUrn)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindModel<IPackageAlarmComponentModel>(packageId, alarmComponentUrn);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetAlarmComponentChannel(string packageId, string alarmComponentUrn, string channelUrn, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, $"{alarmComponentUrn}{KeySeparator}{channelUrn}", objectId);
            }

            return null;
        }

        /// <inheritdoc />
        public virtual IPackageChannelModel GetAlarmComponentChannel(string packageId, string alarmComponentUrn, string channelUrn, string channelName, int objectId = -1)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                return this.FindChannel(packageId, $"{alarmComponentUrn}{KeySeparator}{channelUrn}", objectId, channelName);
            }

            return null;
        }

        #region Object Cache

        private TRequestedObject GetCachedModel<TRequestedObject>(string key)
            where TRequestedObject : class, IPackageModelBase
        {
            // Returns null both when the key is absent, after logging, and when the stored model
            // is not of the requested type, since the as cast yields null.
            if (!this.objectCache.TryGetValue(key, out var model))
            {
                PackageResolverBase.Log.Error($"Key {key} was not found in cache.");
            }

            return model as TRequestedObject;
        }

        private void AddCachedModel<TRequestedObject>(string key, TRequestedObject model)
            where TRequestedObject : class, IPackageModelBase
        {
            // A null model is skipped without logging. TryAdd fails when the key already exists,
            // e.g. for two channels with the same id and object number under one parent; the error
            // is logged and the first model is kept.
            if (model != null && !this.objectCache.TryAdd(key, model))
            {
                PackageResolverBase.Log.Error($"Unable to add {key} with {model} to object cache.");
            }
        }

        /// <summary>
        /// Must run before any cache read, because the cache holds a package's models only after
        /// the package has first passed through here.
        /// </summary>
        private string CheckPackageAndCreateKey(string packageId, params string[] additionalKeys)
        {
            // Verify if we cached the package
            lock (this.cachedPackages)
            {
                // The whole walk runs inside the lock, so concurrent first lookups for one package
                // populate the cache once, and the others wait until it is complete.
                if (!this.cachedPackages.Contains(packageId))
                {
                    this.AddPackage(packageId);
                }
            }

            // Generate Key to lookup model
            if (!additionalKeys.Any())
            {
                return packageId;
            }

            // Joins the package id and each extra key with '/': for packageId P and keys C and S
            // the result is P/C/S. Aggregate returns a single key unchanged.
            return $"{packageId}{KeySeparator}{additionalKeys.Aggregate((value, add) => $"{value}{KeySeparator}{add}")}";
        }

        private TModel FindModel<TModel>(string packageId, params string[] additionalKeys)
            where TModel : class, IPackageModelBase
        {
            string key = this.CheckPackageAndCreateKey(packageId, additionalKeys);

            // Try to find the model
            if (!this.objectCache.ContainsKey(key))
            {
                // A missing key yields null without logging; only GetCachedModel logs misses.
                return default(TModel);
            }

            return this.GetCachedModel<TModel>(key);
        }

        private IEnumerable<TModel> FindModels<TModel>(string packageId, params string[] additionalKeys)
        {
            string key = this.CheckPackageAndCreateKey(packageId, additionalKeys);

            // Scans every cached entry of every package by string prefix and keeps those of type
            // TModel, so the cost grows with the total cache size.
            return this.objectCache.Where(entry => entry.Key.StartsWith(key)).Select(model => model.Value).OfType<TModel>();
        }

        private TModel FindFirstMatchingModel<TModel>(string packageId, string channelPath)
            where TModel : class, IPackageModelBase
        {
            // Appending ':' limits the prefix to channels keyed exactly under channelPath,
            // whatever their object number.
            return this.FindModels<TModel>(packageId, $"{channelPath}{KeySuffixSeparator}").FirstOrDefault();
        }

        private IPackageChannelModel FindChannel(string packageId, string channelPath, int objectId, string channelName = null)
        {
            // Does the value have an objectId e.g. channel/type/active:1
            IPackageChannelModel channel = this.FindChannelByObjectId(packageId, channelPath, objectId);
            // Without an object-number hit, a given name is tried first against channel Index and
            // then against channel Name. With no name, any channel under the path is returned.
            if (channel == null)
            {
                if (!string.IsNullOrEmpty(channelName))
                {
                    channel = this.FindChannelByIndex(packageId, channelPath, channelName);

                    if (channel == null)
                    {
                        // FindChannelByName can still return null here only when no channel at all
                        // lies under the path, because it falls back to any channel under the
                        // path.
                        return this.FindChannelByName(packageId, channelPath, channelName);
                    }
                }
                else
                {
                    // With no object number match and no name given, this returns a channel keyed
                    // under exactly the path. With several channels under one path,
                    // which of them comes back depends on dictionary enumeration order.
                    channel = this.FindFirstMatchingModel<IPackageChannelModel>(packageId, channelPath);
                }
            }

            return channel;
        }

        private IPackageChannelModel FindChannelByObjectId(string packageId, string channelPath, int objectId)
        {
            IPackageChannelModel channel = null;
            // A negative objectId, including the default -1, skips object-number matching
            // entirely.
            if (objectId >= 0)
            {
                channel = this.FindModel<IPackageChannelModel>(packageId, $"{channelPath}{KeySuffixSeparator}{objectId}");

                // Fallback for short OID
                if (channel == null)
                {
                    // Try to create OID for normal request
                    string normalizedObjectId = Math.Pow(10, objectId.ToString().Length).ToString(CultureInfo.InvariantCulture);
                    // The fallback number is 10 raised to the digit count of objectId, formatted
                    // invariantly: 7 gives 10, 42 gives 100, 0 gives 10. It is tried only when the
                    // exact number has no entry.
                    channel = this.FindModel<IPackageChannelModel>(packageId, $"{channelPath}{KeySuffixSeparator}{normalizedObjectId}");
                }
            }

            return channel;
        }

        private IPackageChannelModel FindChannelByName(string packageId, string channelPath, string channelName)
        {
            // A name without a trailing number skips the pattern search and goes straight to the
            // fallback below.
            if (this.TryGetChannelNameNumber(channelName, out var channelNumber))
            {
                var models = this.FindModels<IPackageChannelModel>(packageId, $"{channelPath}{KeySuffixSeparator}").ToArray();
                if (models.Any())
                {
                    // Matches names that end in the number, preceded by at least one non-digit and
                    // at least one other character. For channelName Output3, candidate Relay 3
                    // matches but Relay 13 does not. The first match in enumeration order is
                    // returned.
                    var expression = new Regex($@"^.+\D+{channelNumber}$");
                    foreach (var candidate in models)
                    {
                        if (expression.IsMatch(candidate.Name))
                        {
                            return candidate;
                        }
                    }
                }
            }

            // If the name has no trailing number, or no candidate matches, this falls back to the
            // first channel keyed under exactly the channel path.
            return this.FindFirstMatchingModel<IPackageChannelModel>(packageId, channelPath);
        }

        private IPackageChannelModel FindChannelByIndex(string packageId, string channelPath, string channelName)
        {
            if (this.TryGetChannelNameNumber(channelName, out var channelNumber))
            {
                var models = this.FindModels<IPackageChannelModel>(packageId, $"{channelPath}{KeySuffixSeparator}").ToArray();

                if (models.Any())
                {
                    // Compares Index with the name's trailing number: for Channel2, it returns the
                    // first candidate whose Index is 2. It returns null when none matches, which
                    // lets FindChannel go on to match by name.
                    return models.FirstOrDefault(canidate => canidate.Index.Equals(channelNumber));
                }
            }

            return null;
        }

        private bool TryGetChannelNameNumber(string channelName, out int channelNumber)
        {
            if (PackageResolverBase.EndsWithCounterExpression.IsMatch(channelName))
            {
                // TryParse fails when the digits overflow an int, e.g. a twenty-digit suffix, and
                // the name is then treated as having no number.
                if (int.TryParse(PackageResolverBase.EndsWithCounterExpression.Match(channelName).Value, out int number))
                {
                    channelNumber = number;
                    return true;
                }
            }

            channelNumber = -1;
            return false;
        }

        private void AddPackage(string packageId)
        {
            var package = this.Packages[packageId];
            // An unknown package adds no models, but its id is still recorded below, so later
            // lookups for it return null without asking the collection again.
            if (package != null)
            {
                foreach (var subDevice in package.SubDevices)
                {
                    // Sub-devices add no key segment, so their children are keyed directly under
                    // the package id. Same-keyed entries from different sub-devices therefore
                    // collide, and the one added first wins.
                    this.AddSubDevice(packageId, subDevice);
                }
            }

            // This is a plain HashSet shared by every lookup; the caller holds its lock, while the
            // model cache is a ConcurrentDictionary.
            this.cachedPackages.Add(packageId);
        }

        private void AddSubDevice(string parentKey, IPackageSubDeviceModel subDevice)
        {
            foreach (var channel in subDevice.Channels)
            {
                // Order matters only for key collisions: whichever group adds a key first keeps
                // it.
                this.AddChannel(parentKey, channel);
            }

            foreach (var alarmComponent in subDevice.AlarmComponents)
            {
                this.AddAlarmComponent(parentKey, alarmComponent);
            }

            foreach (var function in subDevice.Functions)
            {
                this.AddFunction(parentKey, function);
            }

            foreach (var component in subDevice.Components)
            {
                this.AddComponent(parentKey, component);
            }
        }

        private void AddAlarmComponent(string parentKey, IPackageAlarmComponentModel alarmComponent)
        {
            string key = $"{parentKey}{KeySeparator}{alarmComponent.TypeUrn}";
            // The container is stored under its own key, and its channels are stored beneath it,
            // so the alarmComponentUrn/channelUrn path built by GetAlarmComponentChannel finds
            // them.
            this.AddCachedModel(key, alarmComponent);

            foreach (var channel in alarmComponent.Channels)
            {
                this.AddChannel(key, channel);
            }
        }

        private void AddFunction(string parentKey, IPackageFunctionModel function)
        {
            string key = $"{parentKey}{KeySeparator}{function.TypeUrn}";
            this.AddCachedModel(key, function);

            foreach (var channel in function.Channels)
            {
                this.AddChannel(key, channel);
            }
        }

        private void AddComponent(string parentKey, IPackageComponentModel component)
        {
            string key = $"{parentKey}{KeySeparator}{component.TypeUrn}";
            this.AddCachedModel(key, component);

            foreach (var channel in component.Channels)
            {
                this.AddChannel(key, channel);
            }

            foreach (var subComponent in component.SubComponents)
            {
                // Sub-components nest under the component key, giving
                // P/componentUrn/subComponentUrn.
                this.AddSubComponent(key, subComponent);
            }
        }

        private void AddSubComponent(string parentKey, IPackageSubComponentModel subComponent)
        {
            string key = $"{parentKey}{KeySeparator}{subComponent.TypeUrn}";
            this.AddCachedModel(key, subComponent);

            foreach (var channel in subComponent.Channels)
            {
                this.AddChannel(key, channel);
            }
        }

        private void AddChannel(string parentKey, IPackageChannelModel channel)
        {
            // Check if channel has Id
            string id;
            // The Id is used only for function channels whose Id is non-empty. Every other
            // channel, including a function channel without an Id, is keyed by TypeUrn.
            if (channel is IPackageFunctionChannelModel functionChannel && !string.IsNullOrEmpty(functionChannel.Id))
            {
                // Function channels use Id
                id = functionChannel.Id;
            }
            else
            {
                // Other channels use URN
                id = channel.TypeUrn;
            }

            // For parent P/func, id ch and ObjectId 3 the key is P/func/ch:3.
            // FindChannelByObjectId hits it for objectId 3, and prefix searches for P/func/ch:
            // include it.
            string key = $"{parentKey}{KeySeparator}{id}{KeySuffixSeparator}{channel.ObjectId}";

            this.AddCachedModel(key, channel);
        }

        #endregion
    }
}
