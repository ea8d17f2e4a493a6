/*
 * Sets each window's XAML language from the current thread's UI culture, so bindings format
 * numbers and dates in that culture.
 */
using System.Windows;
using System.Windows.Markup;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaWindowBase: Window
    {

        public SelsatiaWindowBase()
        {
            Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag);
        }
    }

    public class SelsatiaWindowShell : SelsatiaWindowBase { }
}
