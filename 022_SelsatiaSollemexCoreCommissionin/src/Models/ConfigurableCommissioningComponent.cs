/*
 * Wraps a component model as a bindable commissioning entry whose Outdated, Error, Result and
 * Progress values follow the device's stored configuration state for that component. The
 * constructor finds the matching state in DeviceCommissioningState, and observers keep it current:
 * a change to the state collection repeats that lookup, and a change to the model's
 * ObvobexChangeId or the state's ConfigurationResult re-checks Outdated and recomputes the result.
 * NeedsConfiguration is derived from Outdated and Error, so observers on those two raise its
 * change notice. UpdateError builds Result asynchronously through the result factory, and every
 * Result assignment resets Progress first. The package id is resolved from the parent device
 * through a repository only when PackageId is first read.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation;
using static Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation.ConfigurationResultFactory;
using Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ConfigurableCommissioningComponent : NotifyBindableBase, IConfigurableCommissioningComponent, IProgress
    {
        private readonly IEntityAddressingScheme entityAddressingScheme;
        private readonly IConfigurationResultFactory configurationResultFactory;
        private readonly IIndex<int, Func<string, IComponentConfigurationState>> createStateByVersion;
        /// <summary>
        /// Deferred so that no repository is opened during construction, only on the first read of
        /// PackageId.
        /// </summary>
        private readonly Lazy<string> packageId;
        private IComponentConfigurationState componentConfigurationState;
        private IResult result;
        /// <summary>
        /// ResetProgress assigns this value, while SetInitialConfiguringProgress assigns the
        /// separate value 0.
        /// </summary>
        private static double initialProgressValue = -1;
        private static double initialConfiguringProcessValue = 0;

        public ConfigurableCommissioningComponent(
            IComponentModel details,
            IEntityAddressingScheme entityAddressingScheme,
            IDeviceCommissioningState deviceCommissioningState,
            IConfigurationResultFactory configurationResultFactory,
            IRepositoryFactory repositoryFactory,
            IIndex<int, Func<string, IComponentConfigurationState>> createStateByVersion)
        {
            Details = details;
            packageId = new Lazy<string>(() => GetPackageId(repositoryFactory, details));
            this.entityAddressingScheme = entityAddressingScheme;
            // Starts as NoResult so Result is never null before the asynchronous factory call
            // completes.
            this.result = new Result
            {
                Status = ResultLevel.NoResult,
            };
            this.DeviceCommissioningState = deviceCommissioningState;
            this.configurationResultFactory = configurationResultFactory;
            this.createStateByVersion = createStateByVersion;
            // Runs before the observers below are registered, so the first lookup and error
            // evaluation happen here directly.
            this.InitializeComponentState();

            new CollectionObserverFactory().Observe(this.DeviceCommissioningState.ComponentConfigurationStates)
                .OnChangeDo(c => this.InitializeComponentState())
                .Register(this);
            // NeedsConfiguration has no backing field and so no change notice of its own; these
            // two observers raise it whenever Outdated or Error changes.
            PropertyObserverFactory.CreateStatic(this, () => this.Outdated, (ConfigurableCommissioningComponent c) => this.RaisePropertyChanged(() => this.NeedsConfiguration, this.RaisePropertyChanged), false)
                .Register(this);
            PropertyObserverFactory.CreateStatic(this, () => this.Error, (ConfigurableCommissioningComponent c) => this.RaisePropertyChanged(() => this.NeedsConfiguration, this.RaisePropertyChanged), false)
                .Register(this);
            PropertyObserverFactory.CreateStatic(this.Details, () => this.Details.EntityName, (IComponentModel c) => this.RaisePropertyChanged("Name"), true).Register(this);
            // A ObvobexChangeId change re-checks the model against the last known state. Update does
            // nothing while that state is null.
            PropertyObserverFactory.CreateStatic(this.Details, "ObvobexChangeId", changedModel => this.Update(changedModel, this.componentConfigurationState), true).Register(this);

            // Progress begins at the reset value, not at the configuring start value of 0.
            ResetProgress();
        }

        /// <summary>
        /// For example, Error false and Outdated true gives true; it is false only when both flags
        /// are false.
        /// </summary>
        public bool NeedsConfiguration => this.Error || this.Outdated;

        public IResult Result
        {
            get => this.result;

            private set
            {
                // The reset comes before the new value is stored, so bindings notified about
                // Result already see the cleared Progress.
                this.ResetProgress();
                this.result = value;
                this.RaisePropertyChanged(nameof(this.Result));
            }
        }

        public bool Outdated
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool Error
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool Configure
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public IComponentModel Details { get; }

        public IDeviceCommissioningState DeviceCommissioningState { get; set; }

        public string Name => this.Details.EntityName;

        public double Progress
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public string PackageId => this.packageId.Value;

        public string GetUrn()
        {
            return this.entityAddressingScheme?.GetUrn(this.Details);
        }

        public void UpdateProgress(double value)
        {
            this.Progress = value;
        }

        public void ResetProgress()
        {
            Progress = initialProgressValue;
        }

        public void SetInitialConfiguringProgress()
        {
            Progress = initialConfiguringProcessValue;
        }

        public IComponentConfigurationState GetConfigurationState()
        {
            // Queries DeviceCommissioningState by id on each call instead of returning the cached
            // componentConfigurationState field.
            return this.DeviceCommissioningState.Get(this.Details.Id);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append($"ConfigurableCommissioningComponent: {this.Details}, ");
            // Error and Result are set separately, so the "(Error)" text depends only on
            // Result.Status; any other status prints the ChangeId label.
            if (this.NeedsConfiguration == true)
            {
                sb.Append(ResultLevel.Error.Equals(this.Result?.Status)
                    ? $"NeedsConfiguration (Error), "
                    : $"ChangeId, ");
            }
            else
            {
                sb.Append($"No configuration needed, ");
            }

            sb.AppendLine();

            return sb.ToString();
        }

        private void UpdateError(IComponentConfigurationState changedConfiguration)
        {
            // A null state leaves Result and Error as they were.
            if (changedConfiguration != null)
            {
                Func<Task<bool>> updateResult = async () =>
                {
                    // ConfigureAwait(false) means the assignments that follow may run on a thread
                    // other than the caller's.
                    this.Result = await this.configurationResultFactory.From(changedConfiguration, this.PackageId).ConfigureAwait(false);
                    // Error is derived from the state's StateEnum, not from the Result just
                    // computed, and it is set after Result.
                    var level = ResultLevelFactory.Create(changedConfiguration?.StateEnum);
                    this.Error = ResultLevel.Error.Equals(level);
                    return true;
                };
                AsyncProperty.Load(updateResult());
            }
        }

        private void InitializeComponentState()
        {
            // Matches the state's ComponentId against Details.Id.Id; if several states match, the
            // first one is used.
            var componentConfigurationState = this.DeviceCommissioningState.ComponentConfigurationStates.FirstOrDefault(s => s.ComponentId == this.Details.Id.Id);
            if (componentConfigurationState != null)
            {
                this.componentConfigurationState = componentConfigurationState;
                // Any later change to this state's ConfigurationResult runs Update with the
                // current model.
                PropertyObserverFactory.CreateStatic(
                    this.componentConfigurationState,
                    nameof(IComponentConfigurationState.ConfigurationResult),
                    (IComponentConfigurationState changedConfiguration) => this.Update(
                        this.Details,
                        changedConfiguration),
                    false).Register(this);
            }
            else
            {
                // Clearing the field makes later ObvobexChangeId changes do nothing until a
                // matching state appears.
                this.componentConfigurationState = null;
            }

            // Also called with null; UpdateError then leaves Result and Error unchanged.
            this.UpdateError(this.componentConfigurationState);
        }

        private void Update(IComponentModel componentModel, IComponentConfigurationState componentState)
        {
            if (componentState != null)
            {
                // Outdated is recomputed only when a state exists; with a null state it keeps its
                // last value.
                this.Outdated = componentState.GetIsOutdated(componentModel);
                this.UpdateError(componentState);
            }
        }

        private string GetPackageId(IRepositoryFactory factory, IServiceObject details)
        {
            // A null factory gives a null repository, which using accepts, and the method then
            // returns null.
            using (var repository = factory?.CreateRepository())
            {
                // The explicit cast throws InvalidCastException if a parent is found that does not
                // implement IPackageData; a missing parent yields null.
                return ((IPackageData)repository?.GetParent<IPhysicalDeviceModel>(details))?.PackageId;
            }
        }
    }
}
