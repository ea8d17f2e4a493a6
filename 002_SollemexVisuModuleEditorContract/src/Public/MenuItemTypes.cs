/*
 * Lists the kinds of items in the editor's menu and structure tree. Only the first group, Building
 * through Folder, has a display string in ConvertToString; any later value makes that method
 * throw.
 */
namespace Sollemex.VisuModule.Editor.Contracts.Public
{
    /// <summary>
    /// The menu item types.
    /// </summary>
    public enum MenuItemTypes
    {
        /// <summary>
        /// No explicit values are assigned, so Building is 0 and each entry takes the next integer,
        /// with Folder at 15 and Floor at 16. Inserting or reordering entries shifts the number of
        /// every entry after it.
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
        Folder,

        // The editor's structure, menu, view and channel entries.
        Floor,
        Menu,
        StructureLevel,
        Channel,
        Trade,
        Place,
        SubPlace,
        SubMenu,
        AreaSwitch,
        Structure,
        Module,
        MenuFolder,
        MenuRoom,
        MenuDevice,
        MenuItemOther,
        Visualization,
        VisualizaitonOtherView,
        IpVisualization,
        SafetyView,
        ConfigurationView,
        AlarmView,
        HeatingMainMenu,
        OutdoorTemperature,
        BladeControl,
        AddressGroup,
        Sound,
        BinaryInput,
        SwitchingChannel,
        SwitchingChannelExtended,
        DimmingChannel,
        DimmingChannelExtended,
        DimmingChannelWithStateRgb,
        DimmingChannelWithStateRgbw,
        DimmingTrade,
        DimmingTradeWithDuration,
        DimmingTradeWithDurationAndState
    }
}
