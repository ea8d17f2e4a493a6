using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// Location is 0, so an unset field of this type reads as Location. New models should take the
    /// next free number.
    /// </summary>
    [TypeConverter(typeof(Converter.DefaultEnumTypeConverter<TypedElementTypeEnum>))]
    public enum TypedElementTypeEnum
    {
        // For the Location Model (Verkettung mit anderen Teilen des Visu-Objektbaums)
        Location = 0,
        // For the Trade Model (Gewerkestruktur)
        Trade = 1,
        // For the Profile Model (Raum oder Funktion, bzw. Raumnutzung/Anwendung im aktuellen Projekt)
        Profile = 2,
        // For the Zone Model (Alarmzone)
        Zone = 3,

        // For generic components
        Generic = 4,
        // Types the project converters (Sollemex.Core.Project) create
        Room = 5,
        Default = 6,
        AreaPoint = 7,
        FunctionalInstallationVersions = 8,
        Location_1 = 9,
        Scene = 10,
        System = 11,
    }
}
