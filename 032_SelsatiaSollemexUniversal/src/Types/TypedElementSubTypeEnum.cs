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
        // Sub types the project converters (Sollemex.Core.Project) read and create
        Locations = 32,
        LocationsExterior = 33,
        LocationsPC = 34,
        Other = 35,
        Undefined = 36,
        FloorLocation = 37,
        FloorBasement = 38,
        FloorGround = 39,
        FloorMezzanine = 40,
        FloorPenthouse = 41,
        FloorTopmost = 42,
        RoomLocation = 43,
        RoomHome = 44,
        RoomBedRoom = 45,
        StairsLocation = 46,
        Garage = 47,
        Garden = 48,
        Shaft = 49,
        Drawer = 50,
        BarricadePane = 51,
        SimpleGroup = 52,
        ComplexGroup = 53,
        SingleFunction = 54,
        Scene = 55,
        SensorScene = 56,
        Datetime = 57,
        Date = 58,
        Time = 59,
        Timeslot = 60,
        TemperatureC = 61,
        TemperatureK = 62,
        Percent = 63,
        ControlDimming = 64,
        ControlUpDown = 65,
        Flag = 66,
        Counter = 67,
        IntegerSigned1Byte = 68,
        IntegerSigned2Bytes = 69,
        Error = 70,
        ErrorWarning = 71,
        Enable = 72,
        StatusValue = 73,
        StatusAction = 74,
        StatusBoolean = 75,
        Display = 76,
        Screen = 77,
        Currency = 78,
        Language = 79,
    }
}
