/*
 * Contract for producing display text for channels, channel references, data points, data point
 * infos, package functions, components and alarms. Every member except
 * GetLocalizedValueOrEntityName takes at least one Action<string> for the resulting text, together
 * with an IWeakEventListenerHost. A few overloads also return Task<string>, so a caller can await
 * the text as well as receive it through the callback. CreateAndCheckOrigin returns an
 * ILocalizationOriginsLoader instead, which compares names against the device-package origin.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IEntityLocalizerFactory
    {
        void Create(IChannelModel channelModel, IDataPointModel associatedDataPoint, Action<string> origin, IWeakEventListenerHost host);
        /// <summary>
        /// Differs from the three-argument channel overload by a bool named origin, and it also
        /// returns Task&lt;string&gt;.
        /// </summary>
        Task<string> Create(IChannelModel channelModel, Action<string> setValue, bool origin, IWeakEventListenerHost host);
        ILocalizationOriginsLoader CreateAndCheckOrigin(IChannelModel channelModel, Action<string> setValue, IWeakEventListenerHost host);
        void Create(IDataPointModel dataPointModel, Action<string> setValue, IWeakEventListenerHost host);
        void Create(string urn, IDataPointModel dataPointModel, Action<string> setValue, IWeakEventListenerHost host);
        void CreateKnxDataPointInfo(IDataPointInfo knxDataPointInfo, Action<string> setValue, IWeakEventListenerHost host);
        void Create(IPackageFunctionChannelModel packageFunctionChannelModel, Action<string> setValue, IWeakEventListenerHost host);
        void CreateGroupName(IPackageFunctionChannelModel packageFunctionChannelModel, Action<string> setValue, IWeakEventListenerHost host);
        Task<string> Create(IPackageAlarmComponentModel packageAlarmComponentModel, Action<string> setValue, IWeakEventListenerHost host);
        void Create(IFunctionModel packageFunctionChannelModel, Action<string> setValue, IWeakEventListenerHost host);
        /// <summary>
        /// Works out a string from the channel model and the two names passed in, with no callback
        /// or listener host.
        /// </summary>
        string GetLocalizedValueOrEntityName(IChannelModel channelModel, string originDefaultName, string localizedDefaultName);
        /// <summary>
        /// Takes two separate callbacks, one for the origin name and one for the localized default
        /// value.
        /// </summary>
        void Create(IChannelModel channelModel, Action<string> setOrigin, Action<string> setLocalizedDefaultValue, IWeakEventListenerHost host);
        void Create(IChannelModel channelModel, Action<string> setValue, IWeakEventListenerHost host);
        void Create(IChannelRefModel channelRefModel, Action<string> setValue, IWeakEventListenerHost host);
        void Create(IComponentModelBase componentModel, Action<string> setValue, IWeakEventListenerHost host);
        Task<string> Create(IAlarmComponentModel alarmComponentModel, Action<string> setValue, IWeakEventListenerHost host);
    }
}
