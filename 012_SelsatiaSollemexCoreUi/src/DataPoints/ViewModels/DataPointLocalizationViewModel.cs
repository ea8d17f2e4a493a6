/*
 * Supplies the localized display texts for one data point model: type name, value type name, value
 * subtype name and a qualified-name tooltip. Each name is computed in the constructor and
 * recomputed by a property observer when the matching URN on the model changes. The value type and
 * subtype texts come from asynchronous lookups that fall back to text extracted from the URN when
 * no localized name is returned. The tooltip is built lazily on first read and arrives through a
 * callback.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Text;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public class DataPointLocalizationViewModel : NotifyBindableBase, IDataPointLocalizationViewModel
    {
        private readonly IDefinitionsNameProvider definitionsNameProvider;
        private readonly IDataPointModel model;
        private readonly IEntityLocalizerFactory entityLocalizerFactory;
        private readonly IFullQualifiedNameFactory qualifiedNameFactory;
        /// <summary>
        /// Stays null until the qualified-name builder reports through UpdateTooltip.
        /// </summary>
        private string tooltip;

        public DataPointLocalizationViewModel(
            IDefinitionsNameProvider definitionsNameProvider,
            IEntityLocalizerFactory localizerFactory,
            IDataPointModel model,
            IFullQualifiedNameFactory fullQualifiedNameFactory
        )
        {
            qualifiedNameFactory = fullQualifiedNameFactory;
            entityLocalizerFactory = localizerFactory;
            this.definitionsNameProvider = definitionsNameProvider;
            this.model = model;
            UpdateTypeName();
            UpdateValueTypeName();
            UpdateValueSubtypeName();

            // Each URN gets its own observer, so a change recomputes only the matching text.
            PropertyObserverFactory.CreateStatic(this.model, () => this.model.Urn, ignore => UpdateTypeName())
                .Register(this);
            PropertyObserverFactory.CreateStatic(this.model, () => this.model.ValueTypeUrn,
                    ignore => UpdateValueTypeName())
                .Register(this);
            PropertyObserverFactory.CreateStatic(this.model, () => this.model.ValueSubtypeUrn,
                    ignore => UpdateValueSubtypeName())
                .Register(this);
        }

        public string ToolTip
        {
            get
            {
                // While the field is still null, every read starts the builder again. The first
                // read returns null, and the later callback raises the change that makes the view
                // read again.
                if (tooltip == null)
                {
                    qualifiedNameFactory
                        .StartOn(model)
                        .Skip(entity => entity is ISubDeviceModel)
                        .OnUpdateSetProperty(UpdateTooltip)
                        .Register(this)
                        .Create();
                }

                return tooltip;
            }
        }

        public string TypeName
        {
            // Stored by the base class's Get/Set, which also raise the change notification.
            get => Get<string>();
            private set => Set(value);
        }

        public string ValueTypeName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string ValueSubtypeName
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Example output: the base type text, " - ", the entity name and a line break.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(base.ToString());
            builder.Append(" - ");
            builder.AppendLine(model.EntityName);
            return builder.ToString();
        }

        private void UpdateTooltip(string obj)
        {
            tooltip = obj;
            this.RaisePropertyChanged(() => ToolTip);
        }

        private void UpdateTypeName()
        {
            // The localizer receives the model, a setter for TypeName and this instance as the
            // registration host.
            entityLocalizerFactory.Create(
                model,
                value => TypeName = value,
                this);
        }

        private void UpdateValueTypeName()
        {
            // Receives the pending lookup, the text extracted from the current URN and a setter
            // that fills ValueTypeName with the result.
            new NotifyTaskCompletion<string>(
                LoadValueTypeNameAsync(),
                definitionsNameProvider.ExtractTextFromUrn(model.ValueTypeUrn),
                result => ValueTypeName = result);
        }

        private void UpdateValueSubtypeName()
        {
            new NotifyTaskCompletion<string>(
                LoadValueSubtypeNameAsync(),
                definitionsNameProvider.ExtractTextFromUrn(model.ValueSubtypeUrn),
                result => ValueSubtypeName = result);
        }

        private async Task<string> LoadValueTypeNameAsync()
        {
            // If the localized lookup returns null, the text extracted from the URN is used
            // instead, so the result is only null if extraction yields null too.
            return await definitionsNameProvider.GetLocalizedValueTypeNameAsync(model.ValueTypeUrn, model) ?? definitionsNameProvider.ExtractTextFromUrn(model.ValueTypeUrn);
        }

        private async Task<string> LoadValueSubtypeNameAsync()
        {
            return await definitionsNameProvider.GetLocalizedValueSubtypeNameAsync(model.ValueSubtypeUrn, model) ?? definitionsNameProvider.ExtractTextFromUrn(model.ValueSubtypeUrn);
        }
    }
}
