using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    ///     Used to process creating DynamicModel from the old database and creating new API models on the new database.
    /// </summary>
    public interface IUndoRedoOperation
    {
        #region Public Methods

        /// <summary>
        ///     Set function is called , before the model gets inserted or updated in or on the API
        /// </summary>
        /// <param name="model">Model to be changed</param>
        void Execute(IDynamicModel model);

        #endregion
    }
}
