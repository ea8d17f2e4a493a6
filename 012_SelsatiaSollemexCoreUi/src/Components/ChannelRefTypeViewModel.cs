/*
 * Presents one channel reference type of a parent component to the UI as a name, a reference URN,
 * an add command and a visibility that follows parameter dependencies. The constructor resolves
 * the component's channel references of that type to a package model, sets the first visibility,
 * then wires the add command. Later changes to any depending parameter's Value recompute the
 * visibility.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    public class ChannelRefTypeViewModel : ValidatableBindableBase, IChannelRefTypeViewModel
    {
        private readonly IParameterDependencyService parameterDependencyService;
        private readonly IPackageChannelRefModel packageModel;

        public ChannelRefTypeViewModel(IComponentModelBase parentComponent,
                                       string referenceUrn,
                                       IChannelRefService channelRefService, ILocalizationService localizationService, IParameterDependencyService parameterDependencyService)
        {
            this.parameterDependencyService = parameterDependencyService;
            // Only the first channel reference of the type is used, and its package model supplies
            // the name, URN and dependencies read below.
            packageModel = localizationService.GetPackageChannelRefModel(channelRefService.GetChannelRefsOfType(parentComponent, referenceUrn).FirstOrDefault());
            // This must run after packageModel is assigned, because it reads
            // packageModel.Dependencies.
            InitializeVisibilty(parentComponent);
            Name = packageModel.Name;
            ReferenceUrn = packageModel.ReferenceUrn;
            // Both lambdas use the package model's URN, and the command is enabled only while the
            // service allows adding another reference of it.
            AddCommand = new RelayCommand(ignore => { channelRefService.AddChannelRefOfType(parentComponent, packageModel.ReferenceUrn); }, ignore => channelRefService.CanAddChannelRefOfType(parentComponent, packageModel.ReferenceUrn));
        }

        public string Name { get; }
        public string ReferenceUrn { get; }
        public ICommand AddCommand { get; }

        public Visibility Availability
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        void UpdateAvailability(IComponentModelBase parentComponent, params IPackageParameterDependency[] dependencies)
        {
            // Collapsed hides the entry and removes it from layout.
            Availability = ValidateAvailability(parentComponent, dependencies) ? Visibility.Visible : Visibility.Collapsed;
        }

        bool ValidateAvailability(IComponentModelBase parentComponent, params IPackageParameterDependency[] dependencies)
        {
            // With no dependencies the entry is always available; otherwise the host condition
            // alone decides.
            return !dependencies.Any() || parameterDependencyService.CheckHostCondition(parentComponent, dependencies);
        }

        void InitializeVisibilty(IComponentModelBase parentComponent)
        {
            var availability = true;
            // Null or empty dependencies skip the block and leave the entry Visible.
            var dependencies = (packageModel.Dependencies)?.ToArray();

            if (dependencies != null && dependencies.Any())
            {
                var parameters = parameterDependencyService.FilterDependingParameters(parentComponent, dependencies).ToArray();
                parameters.ForEach(parameterModel =>
                {
                    // Any one parameter's Value change (each parameter model type has its own Value) re-checks the whole dependency set.
                    // Registration is tied to this instance.
                    PropertyObserverFactory.CreateStatic(parameterModel, "Value", (IParameterModel parameter) =>
                    {
                        UpdateAvailability(parentComponent, dependencies);
                    }).Register(this);
                });
                // The predicate ignores each parameter, so this is the host check only when at
                // least one depending parameter was found; with dependencies but no matching
                // parameters the entry starts Collapsed.
                availability = parameters.Any(parameterModel => ValidateAvailability(parentComponent, dependencies));
            }

            Availability = availability ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
