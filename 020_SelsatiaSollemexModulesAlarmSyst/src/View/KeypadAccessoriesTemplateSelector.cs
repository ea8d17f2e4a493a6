/*
 * Chooses the keypad accessories template only for sidebar incarnators whose view model is an
 * IKeypadWirelessComponentSidebarViewModel. Every other item gets the empty template.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public class KeypadAccessoriesTemplateSelector : DataTemplateSelector
    {
        #region [Default Properties]

        public DataTemplate KeypadAccessoriesTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        #endregion

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not IAlarmComponentSidebarViewModelIncarnator, including null, fall
            // through to EmptyTemplate.
            if (!(item is IAlarmComponentSidebarViewModelIncarnator viewModelIncarnator))
            {
                return EmptyTemplate;
            }

            return viewModelIncarnator.ViewModel is IKeypadWirelessComponentSidebarViewModel ? KeypadAccessoriesTemplate : EmptyTemplate;
        }
    }
}
