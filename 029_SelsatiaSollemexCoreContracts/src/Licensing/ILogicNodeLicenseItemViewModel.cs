namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Licence list entry for the licences of a logic node.
    /// </summary>
    public interface ILogicNodeLicenseItemViewModel : ILicenseItemViewModel
    {
    }
}
