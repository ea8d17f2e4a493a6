namespace Sollemex.LegacyModule.Project.Operations
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

    /// <summary>
    /// The i project copy service interface.
    /// </summary>
    public interface IProjectCopyService
    {
        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="projectModel">
        /// The project model.
        /// </param>
        /// <returns>
        /// <see cref="string"/>
        /// Dest file name.
        /// </returns>        
        Task<string> Execute(IDynamicModel projectModel);
        #endregion
    }
}
