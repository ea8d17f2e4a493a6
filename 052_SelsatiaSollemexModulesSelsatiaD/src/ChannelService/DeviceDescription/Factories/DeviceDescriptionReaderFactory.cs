namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.DeviceDescription.Factories
{
  using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.DeviceDescription;
  using System;

  /// <summary>
  /// Creates reader instances base on input location information
  /// </summary>
  public class DeviceDescriptionReaderFactory : IDeviceDescriptionReaderFactory
  {
    /// <summary>
    /// Starts actual data reading implementation.
    /// </summary>
    private readonly Func<IDeviceDescriptions, IDeviceDescriptionReader> createDeviceDescriptionReader;

    /// <summary>
    /// Underlying factory to read data from FS or other communication channels
    /// </summary>
    private readonly DeviceDescriptionsFactory definitionsFactory;

    public DeviceDescriptionReaderFactory(DeviceDescriptionsFactory definitionsFactory, Func<IDeviceDescriptions, IDeviceDescriptionReader> createDeviceDescriptionReader)
    {
      this.createDeviceDescriptionReader = createDeviceDescriptionReader;

      this.definitionsFactory = definitionsFactory;
    }

    #region IDeviceDescriptionReaderFactory Members

    public IDeviceDescriptionReader Create<T>(T information)
    {
      // Which description source is built depends on the information passed in; this factory only
      // forwards it.
      var definitions = this.definitionsFactory.Create(information);

      // The new reader owns the descriptions and disposes them when it is disposed.
      return this.createDeviceDescriptionReader.Invoke(definitions);
    }

    #endregion
  }
}
