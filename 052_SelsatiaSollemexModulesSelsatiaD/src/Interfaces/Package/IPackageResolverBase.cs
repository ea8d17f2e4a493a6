/*
 * Resolves package models by package id: devices, sub-devices by system type, functions,
 * components, sub-components, alarm components, and the channels under each. InitializeOriginAsync
 * is the only asynchronous member, and every lookup returns its model synchronously.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IPackageResolverBase
    {
        Task InitializeOriginAsync();

        IPackageDeviceModel GetDevice(string packageId);

        IPackageSubDeviceModel GetSubDevice(string packageId, Core.Contracts.SystemTypeEnum systemType);

        /// <summary>
        /// Channel lookups come in pairs: one by channel URN alone and one that also takes a
        /// channel name. Both take an objectId that is -1 when omitted.
        /// </summary>
        IPackageChannelModel GetSubDeviceChannel(string packageId, string channelUrn, int objectId = -1);

        IPackageChannelModel GetSubDeviceChannel(string packageId, string channelUrn, string channelName, int objectId = -1);

        IPackageFunctionModel GetFunction(string packageId, string functionUrn);

        IPackageChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelUrn, int objectId = -1);

        IPackageChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelUrn, string channelName, int objectId = -1);

        IPackageComponentModel GetComponent(string packageId, string typeUrn);

        IPackageChannelModel GetComponentChannel(string packageId, string componentUrn, string channelUrn, int objectId = -1);

        IPackageChannelModel GetComponentChannel(string packageId, string componentUrn, string channelUrn, string channelName, int objectId = -1);

        /// <summary>
        /// Sub-components are addressed by both the component type URN and the sub-component type
        /// URN, and their channel lookups add the channel URN to both.
        /// </summary>
        IPackageSubComponentModel GetSubComponent(string packageId, string componentTypeUrn, string subComponentTypeUrn);

        IPackageChannelModel GetSubComponentChannel(string packageId, string componentUrn, string subComponentUrn, string channelUrn, int objectId = -1);

        IPackageChannelModel GetSubComponentChannel(string packageId, string componentUrn, string subComponentUrn, string channelUrn, string channelName, int objectId = -1);

        /// <summary>
        /// Alarm components and their channels follow the same pattern as functions, keyed by an
        /// alarm component URN in place of a function URN.
        /// </summary>
        IPackageAlarmComponentModel GetAlarmComponent(string packageId, string alarmComponentUrn);

        IPackageChannelModel GetAlarmComponentChannel(string packageId, string alarmComponentUrn, string channelUrn, int objectId = -1);

        IPackageChannelModel GetAlarmComponentChannel(string packageId, string alarmComponentUrn, string channelUrn, string channelName, int objectId = -1);
    }
}
