namespace Selsatia.Sollemex.Core.Project
{
    using Prism.Modularity;

    /// <summary>
    /// Sollemex Core Project module.
    /// </summary>
    public class CoreProjectModule : IModule
    {
        #region Public Methods and Operators

        /// <summary>
        /// Method for module initialization.
        /// </summary>
        public void Initialize()
        {
        }

        #endregion
    }
}
