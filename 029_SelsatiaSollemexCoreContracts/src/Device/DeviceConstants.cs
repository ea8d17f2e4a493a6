namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public static class DeviceConstants
   {
      /// <summary>
      /// Default login name for devices.
      /// </summary>
      public const string DefaultUserName = "device";

      /// <summary>
      /// Child collection of a physical device that holds its logical (sub) devices.
      /// </summary>
      public const Universal.Types.QualifiedName LogicalDeviceCollectionName = Universal.Types.QualifiedName.SubDevices;
   }
}
