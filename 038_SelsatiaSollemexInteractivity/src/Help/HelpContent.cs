/*
 * Answers the application-wide Help command with a chapter name taken from the visual tree. The
 * first constructed behavior registers a class command binding for ApplicationCommands.Help on
 * FrameworkElement and stores its help provider in a static field. Every constructor overwrites
 * the static region manager. On Help, the search starts at the focused element of the active
 * window and climbs visual parents until a HelpChapter value is set, with fallbacks before Show is
 * called.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;
using Prism.Regions;

namespace Selsatia.Sollemex.Interactivity.Help
{
    public class HelpContent : Behavior<UIElement>
    {
        /// <summary>
        /// Once this is set, later constructors leave helpProvider unchanged, so the provider from
        /// the first constructed instance serves every Help request.
        /// </summary>
        private static bool isApplicationHelpIsRegisterd;
        private static IHelpProvider helpProvider;

        public static readonly DependencyProperty HelpChapterProperty =
            DependencyProperty.Register("HelpChapter", typeof(string), typeof(HelpContent),
                new PropertyMetadata(null));

        private static IRegionManagerWrapper regionManager;

        public HelpContent(IHelpProvider helpProvider, IRegionManagerWrapper regManager)
        {
            OnDemandRegisterApplicationCommandsHelpOnce(helpProvider);
            regionManager = regManager;
        }

        public string HelpChapter { get => (string)GetValue(HelpChapterProperty); set => SetValue(HelpChapterProperty, value); }

        public static void SetHelpChapter(DependencyObject element, string value)
        {
            element.SetValue(HelpChapterProperty, value);
        }
        public static string GetHelpChapter(DependencyObject element)
        {
            return (string)element.GetValue(HelpChapterProperty);
        }

        /// <summary>
        /// Recursive upward search: an element with a non-empty HelpChapter wins, otherwise its
        /// visual parent is tried, and reaching the root returns null. Example: a TextBox with no
        /// chapter inside a Grid set to "Orders" yields "Orders".
        /// </summary>
        private static string FindChapter(DependencyObject sender)

        {

            if(sender == null)
            {
                return null;
            }
            string result = GetHelpChapter(sender);
            if(!string.IsNullOrEmpty(result))
            {
                return result;
            }
            return FindChapter(VisualTreeHelper.GetParent(sender));
        }

        private static void CanExecuteHelp(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void ExecuteHelp(object sender, ExecutedRoutedEventArgs e)
        {
            var source = e.OriginalSource as UIElement;


            UIElement focusedElement =
                Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive) as UIElement;
            focusedElement = FocusManager.GetFocusedElement(focusedElement) as UIElement;

            string helpChapter = FindChapter(focusedElement ?? source);

            const string typeNameofSelsatiaButton = "Selsatia.Sollemex.CustomControls.SelsatiaButton";
            // A source whose runtime type has exactly this full name gets its own search when the
            // search from the focused element found nothing.
            if(source != null && source.GetType().ToString() == typeNameofSelsatiaButton && helpChapter == null)
            {
                helpChapter = FindChapter(source);
            }

            // Only when nothing is focused and no chapter was found does the first active view of
            // MiddleRegion become the search start; helpChapter may still be null when it is
            // passed to Show.
            if(helpChapter == null && focusedElement == null)
            {
                helpChapter = FindChapter((UIElement)regionManager.Regions["MiddleRegion"].ActiveViews.FirstOrDefault());
            }

            helpProvider.Show(helpChapter);
            e.Handled = true;

        }

        private static void OnDemandRegisterApplicationCommandsHelpOnce(IHelpProvider theOnAndOnlyHelpProvider)
        {
            if(!isApplicationHelpIsRegisterd)
            {
                helpProvider = theOnAndOnlyHelpProvider;

                var commandBinding =
                    new CommandBinding(ApplicationCommands.Help, ExecuteHelp, CanExecuteHelp);
                CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), commandBinding);

                isApplicationHelpIsRegisterd = true;
            }
        }
    }
}
