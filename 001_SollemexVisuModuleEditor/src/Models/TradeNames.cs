/*
 * Localized display names for three trades, read from the resources once, when the class is first
 * used.
 */
using Sollemex.VisuModule.Editor.Properties;

namespace Sollemex.VisuModule.Editor.Models
{
   public static class TradeNames
   {
      public static readonly string Light = Resources.LightTradeName;
      public static readonly string BlindAndShutters = Resources.BlindAndShuttersTradeName;
      public static readonly string RoomTemperature = Resources.RoomTemperatureTradeName;
   }
}
