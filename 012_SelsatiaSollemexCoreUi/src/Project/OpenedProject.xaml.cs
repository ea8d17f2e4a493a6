/*
 * Code-behind for the project tile view. It uses the view-model incarnator as its data context
 * and, on each Loaded event, selects and focuses the first tile, unless a commissioning-button
 * hint has just cleared the selection. Two Prism event subscriptions drive its state. The hint
 * event sets a skip flag and clears the selection. The closed-project event detaches the control
 * from its data context and stops further Loaded handling.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// Interaktionslogik für OpenedProject.xaml
    /// </summary>
    public partial class OpenedProject : UserControl
    {
        /// <summary>
        /// Token of the closed-project subscription, kept so ProjectClosed can dispose it once the
        /// project is closed.
        /// </summary>
        private readonly SubscriptionToken closedToken;
        /// <summary>
        /// Set by the hint event to suppress the default first-tile selection for exactly one
        /// Loaded pass; OpenedProjectLoaded clears it again at its end.
        /// </summary>
        private bool skipDefaultSelection;

        public OpenedProject()
        {
            InitializeComponent();
        }

        public OpenedProject(IViewModelIncarnator<IOpenedProjectViewModel, IProjectModel> projectViewModelIncarnator, IEventAggregator eventAggregator)
        {
            this.DataContext = projectViewModelIncarnator;

            Loaded += OpenedProjectLoaded;
            InitializeComponent();
            
            closedToken = eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(ProjectClosed);
            eventAggregator.GetEvent<ShowCommissioningButtonHintEvent>().Subscribe(UnselectListBoxItems);
        }

        private void UnselectListBoxItems()
        {
            skipDefaultSelection = true;
            // Clearing the selection here and setting the flag first keeps the next Loaded pass
            // from selecting the first tile again.
            ListBoxTiles.SelectedItem = null;
        }

        private void ProjectClosed(SelsatiaEventArgs obj)
        {
            DataContext = null;
            
            // Unhooking Loaded means a later reload of this control no longer selects or focuses
            // any tile.
            Loaded -= OpenedProjectLoaded;
            closedToken.Dispose();
        }

        private void OpenedProjectLoaded(object sender, RoutedEventArgs e)
        {
            // With no main window the null-coalescing yields false, so nothing is selected while
            // the window is missing or disabled.
            if (Application.Current.MainWindow?.IsEnabled ?? false)
            {
                if(!skipDefaultSelection && ListBoxTiles.Items.Count > 0)
                {
                    // FirstOrDefault() yields null if the items are not yet realized as visual children,
                    // even when Items.Count is positive.
                    ListBoxItem firstListItem = ListBoxTiles.GetVisualChildren<ListBoxItem>().FirstOrDefault();
                    if (firstListItem != null)
                    {
                        firstListItem.IsSelected = true;
                        // Focus is queued at Background priority so it runs after pending layout
                        // and render work, when the realized item can take keyboard focus.
                        Dispatch.Action(() =>
                        {
                            firstListItem.Focus();
                            Keyboard.Focus(firstListItem);
                        }, DispatcherPriority.Background, true);
                    }
                }
            }

            // reset flag for next OpenProjectLoaded event
            skipDefaultSelection = false;
        }
    }
}
