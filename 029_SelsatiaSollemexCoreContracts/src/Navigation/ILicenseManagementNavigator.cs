namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// An navigator for the license management.
    /// </summary>
    public interface ILicenseManagementNavigator
    {
        /// <summary>
        /// Executes the navigation.
        /// </summary>
        void Execute();
    }
}
