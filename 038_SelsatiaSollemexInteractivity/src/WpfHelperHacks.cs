using System.Reflection;
using System.Windows;

namespace Selsatia.Sollemex.Interactivity
{
    /// <summary>
    /// Sets the process-wide menu drop alignment back to false through a private SystemParameters
    /// field. It does nothing if the field is absent.
    /// </summary>
    public static class WpfHelperHacks
    {
        // Workaround for bug in .NET Framework SystemParameters class where it resets the
        // global menu dropdown alignment preference on every WPF window activation.
        // This is a known bug (https://stackoverflow.com/questions/1124919/what-really-happens-with-context-menu-opening-direction-is-it-real-bug)

        // Call this method ONCE and BEFORE UI is loaded (e.g. right after App.xaml InitializeComponent())


        // ReSharper disable once InconsistentNaming
        public static void SetAlignment()
        {
            if(SystemParameters.MenuDropAlignment)
            {
                FieldInfo fi = typeof(SystemParameters).GetField("_menuDropAlignment",
                    BindingFlags.NonPublic | BindingFlags.Static);
                fi?.SetValue(null, false);
            }
        }
    }
}
