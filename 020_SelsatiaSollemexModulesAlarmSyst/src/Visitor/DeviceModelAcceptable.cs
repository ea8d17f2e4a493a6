/*
 * Lets a visitor walk one device and its alarm system. The device itself is visited only when it
 * is physical. Its single alarm-system sub-device is then wrapped by the injected factory and
 * accepts the same visitor.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
  public class DeviceModelAcceptable
  {
    private readonly IDeviceModel physicalDevice;
    private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;
    private readonly Func<IAlarmSystemDeviceModel, AlarmSystemDeviceModelAcceptable> alarmSystemDeviceModelAcceptableCreator;

    public DeviceModelAcceptable(IDeviceModel physicalDevice, IAllDevicesCollectionProvider allDevicesCollectionProvider, Func<IAlarmSystemDeviceModel, AlarmSystemDeviceModelAcceptable> alarmSystemDeviceModelAcceptableCreator)
    {
      this.physicalDevice = physicalDevice;
      this.allDevicesCollectionProvider = allDevicesCollectionProvider;
      this.alarmSystemDeviceModelAcceptableCreator = alarmSystemDeviceModelAcceptableCreator;
    }

    public void Accept(IVisitor visitor)
    {
      if (physicalDevice.IsPhysicalDevice)
        visitor.Visit(physicalDevice);

      // Single throws unless exactly one alarm-system sub-device exists, and this runs even when
      // the device itself was not visited.
      var alarmSystemDeviceModel = allDevicesCollectionProvider.GetSubDevices<IAlarmSystemDeviceModel>(physicalDevice).Single();

      alarmSystemDeviceModelAcceptableCreator.Invoke(alarmSystemDeviceModel).Accept(visitor);
    }
  }
}
