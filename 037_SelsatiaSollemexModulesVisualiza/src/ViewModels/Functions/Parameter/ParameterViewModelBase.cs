/*
 * Shared base for the parameter editors. It holds the host and one parameter model, resolves a
 * localized label, and reports the control name chosen by the representation service. Subclasses
 * assign UpdateCommand and supply CanUpdate and UpdateValueProperty; their command handlers write
 * the model and call UpdateExecute, which saves the whole host through a fresh repository. A
 * property observer on the model's Value calls UpdateValueProperty whenever that value changes, so
 * the editor resyncs both after its own save and after changes made elsewhere.
 * RepresentationService maps each concrete parameter model type to the name of the control that
 * shows it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    public abstract class ParameterViewModelBase : ValidatableBindableBase, IParameterViewModel, IWeakEventListenerHost
    {
        private readonly IParameterHostModel parameterHostModel;
        private readonly IParameterModel model;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IRepresentationService representationService;
        /// <summary>
        /// Lazy, so the package lookup happens only on the first read of Label.
        /// </summary>
        private readonly Lazy<string> label;

        protected ParameterViewModelBase(IParameterHostModel parameterHostModel, IParameterModel model, IRepositoryFactory repositoryFactory,
            IRepresentationService representationService, Lazy<IPackageParameterHostModel> localizedPackageParameterHostModel)
        {
            LocalizedParameterHostModel = localizedPackageParameterHostModel;
            this.parameterHostModel = parameterHostModel;
            this.model = model;
            this.repositoryFactory = repositoryFactory;
            this.representationService = representationService;
            Visibility = Visibility.Visible;
            // Falls back to the model's own label when the host or the parameter is not found, or
            // when the localized label is null.
            label = new Lazy<string>(() => GetLocalizedParameter<IPackageParameterModelBase>(Model.Id,
                    packageFunctionParameterModel => packageFunctionParameterModel.Label) ?? Model.Label);

            // Registered with this instance as listener host. The callback fires on changes to the
            // model's "Value" property and lets the subclass reload its bound value and clear
            // errors.
            PropertyObserverFactory.CreateStatic<IParameterModel>(this.model, "Value", changedModel =>
            {
                UpdateValueProperty();
            }).Register(this);
        }

        public abstract string ValueTooltip { get; }
        public ICommand UpdateCommand { get; protected set; }
        public string Label => label.Value;

        public Visibility Visibility
        {
            get { return Get<Visibility>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Recomputed on every read; for example, an integer parameter yields "numericTextBox".
        /// </summary>
        public string UiRepresentation => representationService.GetRepresentations(Model);

        protected void UpdateExecute(object param)
        {
            // Re-checks CanUpdate at save time. Subclasses write the model before calling this, so
            // when the check fails the model keeps the new value but nothing is saved.
            if (CanUpdate(param))
            {
                // A new repository is created for each save and disposed right after it, and the
                // whole host is saved, not only this parameter.
                using (IRepository repository = repositoryFactory.CreateRepository())
                {
                    repository.UpdateAndSave(parameterHostModel);
                }
            }
        }

        protected Lazy<IPackageParameterHostModel> LocalizedParameterHostModel { get;  }

        protected string GetLocalizedParameter<TPackageParameter>(string id, Func<TPackageParameter, string> getProperty)
        {
            // Reading Value triggers the lazy load of the localized host on the first lookup.
            var parameterHost = LocalizedParameterHostModel.Value;

            if (parameterHost != null)
            {
                // This is a hard cast, so a parameter of another type raises InvalidCastException.
                // A missing host or parameter returns null, which lets callers fall back with ??.
                var parameter = (TPackageParameter) parameterHost.GetParameter(id);

                if (parameter != null)
                {
                    return getProperty(parameter);
                }
            }

            return null;
        }
        protected abstract void UpdateValueProperty();
        protected abstract bool CanUpdate(object param);
        public IParameterModel Model => model;
    }

    public class RepresentationService : IRepresentationService
    {
        public string GetRepresentations(IParameterModel model)
        {
            // Type checks run in order and the first match wins; a model of none of these types
            // yields an empty string.
            if (model is Parser.Functions.Parameter.ParameterBoolModel)
            {
                return "checkbox";
            }

            if (model is Parser.Functions.Parameter.ParameterCharModel)
            {
                return "textBox";
            }

            if (model is Parser.Functions.Parameter.ParameterEnumModel)
            {
                return "combobox";
            }

            if (model is Parser.Functions.Parameter.ParameterChannelModel)
            {
                return "combobox";
            }

            if (model is Parser.Functions.Parameter.ParameterFloatModel)
            {
                return "validatableTextBox";
            }

            if (model is Parser.Functions.Parameter.ParameterIntModel)
            {
                return "numericTextBox";
            }

            if (model is Parser.Functions.Parameter.ParameterUIntModel)
            {
                return "numericTextBox";
            }

            if (model is Parser.Functions.Parameter.ParameterStringModel)
            {
                return "textBox";
            }

            return string.Empty;
        }
    }
}
