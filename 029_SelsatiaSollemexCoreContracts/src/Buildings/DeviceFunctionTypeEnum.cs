using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    /// <summary>
    /// Qualified names of the device functions the app shows in a location: the system functions are
    /// associated with the location (as in VisibleBuildingItemsCollection), the combined ones are
    /// held in a functions child collection.
    /// </summary>
    public static class DeviceFunctionTypeEnum
    {
        public static QualifiedName System => QualifiedName.Function;

        public static QualifiedName Combined => QualifiedName.Functions;
    }
}
