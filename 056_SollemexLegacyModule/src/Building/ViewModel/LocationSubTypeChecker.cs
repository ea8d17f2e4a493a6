/*
 * Decides whether a location of one subtype may be placed under a parent of another subtype, using
 * fixed lists of allowed child subtypes. IsValid picks the list from the parent's subtype and
 * checks the new subtype against it; leaf subtypes accept no children and unlisted parents throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public static class LocationSubTypeChecker
    {
        /// <summary>
        /// Children accepted by both Complex and Building parents; Building is in the list, so a
        /// Building may sit inside a Building.
        /// </summary>
        private static readonly IEnumerable<TypedElementSubTypeEnum> AllowedLocationTypesOnBuildings = new[]
        {
            TypedElementSubTypeEnum.Building,
            TypedElementSubTypeEnum.Floor,
            TypedElementSubTypeEnum.Room,
            TypedElementSubTypeEnum.Outside,
            TypedElementSubTypeEnum.Location,
            TypedElementSubTypeEnum.Stair,
        };

        /// <summary>
        /// Holds only Complex, the sole child subtype a Collection parent accepts.
        /// </summary>
        private static readonly IEnumerable<TypedElementSubTypeEnum> AllLocationTypes = new[]
        {
            TypedElementSubTypeEnum.Complex
        };

        /// <summary>
        /// Floor children; Floor and Stair are absent, so IsValid(Floor, Stair) returns false.
        /// </summary>
        private static readonly IEnumerable<TypedElementSubTypeEnum> AllowedForFloor = new[]
        {
            TypedElementSubTypeEnum.Room,
            TypedElementSubTypeEnum.Outside,
            TypedElementSubTypeEnum.Location
        };

        public static bool IsValid(TypedElementSubTypeEnum parentCollectionType, TypedElementSubTypeEnum newType)
        {
            switch (parentCollectionType)
            {
                // Complex and Building share one list, so IsValid(Complex, Building) is true while
                // IsValid(Building, Complex) is false because Complex is not in that list.
                case TypedElementSubTypeEnum.Complex:
                    return AllowedLocationTypesOnBuildings.Contains(newType);

                case TypedElementSubTypeEnum.Building:
                    return AllowedLocationTypesOnBuildings.Contains(newType);

                case TypedElementSubTypeEnum.Floor:
                    return AllowedForFloor.Contains(newType);

                // Room, Stair, Location and Outside are leaves, so every child subtype is
                // rejected.
                case TypedElementSubTypeEnum.Room:
                    return false;

                case TypedElementSubTypeEnum.Stair:
                    return false;

                case TypedElementSubTypeEnum.Location:
                    return false;

                case TypedElementSubTypeEnum.Outside:
                    return false;

                case TypedElementSubTypeEnum.Collection:
                    return AllLocationTypes.Contains(newType);

                // A parent subtype without a case throws rather than returning false, so a new
                // subtype needs its own case here.
                default:
                    throw new ArgumentOutOfRangeException("parentCollectionType");
            }
        }
    }
}
