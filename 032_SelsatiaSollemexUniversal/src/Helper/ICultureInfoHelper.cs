using System.Globalization;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// The cultures of the user interface and of the system.
    /// </summary>
    public interface ICultureInfoHelper
    {
        CultureInfo UiCulture { get; }

        CultureInfo SystemCulture { get; }
    }
}
