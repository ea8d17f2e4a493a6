namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    /// <summary>
    /// Moves the progress of a device along while its components are configured.
    /// </summary>
    internal interface IComponentConfigurationProgressHandler
    {
    }
}
