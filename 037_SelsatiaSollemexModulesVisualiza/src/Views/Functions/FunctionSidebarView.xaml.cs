/*
 * A sidebar control whose DataContext is the view model incarnator rather than the view model
 * itself. The constructor links a help browser to it. The browser is shown only when the
 * incarnator's view model reports sidebar help, and it takes its path from that view model.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.Visualization.Views.Functions
{
    public partial class FunctionSideBarView : UserControl
    {
        public FunctionSideBarView(IViewModelIncarnator<IFunctionSidebarViewModel, IFunctionModel> viewModelIncarnator,
            Selsatia.Sollemex.Universal.Interfaces.HelpSystem.IHelpProvider helpProvider)
        {
            DataContext = viewModelIncarnator;
            InitializeComponent();
            // The helper is not kept in a field; the constructor only creates it and passes it the
            // callbacks.
            new SelsatiaWebBrowserHelpProvider(helpProvider, this, HelpBrowserContainer, 
                ShowHelpBrowser,
                () => GetHelpPathHost(viewModelIncarnator),
                () => GetHelpPathHost(viewModelIncarnator).SideBarHelpPath);
        }

        IFunctionSidebarViewModel GetHelpPathHost(object dataContext)
        {
            // Unwraps the view model from the incarnator; any other object gives null.
            return (dataContext as IViewModelIncarnator<IFunctionSidebarViewModel, IFunctionModel>)?.ViewModel;
        }

        bool ShowHelpBrowser(object dataContext)
        {
            // Without a view model, the help browser stays hidden.
            return GetHelpPathHost(dataContext)?.HasSideBarHelp ?? false;
        }
    }
}
