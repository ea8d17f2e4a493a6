/*
 * Turns a value into an icon in one direction only, from the value to a resource found on the main
 * window. The type checks run in a fixed order, and a value that matches none of them falls back
 * to a new, empty DrawingBrush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Interactivity.Converter
{
    /// <summary>
    /// Maps a room subtype enum, a room or a location to an icon resource named
    /// "SelsatiaIconBuildingStructure" plus the enum member name.
    /// </summary>
    public class BuildingTemplateToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var brush = new DrawingBrush();

            if (value is TypedElementRoomSubTypeEnum)
            {
                return
                    Application.Current.MainWindow
                        .TryFindResource("SelsatiaIconBuildingStructure" + Enum.GetName(typeof(TypedElementRoomSubTypeEnum), value));
            }


            // For a location-base value, the room-type interface is tried before the location
            // interface, so an object implementing both gets its room-type icon. A plain location
            // builds its key from TypedElementSubTypeEnum instead.
            if (value is ILocationBase)
            {
                var roomType = value as IRoomType;
                if (roomType != null)
                {
                    // TryFindResource returns null when no resource has the built key, so a
                    // missing icon yields null rather than the empty brush.
                    return
                        Application.Current.MainWindow
                            .TryFindResource("SelsatiaIconBuildingStructure" + Enum.GetName(typeof(TypedElementRoomSubTypeEnum), roomType.RoomType));
                }

                var typedElement = value as ILocation;
                if (typedElement != null)
                {
                    return
                        Application.Current.MainWindow
                            .TryFindResource("SelsatiaIconBuildingStructure" + Enum.GetName(typeof(TypedElementSubTypeEnum), typedElement.SubType));
                }
            }

            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
