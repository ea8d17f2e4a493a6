/*
 * Holds the data of a package component: its channels, parameters, subcomponents and channel
 * references sit in string-keyed dictionaries, with settings such as visibility, icon, order and
 * restrictions alongside. The dictionaries are assigned from outside through their dictionary
 * properties, and the enumerations and lookup methods then read them. The dictionaries are never
 * created here, so each must be assigned before the members that read it are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    using Core.Contracts;
    using Core.Contracts.Package;

    public abstract class PackageComponentModelBase :
        PackageModelBase,
        IPackageComponentModelBase
    {
        /// <summary>
        /// Channels and GetChannel read this without a null check, so ChannelDictionary must be
        /// assigned first.
        /// </summary>
        private IDictionary<string, IPackageChannelModel> channels;

        /// <summary>
        /// Filled only through the write-only ParameterDictionary; Parameter and GetParameter read
        /// it without a null check.
        /// </summary>
        private IDictionary<string, IPackageParameterModelBase> parameter;

        private IDictionary<string, IPackageSubComponentModel> subComponents;

        /// <summary>
        /// Gets the systemType.
        /// </summary>
        /// <value>
        /// The systemType.
        /// </value>
        public SystemTypeEnum SystemType { get; internal set; }

        public IEnumerable<IPackageChannelModel> Channels => this.channels.Values;

        public IEnumerable<IPackageParameterModelBase> Parameter => this.parameter.Values;

        public IPackageParameterSetsModel ParameterSets { get; internal set; }

        public IDictionary<string, IPackageChannelModel> ChannelDictionary
        {
            get => this.channels;
            set => this.channels = value;
        }

        /// <summary>
        /// Unlike Channels and Parameter, this yields null rather than throwing when no dictionary
        /// has been assigned.
        /// </summary>
        public IEnumerable<IPackageSubComponentModel> SubComponents => this.subComponents?.Values;

        /// <summary>
        /// The filter is lazy, so it is evaluated again against the current dictionary on each
        /// enumeration.
        /// </summary>
        public IEnumerable<IPackageSubComponentModel> ExtensionComponents =>
            this.SubComponents.Where(subComponent => subComponent.Type == SubComponentType.Extension);

        public IDictionary<string, IPackageSubComponentModel> SubComponentDictionary
        {
            get => this.subComponents;
            set => this.subComponents = value;
        }

        /// <summary>
        /// Write-only, so outside code reaches parameters only through Parameter and GetParameter.
        /// </summary>
        internal IDictionary<string, IPackageParameterModelBase> ParameterDictionary { set => this.parameter = value; }

        public IPackageComponentOrder Order { get; internal set; }

        public IPackageSlotsDefinitionsModel SlotsDefinitions { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the device is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enable { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether visible.
        /// </summary>
        /// <value>
        /// The visible.
        /// </value>
        public bool Visible { get; internal set; }

        /// <summary>
        /// Gets the Icon that this Component should show by default
        /// </summary>
        /// <value>
        /// The Icon that this Component should show by default.
        /// </value>
        public int DefaultIcon { get; internal set; }

        public IDictionary<string, IPackageChannelRefModel> ChannelRefDictionary { get; set; }

        public string Category { get; internal set; }

        public string BaseUrn { get; internal set; }

        public string FieldHandler { get; internal set; }

        public bool Standalone { get; internal set; }

        public TimeSpan ConfigurationEstimate { get; internal set; }

        /// <summary>
        /// Gets the restrictions.
        /// </summary>
        /// <value>
        /// The restrictions.
        /// </value>
        public IEnumerable<IPackageRestrictionModel> Restrictions { get; internal set; }

        public string SortPrefix { get; internal set; }

        /// <summary>
        /// Checks the key first so that an unknown urn gives null instead of the
        /// KeyNotFoundException the indexer would throw.
        /// </summary>
        public IPackageSubComponentModel GetSubComponent(string urn)
        {
            if (!this.subComponents.ContainsKey(urn))
            {
                return null;
            }

            return this.subComponents[urn];
        }

        /// <summary>
        /// Scans the values linearly, matching ReferenceUrn rather than the dictionary key; returns
        /// null when nothing matches.
        /// </summary>
        public IPackageChannelRefModel GetChannelRefByReferenceUrn(string referenceUrn)
        {
            return this.ChannelRefDictionary.Values.FirstOrDefault(ch => ch.ReferenceUrn == referenceUrn);
        }

        /// <summary>
        /// Matches the channel's TypeUrn, not its dictionary key, so this is a linear scan; if
        /// several channels share a TypeUrn, the first in enumeration order wins.
        /// </summary>
        public IPackageChannelModel GetChannel(string urn)
        {
            return this.Channels.FirstOrDefault(ch => ch.TypeUrn == urn);
        }

        /// <summary>
        /// Gives null for an unknown id, the same way GetSubComponent does.
        /// </summary>
        public IPackageParameterModelBase GetParameter(string id)
        {
            if (this.parameter.ContainsKey(id))
            {
                return this.parameter[id];
            }

            return null;
        }
    }
}
