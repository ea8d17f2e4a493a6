namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The i typed element template factory.
    /// </summary>
    public interface ITypedElementTemplateFactory
    {
        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="subType">
        /// The sub type.
        /// </param>
        /// <param name="roomSubType">
        /// The room Sub Type.
        /// </param>
        /// <param name="entityName">
        /// The entity name.
        /// </param>
        /// <param name="parentId">
        /// The parent id.
        /// </param>
        /// <param name="smartIndex">
        /// The smart index.
        /// </param>
        /// <returns>
        /// The dynamic template with already configured properties. <see cref="IDynamicTemplate"/>.
        /// </returns>
        IDynamicTemplate Create(TypedElementSubTypeEnum subType, TypedElementRoomSubTypeEnum roomSubType, string entityName, IIdObject parentId, int smartIndex);

        /// <summary>
        /// The create building.
        /// </summary>
        /// <param name="entityName">
        /// The entity name.
        /// </param>
        /// <param name="smartIndex">
        /// The smart index.
        /// </param>
        /// <returns>
        /// The dynamic template with already configured properties. <see cref="IDynamicTemplate"/>.
        /// </returns>
        IDynamicTemplate CreateBuilding(string entityName, int smartIndex);
    }
}
