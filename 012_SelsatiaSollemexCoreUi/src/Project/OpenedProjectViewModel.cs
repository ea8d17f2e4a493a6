/*
 * View model for an opened project: it wraps the project model, exposes its id and help chapter,
 * and turns the commissioning-button hint event into a bindable flag.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class OpenedProjectViewModel : BindableBase, IOpenedProjectViewModel
    {
        public OpenedProjectViewModel(IProjectModel model, IEventAggregator eventAggregator)
        {
            Model = model;
            eventAggregator.GetEvent<ShowCommissioningButtonHintEvent>().Subscribe(ActivateCommissioningButtonHint);
        }

        public string HelpChapter => @"main/Projects/ProjectMainview.htm#ProjectMainview";

        public IProjectModel Model { get; }
        public bool ShowCommissioningButtonHint { get; private set; }

        public IIdObject Id => Model.Id;

        /// <summary>
        /// Returns null when the model is not of type T, instead of throwing.
        /// </summary>
        public T GetModel<T>() where T : class => Model as T;

        private void ActivateCommissioningButtonHint()
        {
            // The flag stays true for the rest of this instance's life, because nothing here sets
            // it back to false. The setter does not notify, so the change is raised by hand.
            ShowCommissioningButtonHint = true;
            RaisePropertyChanged(nameof(ShowCommissioningButtonHint));
        }
    }
}
