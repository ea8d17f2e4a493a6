/*
 * Backs the form for a new internal data point before it exists in the repository. The constructor
 * makes the point readable, writable and eventing, and sets EventAlways. It picks the first data
 * point type whose name contains "binary" and checks the name once. Each edit of DataPointName is
 * checked again and copied into the model's EntityName. SaveCommand does nothing here, and no
 * result notifier is given to the base.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using Contracts.DataPoints;
    using Contracts.DevicePackage;
    using ConfigurationServiceClient.Contracts;
    using Interfaces.DataPoints;
    using Interfaces.ViewModel;
    using Prism.Events;
    using Universal;
    using Universal.Helper;
    using Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Core.Interfaces.DataPoints;
    using Selsatia.Sollemex.Core.Contracts;

    public class InternalDataPointTemplate : InternalDataPointViewModelBase, IDataPointViewModelTemplate
    {
        public InternalDataPointTemplate(
            IInternalDataPointModel model,
            IPackageDefinitionProvider packageDefinitionProvider,
            ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider,
            Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IRepositoryFactory repositoryFactory,
            IPropertyObserverFactory propertyObserverFactory,
            IDataPointPropertiesValidator validator,
            IEntityAddressingScheme entityAddressingScheme,
            IDataPointModelFactory dataPointFactory,
            IEventAggregator eventAggregator)
            : base(
                model,
                packageDefinitionProvider,
                selectedDataPointProvider,
                dataPointTypeViewModelCreator,
                repositoryFactory,
                propertyObserverFactory,
                validator,
                entityAddressingScheme,
                dataPointFactory,
                eventAggregator,
                null,
                dataPointLocalizationViewModelCreator)
        {
            // The chained assignment sets Read, then Event, then Write to true.
            this.Model.OperationFlags.Write = this.Model.OperationFlags.Event = this.Model.OperationFlags.Read = true;
            this.Model.EventAlways = true;
            // The match ignores case through ToLower. First throws InvalidOperationException when
            // no listed type contains "binary".
            this.DataPointTypeUrn = this.DataPointTypes.First(dpt => dpt.ToLower().Contains("binary"));

            // The name is checked once before any edit, so the error state matches the starting
            // value.
            this.GetNameError(() => this.DataPointName);

            // The command is a no-op, so the template's model is never saved from here.
            this.SaveCommand = new RelayCommand(_ => {}, false);
        }

        public string DataPointName
        {
            get => this.Get<string>();

            set
            {
                // The order is store, check, then copy into the model. As a result, the model
                // receives the name even when the check reports an error.
                this.Set(value);
                this.GetNameError(() => this.DataPointName); 
                this.Model.EntityName = value;
            }
        }
    }
}
