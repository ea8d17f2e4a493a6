using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// NoSubType is 29 here, not 0. That means default(UiTypeEnum) is Building and does not mean
    /// "no sub-object".
    /// </summary>
    [TypeConverter(typeof(Converter.UiTypeEnumConverter))]
    public enum UiTypeEnum
    {
        /// <summary>
        /// Values are explicit and run without gaps from 0 to 52. Room kinds come first, then
        /// NoSubType, then alarm devices.
        /// </summary>
        Building = 0, //Gebäude
        BuildingPart = 1, //Gebäudeteil
        Floor = 2, //Stockwerk
        Stairs = 3, //Treppenhaus
        Corridor = 4, //Flur
        Room = 5, //Raum
        ControlCabinet = 6, // Schaltschrank
        Collection = 7, // Sammlung
        MainSecurityArea = 8, // Hauptsicherheitsbereich
        SecurityArea2 = 9, // Sicherheitsbereich 2
        SecurityArea3 = 10, // Sicherheitsbereich 3
        SecurityArea4 = 11, // Sicherheitsbereich 4
        DcsLine = 12, // DCS-Linie Icon
        Kitchen = 13, // Küche
        DiningRoom = 14, // Essplatz
        LivingRoom = 15, // Wohnraum
        Bedroom = 16, // Schlafzimmer
        Nursery = 17, // Kinderzimmer
        Workroom = 18, // Arbeitszimmer
        VisitorsToilet = 19, // Gäste-WC
        Bathroom = 20, // Bad
        ExerciseRoom = 21, // Gymnastikraum
        Office = 22, // Büro
        ConferenceRoom = 23, // Konferenzraum
        BreakRoom = 24, // Pausenraum
        CoffeeKitchen = 25, // Cafeteria
        Reception = 26, // Empfang
        Canteen = 27, // Kantine
        StoreRoom = 28, // Lagerraum
        NoSubType = 29, // Kein Unterobjekt
        /// <summary>
        /// The numbers for wired and wireless devices interleave with no fixed pattern. For
        /// example, MotionDetectorWireless is 34 and MotionDetector is 50, so code cannot work out
        /// one variant's value from the other's.
        /// </summary>
        DoorWindowContactWireless = 30, // (Funk)-Tür- / Fensterkontakt
        SirenOutdoorWireless = 31, // (Funk)-Außensirene
        KeypadWireless = 32, // (Funk)-Zentrale-Bedieneinheit
        SirenIndoorWireless = 33, // (Funk)-Innensirene
        MotionDetectorWireless = 34, // (Funk)-Bewegungsmelder
        MotionDetectorCamWireless = 35, // (Funk)-Bewegungsmelder mit Kamera
        SmokeDetectorWireless = 36, // (Funk)-Optischer Rauchmelder
        TechnicalContactWireless = 37, // (Funk)-Technischer Melder
        DoorLockWireless = 38, // (Funk)-Schließgerät
        Keyfob = 39, // Funkschlüssel
        ControlUnit = 40, // (Funk)-Zentrale mit eingebauter Sirene
        SirenOutdoor = 41, // Außensirene
        RepeaterWireless = 42, // (Funk)-Repeater
        Keypad = 43, // Bedieneinheit
        SirenIndoor = 44, // Innensirene
        IOModule = 45, // Ausgangsmodul
        IOModuleWireless = 46, // (Funk)-Eingangsmodul
        DoorWindowContact = 47, // Tür-/Fensterkontakt (Selsatia)
        GlassBreakDetector = 48, // Glasbruch-Melder
        GlassBreakDetectorWireless = 49, // (Funk)-Glasbruch-Melder
        MotionDetector = 50, // Bewegungs-Melder
        MotionDetectorCam = 51, // Bewegungs-Melder mit Kamera
        /// <summary>
        /// New entries should continue at 53. None of the existing numbers may be reused or
        /// renumbered.
        /// </summary>
        TechnicalContact = 52, // Technischer Melder
        Undefined = 53,
        Folder = 54,
        DeviceOnly = 55,
        UiFunctionalGroup = 56,
        UiRoomTypeDefault = 57,
        UiRoomTypeBedroom = 58,
        UiRoomTypeFloor = 59,
        UiRoomTypeFloorBasement = 60,
        UiRoomTypeFloorGround = 61,
        UiRoomTypeFloorMezzanine = 62,
        UiRoomTypeFloorPenthouse = 63,
        UiRoomTypeFloorTopmost = 64,
        UiRoomTypeOutside = 65,
        UiRoomTypeSeparator = 66,
        Group = 67,
        Profile = 68,
        // Room templates and room icons of the building wizard and tiles (Sollemex.Core.Ui Buildings)
        MediaRoom = 69,
        CommercialArea = 70,
        FastFoodRestaurant = 71,
        Pharmacy = 72,
        SelfServiceLaundry = 73,
        Post = 74,
        RestaurantPub = 75,
        Balcony = 76,
        ServiceRoom = 77,
        GarageRoom = 78,
        Garden = 79,
        Terrace = 80,
        Garage = 81,
        Car = 82,
        SwimmingPool = 83,
        FreeSpace = 84,
        Load = 85,
        Consumption = 86,
        Charging = 87,
        Feedin = 88,
        Interface_15102016 = 89,
        Room1 = 90,
        Room2 = 91,
        RoomIorTypeI = 92,
        Aussenbereich = 93,
        Aussenbereich2 = 94,
        Garage2 = 95,
    }
}
