namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Checks if a location sub type is valid in relation to another sub type
    /// </summary>
    public static class LocationSubTypeChecker
    {
        /// <summary>
        /// Determines whether validation the specified parent collection type is valid for new type.
        /// </summary>
        /// <param name="parentCollectionType">Type of the parent.</param>
        /// <param name="newType">The new object type.</param>
        /// <returns>
        ///   <c>true</c> if the specified parent collection type is valid; otherwise, <c>false</c> .
        /// </returns>
        public static bool IsValid(TypedElementSubTypeEnum parentCollectionType, TypedElementSubTypeEnum newType)
        {
            // Under the project itself, any subtype is allowed.
            if (parentCollectionType.Equals(TypedElementSubTypeEnum.Project))
            {
                return true;
            }

            switch (newType)
            {
                // An OtherRoom cannot sit directly inside another OtherRoom.
                case TypedElementSubTypeEnum.OtherRoom:
                    return !parentCollectionType.Equals(TypedElementSubTypeEnum.OtherRoom);
                // Below project level, a Floor may only be placed in a Floor.
                case TypedElementSubTypeEnum.Floor:
                    return parentCollectionType.Equals(TypedElementSubTypeEnum.Floor);
                case TypedElementSubTypeEnum.Area:
                    // For example, an Area under a Building is rejected.
                    return parentCollectionType.Equals(TypedElementSubTypeEnum.Floor) ||
                           parentCollectionType.Equals(TypedElementSubTypeEnum.Area);
                // Building and Group share one rule: allowed under Floor, Area or Building.
                case TypedElementSubTypeEnum.Building:
                case TypedElementSubTypeEnum.Group:
                    return parentCollectionType.Equals(TypedElementSubTypeEnum.Floor) ||
                           parentCollectionType.Equals(TypedElementSubTypeEnum.Area) ||
                           parentCollectionType.Equals(TypedElementSubTypeEnum.Building);
                // A Room cannot sit directly inside another Room.
                case TypedElementSubTypeEnum.Room:
                    return !parentCollectionType.Equals(TypedElementSubTypeEnum.Room);
                // Subtypes not listed above have no placement restriction.
                default:
                    return true;
            }
        }
    }
}
