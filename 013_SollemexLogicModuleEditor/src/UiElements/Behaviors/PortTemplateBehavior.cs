/*
 * Makes the attached ContentControl pick its template again whenever the port view model in its
 * DataContext raises PropertyChanged for EffectivePortType. A weak listener follows the data
 * context: each change moves it from the old LogicPortViewModel to the new one, and a data context
 * of another type leaves no listener.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Prism.Events;
using Selsatia.Sollemex.Universal;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.ViewModels;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    public class PortTemplateBehavior : Behavior<ContentControl>, IWeakEventListener
    {
        private LogicPortViewModel dataContext;

        private LogicPortViewModel DataContext
        {
            get { return dataContext; }
            set
            {
                if (dataContext != null)
                {
                    PropertyChangedEventManager.RemoveListener(dataContext, this, "EffectivePortType");
                }
                dataContext = value;
                if (dataContext != null)
                {
                    PropertyChangedEventManager.AddListener(dataContext, this, "EffectivePortType");
                }
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is PropertyChangedEventArgs && sender == DataContext)
            {
                var selector = AssociatedObject.ContentTemplateSelector;
                // Setting the selector to null and back makes the ContentControl run template
                // selection again for unchanged content.
                AssociatedObject.ContentTemplateSelector = null;
                AssociatedObject.ContentTemplateSelector = selector;
            }
            else
            {
                // Any other event is a data context change.
                DataContext = AssociatedObject.DataContext as LogicPortViewModel;
            }
            return true;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            DataContext = AssociatedObject.DataContext as LogicPortViewModel;
            // Later data context changes reach ReceiveWeakEvent, which moves the port listener.
            DataContextChangedEventManager.AddListener(AssociatedObject, this);
        }

    }
}
