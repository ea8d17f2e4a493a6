/*
 * Groups visited alarm objects by the security area they belong to, collecting them in Result
 * keyed by area. The physical device and components take their area from their location. The
 * sub-device and channels instead climb their parent chain through the repository until they reach
 * a component or physical device. External detector channels may go to the area picked by the last
 * digit of their logical name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    public class SecurityAreaAssociationVisitor : IVisitor
    {
        private readonly IZoneService zoneService;
        private readonly IRepositoryFactory repositoryFactory;

        public SecurityAreaAssociationVisitor(IZoneService zoneService, IRepositoryFactory repositoryFactory)
        {
            this.zoneService = zoneService;
            this.repositoryFactory = repositoryFactory;

            Result = new Dictionary<ISecurityAreaModel, IList<IServiceObject>>();
        }

        public IDictionary<ISecurityAreaModel, IList<IServiceObject>> Result { get; private set; }

        public void Visit(IPhysicalDeviceModel device)
        {
            Add(device);
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice)
        {
            // With level 1, only the object one step up is tested for an area; anything other than
            // a component or physical device there ends in null.
            var o = FindParentsSecurityAssociation(subDevice, 1);

            AddToMap(o, subDevice);
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice, IAlarmComponentModel alarmComponent)
        {
            Add(alarmComponent);
        }

        public void Visit(IChannelModel channel)
        {
            ISecurityAreaModel o = null;

            // Because the type is compared exactly, subclasses of ExternalDetectorChannelModel
            // take the parent-chain route.
            if (channel.GetType() == typeof (ExternalDetectorChannelModel))
            {
                var detectorArea = zoneService.GetAllZones<ISecurityAreaModel>()
                    .First(p => p.UiType == GetSecurityAreaUITypeEnumFromLogicalName(((ExternalDetectorChannelModel)channel).LogicalName));

                // If the area picked by the logical name does not accept external detectors, the
                // channel falls back to its parents' area.
                o = detectorArea.ExternalDetectors ? detectorArea : FindParentsSecurityAssociation(channel, 2); 
            }
            else
            {
                o = FindParentsSecurityAssociation(channel, 2);    
            }

            AddToMap(o, channel);
        }

        private void Add(IServiceObject obj)
        {
            // Repeater wireless components always go to the main security area, whatever their
            // location. First throws if the chosen query finds no matching zone.
            var area = (obj is IRepeaterWirelessComponentModel) 
                ? zoneService.GetAllZones<ISecurityAreaModel>()
                             .First(zone => zone.UiType == UiTypeEnum.MainSecurityArea)
                : zoneService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(obj)
                .First(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea);

            if (area != null)
            {
                AddToMap(area, obj);    
            }
        }

        private void AddToMap(ISecurityAreaModel zoneModel, IServiceObject obj)
        {
            if (!Result.ContainsKey(zoneModel))
            {
                Result.Add(zoneModel, new List<IServiceObject> { obj });
            }
            else
            {
                Result[zoneModel].Add(obj);
            }
        }

        /// <summary>
        /// Each level tests whether obj is a component or physical device. If not, it loads the
        /// object identified by obj.Id.GetParentIdObject() and recurses with one level fewer. A
        /// channel at level 2 whose parent is a component stops there; otherwise the next step up
        /// is tested. A fresh repository is opened and disposed on every level.
        /// </summary>
        private ISecurityAreaModel FindParentsSecurityAssociation(IServiceObject obj, int levelCount)
        {
            using (var m = repositoryFactory.CreateRepository())
            {
                if (levelCount >= 0)
                {
                    if (obj is IAlarmComponentModel || obj is IPhysicalDeviceModel)
                    {
                        return zoneService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(obj)
                                          .FirstOrDefault(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea);
                    }

                    var model = m.GetById<IServiceObject>(obj.Id.GetParentIdObject());

                    return FindParentsSecurityAssociation(model, levelCount - 1); 
                }

                return null;
            }
        }

        /// <summary>
        /// Only the final character counts: "Zone3" gives SecurityArea3, "Zone12" gives
        /// SecurityArea2, and any other ending, such as "Zone5", gives the main area. logicalName
        /// must not be null.
        /// </summary>
        private UiTypeEnum GetSecurityAreaUITypeEnumFromLogicalName(string logicalName)
        {
            if (logicalName.EndsWith("1"))
            {
                return UiTypeEnum.MainSecurityArea;
            }
            if (logicalName.EndsWith("2"))
            {
                return UiTypeEnum.SecurityArea2;
            }
            if (logicalName.EndsWith("3"))
            {
                return UiTypeEnum.SecurityArea3;
            }
            if (logicalName.EndsWith("4"))
            {
                return UiTypeEnum.SecurityArea4;
            }

            return UiTypeEnum.MainSecurityArea;
        }
    }
}
