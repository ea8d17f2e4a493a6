/*
 * Turns a MenuItemTypes value into display text by returning the matching Resource string. Only
 * the sixteen entries from Building to Folder have a case. Every other value, from Floor onward,
 * reaches the default branch and throws.
 */
namespace Sollemex.VisuModule.Editor.Contracts.Public
{
    using System;

    using Sollemex.VisuModule.Editor.Contracts.Properties;

    /// <summary>
    /// The menu item types extensions.
    /// </summary>
    public static class MenuItemTypesExtensions
    {
        /// <summary>
        /// Callers must pass one of the sixteen mapped values or catch the exception. For example,
        /// Room returns Resource.Room, while Channel throws.
        /// </summary>
        public static string ConvertToString(this MenuItemTypes type)
        {
            // The cases are in alphabetical order, not enum order, so their position in the switch
            // does not affect the result.
            switch (type)
            {
                case MenuItemTypes.Blind:
                    return Resource.Blind;
                case MenuItemTypes.Building:
                    return Resource.Building;
                case MenuItemTypes.BuildingPart:
                    return Resource.BuildingPart;
                case MenuItemTypes.CentralOff:
                    return Resource.CentralOff;
                case MenuItemTypes.Dimmer:
                    return Resource.Dimmer;
                case MenuItemTypes.Folder:
                    return Resource.Folder;
                case MenuItemTypes.Light:
                    return Resource.Light;
                case MenuItemTypes.Presence:
                    return Resource.Presence;
                case MenuItemTypes.Room:
                    return Resource.Room;
                case MenuItemTypes.RootMenu:
                    return Resource.RootMenu;
                case MenuItemTypes.Shutter:
                    return Resource.Shutter;
                case MenuItemTypes.Switch:
                    return Resource.Switch;
                case MenuItemTypes.Temperature:
                    return Resource.Temperature;
                case MenuItemTypes.TradeBlindShutter:
                    return Resource.TradeBlindShutter;
                case MenuItemTypes.TradeLight:
                    return Resource.TradeLight;
                case MenuItemTypes.TradeTemperature:
                    return Resource.TradeTemperature;
                default:
                    // The message is formatted with the invariant culture and shows the member
                    // name, so Channel gives "Unable to convert Channel, to string
                    // representation.". An integer cast to the enum that matches no member, such
                    // as 99, shows as 99. Because the base Exception type is thrown, callers can
                    // only catch it generically.
                    throw new Exception(
                        String.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "Unable to convert {0}, to string representation.",
                            type));
            }
        }
    }
}
