/*
 * A view model for the visu editor container view; the shown code raises no change notifications
 * of its own, and its Id always returns null, so it reports no identifier.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    public class VisuEditorContainerViewModel : NotificationObject, IVisuEditorContainerViewModel
    {
        #region IViewModel Members

        public IIdObject Id
        {
            get { return null; }
        }

        #endregion
    }
}
