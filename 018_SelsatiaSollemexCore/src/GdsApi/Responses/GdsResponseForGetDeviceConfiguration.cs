namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using System;
  using System.Collections.Generic;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
  using Selsatia.Sollemex.Core.Device;

  /// <summary>This class represents a response for getting the device configuration.</summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetDeviceConfiguration" />
  public class GdsResponseForGetDeviceConfiguration : GdsResponseBase, IGdsResponseForGetDeviceConfiguration
  {
    private readonly Lazy<IIpConfiguration> lazyIpCponfiguration;
    private readonly Lazy<ITimeZone> lazyTimeConfiguration;

    public GdsResponseForGetDeviceConfiguration()
    {
      // Both views are built once, on first read, from the property values at that moment; later
      // setter changes are not reflected.
      this.lazyIpCponfiguration = new Lazy<IIpConfiguration>(this.GetIpConfiguration);
      this.lazyTimeConfiguration = new Lazy<ITimeZone>(this.GetTimeConfiguration);
    }



    /// <summary>
    /// Gets the ip address.
    /// </summary>
    public string IpAddress { get; internal set; }

    /// <summary>
    /// Gets the subnet mask.
    /// </summary>
    public string SubnetMask { get; internal set; }

    /// <summary>
    /// Gets the DHCP.
    /// </summary>
    public bool? Dhcp { get; internal set; }

    /// <summary>
    /// Gets the default gateway.
    /// </summary>
    public string DefaultGateway { get; internal set; }

    /// <summary>
    /// Gets the name server.
    /// </summary>
    public string NameServer { get; internal set; }

    /// <summary>
    /// Gets the name server2.
    /// </summary>
    public string NameServer2 { get; internal set; }

    /// <summary>
    /// Gets the name of the entity.
    /// </summary>
    public string EntityName { get; internal set; }

    /// <summary>
    /// Gets the name of the logical.
    /// </summary>
    public string LogicalName { get; internal set; }

    /// <summary>
    /// Gets the project id.
    /// </summary>
    public string ProjectId { get; internal set; }

    /// <summary>
    /// Gets the NTP.
    /// </summary>
    public bool? Ntp { get; internal set; }

    /// <summary>
    /// Gets the NTP interval.
    /// </summary>
    public int? NtpInterval { get; internal set; }

    /// <summary>
    /// Gets the NTP server address.
    /// </summary>
    public string NtpServerAddress { get; internal set; }

    /// <summary>
    /// Gets the time zone identifier.
    /// </summary>
    public int? TimeZoneId { get; internal set; }

    /// <summary>
    /// Gets the time.
    /// </summary>
    public string Time { get; internal set; }

    /// <summary>
    /// Gets the UTC time.
    /// </summary>
    public string UtcTime { get; internal set; }

    /// <summary>
    /// Gets the factory password active.
    /// </summary>
    public bool FactoryPasswordActive { get; internal set; }

    /// <summary>
    /// Gets the ip configuration.
    /// </summary>
    public IIpConfiguration IpConfiguration
    {
      get
      {
        return this.lazyIpCponfiguration.Value;
      }
    }

    /// <summary>
    /// Gets the time configuration.
    /// </summary>
    public ITimeZone TimeConfiguration
    {
      get
      {
        return this.lazyTimeConfiguration.Value;
      }
    }

    /// <summary>
    /// Ipc is public while NonIpc is internal, so only Ipc can be read from outside the assembly.
    /// </summary>
    public IDictionary<string, string> Ipc { get; set; }

    internal IDictionary<string, IDictionary<string, string>> NonIpc { get; set; }



    /// <summary>
    /// returns a default instance if a response is missing.
    /// </summary>
    public static IGdsResponseForGetDeviceConfiguration CreateDefault()
    {
      // Every optional field stays null in the default, and IpConfiguration gives null addresses
      // with Dhcp false.
      return new GdsResponseForGetDeviceConfiguration { HasError = true };
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // NtpInterval appears twice in this text, and FactoryPasswordActive is not shown.
      return $"GdsResponseForGetDeviceConfiguration | {base.ToString()}; IpAddress: {this.IpAddress}; SubnetMask: {this.SubnetMask}; Dhcp: {this.Dhcp}; DefaultGateway: {this.DefaultGateway}; NameServer: {this.NameServer}; NameServer2: {this.NameServer2}; EntityName: {this.EntityName}; LogicalName: {this.LogicalName}; ProjectId: {this.ProjectId}; Ntp: {this.Ntp}; NtpInterval: {this.NtpInterval}; NtpInterval: {this.NtpInterval}; NtpServerAddress: {this.NtpServerAddress}; TimeZoneId: {this.TimeZoneId}; Time: {this.Time}; UtcTime: {this.UtcTime}";
    }

    private IIpConfiguration GetIpConfiguration()
    {
      return new IpConfiguration
      {
        DefaultGateway = this.DefaultGateway,
        Dhcp = this.Dhcp.GetValueOrDefault(),
        IpAddress = this.IpAddress,
        SubnetMask = this.SubnetMask,
        PrimaryDns = this.NameServer,
        SecondaryDns = this.NameServer2
      };
    }

    private ITimeZone GetTimeConfiguration()
    {
      // A missing TimeZoneId becomes 0, and the third argument is always 0.
      return new Device.TimeZone(
        this.TimeZoneId.GetValueOrDefault(), this.Time, 0);
    }
  }
}
