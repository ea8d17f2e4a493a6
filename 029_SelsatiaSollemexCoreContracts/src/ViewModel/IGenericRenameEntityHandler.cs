namespace Selsatia.Sollemex.Core.Contracts.ViewModel
{
    /// <summary>
    /// ValidateName is meant to come before SaveName; it reports problems rather than returning
    /// them.
    /// </summary>
    public interface IGenericRenameEntityHandler
    {
        /// <summary>
        /// Validation of Entity Name.
        /// </summary>
        /// <param name="name">New Name</param>
        void ValidateName(string name);

        /// <summary>
        /// Save Name of Entity.
        /// </summary>
        /// <param name="name">New Name</param>
        void SaveName(string name);
    }
}
