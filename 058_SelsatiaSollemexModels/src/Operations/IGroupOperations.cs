namespace Selsatia.Sollemex.Models.Operations
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

    /// <summary>
    /// Group operations interface
    /// </summary>
    public interface IGroupOperations
    {
        /// <summary>
        /// Create and return the dynamic model with settings from the group create view
        /// </summary>
        /// <param name="groupName">Distribution group to create</param>
        /// <param name="visible">determines if distribution group is visible</param>
        /// <param name="removAble">determines if distribution group is removable</param>
        /// <param name="models">Current collection link</param>
        /// <returns>IDynamicModel</returns>
        IDynamicModel Create(string groupName, bool visible, bool removAble, IDynamicModelCollection models);
    }
}
