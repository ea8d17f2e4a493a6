/*
 * Decides whether a location element of one sub-type may be added to a parent collection of
 * another, using fixed allow-lists held in static fields. Complex accepts only Building; Building
 * and Deck accept Deck, Floor, Room, Space, Group and Zone; Floor accepts Room, Space and Group;
 * Zone, Group, Room and Space accept nothing.
 */
namespace Selsatia.Sollemex.Core.Buildings.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Universal.Types;

    public static class LocationSubTypeChecker
    {
        #region Fields

        private static readonly IEnumerable<TypedElementSubTypeEnum> AllLocationTypes = new[]
            {
                TypedElementSubTypeEnum.Building
            };

        /// <summary>
        /// Children allowed under a Building or a Deck; Deck is in the list itself, so decks can
        /// nest in decks.
        /// </summary>
        private static readonly IEnumerable<TypedElementSubTypeEnum> AllowedLocationTypesOnBuildings =
            new[]
                {
                    TypedElementSubTypeEnum.Deck, TypedElementSubTypeEnum.Floor, TypedElementSubTypeEnum.Room, 
                    TypedElementSubTypeEnum.Space, TypedElementSubTypeEnum.Group, TypedElementSubTypeEnum.Zone
                };

        /// <summary>
        /// Children allowed under a Floor; it is set in the static constructor, so it is ready
        /// before IsValid first runs.
        /// </summary>
        private static readonly IEnumerable<TypedElementSubTypeEnum> AllowedForFloor;

        #endregion Fields

        #region Constructors and Destructors

        static LocationSubTypeChecker()
        {
            AllowedForFloor = new[]
                {
                    TypedElementSubTypeEnum.Room, TypedElementSubTypeEnum.Space, TypedElementSubTypeEnum.Group
                };
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        public static bool IsValid(TypedElementSubTypeEnum parentCollectionType, TypedElementSubTypeEnum newType)
        {
            // Each known parent kind picks an allow-list; for example, parent Floor with new type
            // Zone gives false, since Zone is not in AllowedForFloor.
            switch (parentCollectionType)
            {
                case TypedElementSubTypeEnum.Building:
                    return AllowedLocationTypesOnBuildings.Contains(newType);

                case TypedElementSubTypeEnum.Deck:
                    return AllowedLocationTypesOnBuildings.Contains(newType);

                case TypedElementSubTypeEnum.Floor:
                    return AllowedForFloor.Contains(newType);

                // Leaf kinds take no children, whatever the new type is.
                case TypedElementSubTypeEnum.Zone:
                case TypedElementSubTypeEnum.Group:
                case TypedElementSubTypeEnum.Room:
                case TypedElementSubTypeEnum.Space:
                    return false;

                case TypedElementSubTypeEnum.Complex:
                    return AllLocationTypes.Contains(newType);

                // Any other parent sub-type throws instead of returning false, so callers may pass
                // only the kinds listed above.
                default:
                    throw new ArgumentOutOfRangeException("parentCollectionType");
            }
        }

        #endregion Public Methods and Operators
    }
}
