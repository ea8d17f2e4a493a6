/*
 * Swaps the feature's On/Off visibility values so the element is collapsed while the feature is on
 * and visible while off.
 */
using System.Windows;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    public class FeatureToggleVisibilityInversion : FeatureToggleVisibility
    {
        public FeatureToggleVisibilityInversion(string feature)
            : base(feature)
        {
            On = Visibility.Collapsed;
            Off = Visibility.Visible;
        }
    }
}
