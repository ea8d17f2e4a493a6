namespace Selsatia.Service.Configuration.Rest
{
    /// <summary>
    /// The endpoint of the configuration service; the host manager names it in an alias only.
    /// </summary>
    public class CompositeEndpoint
    {
    }
}
