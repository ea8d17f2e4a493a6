/*
 * Supplies the commissioning container view with a display name from resources, a fixed help
 * chapter anchor and an id for its navigation step.
 */
using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Modules.Commissioning.Properties;
using System;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    /// <summary>
    /// The Container View.
    /// Containes the list of device Commissioning
    /// </summary>
    public class CommissioningContainerViewModel : NotificationObject, ICommissioningContainerViewModel
    {
        public CommissioningContainerViewModel()
        {
            Name = Properties.Resources.CommissioningName;
            // A new GUID for each instance, so no two container view models share a navigation
            // step id.
            NavigationStepId = Guid.NewGuid().ToString();
        }

        public string HelpChapter
        {
            get { return "Commissioning.htm#CommissioningMain"; }
        }

        public string Name { get; set; }

        public string NavigationStepId { get; set; }
    }
}
