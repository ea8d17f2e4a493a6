/*
 * Sets up an internal data point view model as a template. The model gets all three operation
 * flags set and EventAlways turned on. Its type becomes the first allowed type URN that contains
 * "binary" when lowercased, and this goes through the base class's Update and so through the model
 * factory.
 */
using System;
using System.Linq;

using Microsoft.Practices.Prism.Events;
using Telerik.Windows.Controls;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.DataPoints.Wizard;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Utility;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helpers;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.InternalDataPoints
{
    public class InternalDataPointTemplate : InternalDataPointViewModelBase
    {
        public InternalDataPointTemplate(IInternalDataPointModel model, IDefinitionsFactory definitionsFactory, ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider, IDefinitionsUrnTransformer definitionsUrnTransformer, IRepositoryFactory repositoryFactory, IPropertyObserverFactory propertyObserverFactory, IDataPointPropertiesValidator validator, IDataPointUrnService dataPointUrnService, IDataPointModelFactory dataPointFactory, IEventAggregator eventAggregator)
            : base(model, definitionsFactory, selectedDataPointProvider, definitionsUrnTransformer, repositoryFactory, propertyObserverFactory, validator, dataPointUrnService, dataPointFactory, eventAggregator)
        {
            Model.OperationFlags = new OperationFlags(true, true, true);
            Model.EventAlways = true;
            // First throws if no allowed definition's URN contains "binary". This runs after the
            // base constructor, because DataPointTypes reads the filtered definitions that the
            // base constructor prepares.
            DataPointTypeUrn = DataPointTypes.First(dpt=>dpt.ToLower().Contains("binary"));

            GetNameError(() => DataPointName);
            // Unlike InternalDataPointViewModel, whose command calls Save, this command's action
            // does nothing.
            SaveCommand = new RelayCommand(_ => { }, false);
        }
    }   
}
