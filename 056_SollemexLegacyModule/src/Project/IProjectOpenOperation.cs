namespace Sollemex.LegacyModule.Project
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

    /// <summary>
    /// The i project open operation.
    /// </summary>
    public interface IProjectOpenOperation
    {
        /// <summary>
        /// Gets the version match.
        /// </summary>
        bool VersionMatches { get; }

        /// <summary>
        /// The handle version mismatch.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        void HandleVersionMismatch(IDynamicModel model);
    }
}
