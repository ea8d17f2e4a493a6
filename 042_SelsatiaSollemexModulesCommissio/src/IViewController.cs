namespace Selsatia.Sollemex.Modules.Commissioning
{
    /// <summary>
    /// Provides methods to display module views.
    /// </summary>
    public interface IViewController
    {
        /// <summary>
        /// Shows commissioning container view containing list control.
        /// </summary>
        void ShowCommissioningContainer();
    }
}	
