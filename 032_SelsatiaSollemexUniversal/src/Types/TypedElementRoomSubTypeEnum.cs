namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// Kind of room of a room template; its name also picks the template's icon.
    /// </summary>
    public enum TypedElementRoomSubTypeEnum
    {
        None,
        Undefined,
        Room,
        Building,
        Corridor,
        LivingRoom,
        Bathroom,
        BedroomKids,
        BedroomParents,
        Washroom,
        WashMachine,
        Outdoor,
        EG_Flur,
        Office,
        Reception,
        Restaurant,
        Hotel,
        Medical,
        Commerce
    }
}
