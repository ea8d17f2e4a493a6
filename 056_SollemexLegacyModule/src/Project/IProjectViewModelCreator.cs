namespace Sollemex.LegacyModule.Project
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

    using Sollemex.LegacyModule.Contracts.Project;

    /// <summary>
    /// The ProjectViewModelCreator interface.
    /// </summary>
    public interface IProjectViewModelCreator
    {
        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="IProjectViewModel"/>.
        /// </returns>
        IProjectViewModel Create(IDynamicModel model);
    }
}
