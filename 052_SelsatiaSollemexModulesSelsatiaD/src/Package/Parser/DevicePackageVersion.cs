namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    /// <summary>
    /// The format versions of the package parts; its number is the key the part's parsers are registered under.
    /// </summary>
    public enum DevicePackageVersion
    {
        V1 = 1
    }
}
