namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public static class DeviceConstants
   {
      /// <summary>
      /// Default login name for devices.
      /// </summary>
      public const string DefaultUserName = "device";
   }
}
