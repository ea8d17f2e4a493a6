using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// Values are written out explicitly, so reordering these lines is harmless, but changing a
    /// number breaks stored data. NoSubType is 0, which is also the value of
    /// default(TypedElementSubTypeEnum).
    /// </summary>
    [TypeConverter(typeof(Converter.TypedElementSubTypeEnumConverter))]
    public enum TypedElementSubTypeEnum
    {
        NoSubType = 0,
        Collection = 1,
        Building = 2,
        BuildingPart = 3,
        Floor = 4,
        Stairs = 5,
        Corridor = 6,
        Room = 7,
        ControlCabinet = 8,
        SecurityArea = 9,
        DcsLine = 10,
        Switching = 11,
        Lighting = 12,
        /// <summary>
        /// These numbers do not line up with UiTypeEnum members of the same name. Building is 2
        /// here and 0 there, so converting between the two enums needs an explicit mapping, not a
        /// cast.
        /// </summary>
        Hvac =13,
        Covering =14,
        Monitor = 15,
        Control = 16,
        Security = 17,
        Timer = 18,
        Scenes = 19,
        Sequences = 20,
        Logic = 21,
        Cameras = 22,
        Multimedia = 23,
        Links = 24,
        User = 25,
        Project = 26,
        Area = 27,
        Group = 28,
        OtherRoom = 29,
        Compatible = 30,
        WelcomeLayer = 31,
    }
}
