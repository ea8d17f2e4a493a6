namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The associations that place an item inside a location (a typed element).
    /// </summary>
    internal static class RelationshipIds
    {
        public const QualifiedName LocationHasComponentId = QualifiedName.ComponentsAndTypedElementAssociation;

        public const QualifiedName LocationHasPhysicalDevice = QualifiedName.TypedElementsAndDevicesAssociation;

        public const QualifiedName LocationHasSubcomponentId = QualifiedName.GenericSubComponentsAndTypedElementAssociation;

        public const QualifiedName LocationHasTechnicalElementId = QualifiedName.GenericComponentsAndTypedElementAssociation;
    }
}
