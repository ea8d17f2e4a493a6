/*
 * Turns a solid-colour brush into four decimal strings in alpha, red, green, blue order, each
 * channel 0 to 255, so opaque red gives "255", "255", "0", "0".
 */
using System.Windows.Media;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class BrushExtension
    {
        public static string[] ToStringArray(this Brush brush)
        {
            var castedBrush = brush as SolidColorBrush;
            return new string[] { castedBrush.Color.A.ToString(), castedBrush.Color.R.ToString(), castedBrush.Color.G.ToString(), castedBrush.Color.B.ToString() };
        }
    }
}
