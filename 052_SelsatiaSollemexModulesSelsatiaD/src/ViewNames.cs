/*
 * View name constants. Each one equals its own identifier through nameof, so renaming a constant
 * also changes its string value.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
    public class ViewNames
    {
        public const string DeviceNavigationView = nameof(DeviceNavigationView);

        public const string ComponentNavigationView = nameof(ComponentNavigationView);
        public const string ComponentNavigationHeaderView = nameof(ComponentNavigationHeaderView);

        public const string DeviceNavigationHeaderView = nameof(DeviceNavigationHeaderView);
    }
}
