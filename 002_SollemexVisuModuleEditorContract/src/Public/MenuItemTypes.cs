namespace Sollemex.VisuModule.Editor.Contracts.Public
{
    /// <summary>
    /// The menu item types.
    /// </summary>
    public enum MenuItemTypes
    {
        /// <summary>
        /// Values are implicit from zero in declaration order, so inserting or reordering members
        /// changes the integer behind every later member.
        /// </summary>
        Building, 
        BuildingPart, 
        Room, 
        Light, 
        Blind, 
        Temperature, 
        TradeLight, 
        TradeTemperature, 
        TradeBlindShutter,
        RootMenu,
        Switch, 
        Shutter, 
        Dimmer,
        Presence, 
        CentralOff, 
        Folder
    }
}
