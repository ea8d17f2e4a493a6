namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// Extension class for typed element sub type enum
    /// </summary>
    public static class TypedElementSubTypeEnumExtensions
    {
        /// <summary>
        /// Indicates whether the specified  <see cref="TypedElementSubTypeEnum"/> can contain devices
        /// </summary>
        /// <param name="subType">The sub type.</param>        
        /// <returns>Whether the specified <see cref="TypedElementSubTypeEnum"/> can contain devices</returns>
        public static bool CanContainDevices(this TypedElementSubTypeEnum subType)
        {
            // Only these four leaf kinds may hold devices. Building, BuildingPart, Floor,
            // Collection, SecurityArea and NoSubType return false.
            return subType == TypedElementSubTypeEnum.Room
                   || subType == TypedElementSubTypeEnum.Stairs
                   || subType == TypedElementSubTypeEnum.Corridor
                   || subType == TypedElementSubTypeEnum.ControlCabinet;
        }

        /// <summary>
        /// Indicates whether the specified <see cref="TypedElementSubTypeEnum"/> can contain type elements
        /// </summary>
        /// <param name="subType">The sub type.</param>        
        /// <returns>Whether the specified <see cref="TypedElementSubTypeEnum"/> can contain type elements</returns>
        public static bool CanContainsTypeElements(this TypedElementSubTypeEnum subType)
        {
            // NoSubType counts as a container for elements. Room, Stairs, Corridor and
            // ControlCabinet never appear in both this check and CanContainDevices. Building is in
            // neither list.
            return subType == TypedElementSubTypeEnum.NoSubType
                   || subType == TypedElementSubTypeEnum.BuildingPart
                   || subType == TypedElementSubTypeEnum.Floor;
        }
    }
}
