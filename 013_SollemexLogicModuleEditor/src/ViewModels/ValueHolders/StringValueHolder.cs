namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    using System;
    using System.Collections.Generic;
    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.ViewModels;
    using Selsatia.Sollemex.Core.Contracts.ValueEditors;
    using log4net;
    using global::LogicModule.ObjectModel.TypeSystem;
    using Sollemex.LogicModule.Editor.Properties;
    using global::LogicModule.Engine.Core;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Extensions;

    /// <summary>Value holder for string-based types.</summary>
    public class StringValueHolder : StringValueEditorBase, IValueHolder
    {
        /// <summary>
        /// Shared by every instance; the logger is resolved once for the type.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StringValueHolder));

        /// <summary>Initializes a new instance of the <see cref="StringValueHolder"/> class.</summary>
        /// <param name="portViewModel">The port view model.</param>
        /// <param name="dotNetType">Type of the .Net.</param>
        public StringValueHolder(ILogicPortViewModel portViewModel, Type dotNetType)
            : base(dotNetType, () => portViewModel.Model.Value, portViewModel.SetValue)
        {
            this.PortViewModel = portViewModel;
        }

        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        public string Name
        {
            get { return this.PortViewModel.Name; }
        }

        /// <summary>
        /// Gets the underlying port view model.
        /// </summary>
        public ILogicPortViewModel PortViewModel { get; }

        /// <summary>
        /// Gets the tooltip detail lines.
        /// </summary>
        public IList<KeyValuePair<string, string>> TooltipLines
        {
            get
            {
                // Starts from a fresh list built by the helper, so adding lines here never changes
                // another holder's tooltip.
                var result = this.PortViewModel.GetStandardTooltipLines();
                this.AddMaxLength(result);

                // The out-of-range line only appears when the metadata entry exists; the cast
                // below assumes it holds an OutOfRangeBehavior value.
                if (this.PortViewModel.Model.Metadata.ContainsKey("OutOfRangeBehavior"))
                {
                    var oorb = (OutOfRangeBehavior)this.PortViewModel.Model.Metadata["OutOfRangeBehavior"];

                    // Behaviors other than Saturate and Ignore add no tooltip line.
                    switch (oorb)
                    {
                        case OutOfRangeBehavior.Saturate:
                            result.Add(new KeyValuePair<string, string>(Resources.OutOfRangeBehaviour, Resources.Saturation));
                            break;
                        case OutOfRangeBehavior.Ignore:
                            // For an output port an ignored out-of-range value disables the logic
                            // page; for an input port the event is skipped.
                            var value = this.PortViewModel.Model.InputOrOutput == PortType.Output ? Resources.DisableLogicPage : Resources.SkipEvent;
                            result.Add(new KeyValuePair<string, string>(Resources.OutOfRangeBehaviour, value));
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Provides port-type specific validation of the property value given as input value.
        /// If a validation error occurs, the result string shall be set to the encountered validation
        /// error. In case of no error, it shall be set to null.
        /// This method will be called after base validation, which may detect editor-specific errors.
        /// On errors reported by this validation method, the UI-level value edit code will mark the editor.
        /// </summary>
        protected override void ValidateEditDisplayText()
        {
            // Clear the previous error first so a corrected entry no longer blocks saving.
            this.Error = null;
            try
            {
                // Empty or null text is not passed to the model, so it never produces a validation
                // error here.
                if (!string.IsNullOrEmpty(this.EditDisplayText))
                {
                    this.PortViewModel.Model.Validate(this.EditDisplayText);
                }
            }
            catch (ValueObjectOutOfRangeException)
            {
                // Range violations get their own message; any other exception is logged and
                // reported generically.
                this.Error = Resources.ValidationErrorOutOfRangeException;
            }
            catch (Exception ex)
            {
                Log.Error("Unexpected exception while validating input", ex);
                this.Error = Resources.ValueHolder_UnexpectedExceptionDuringValidation;
            }
            finally
            {
                // Runs on every path, including errors, so the save button always reflects the
                // latest Error value.
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Fills the specified tool tip result with the maximum length defined in metadata.
        /// </summary>
        /// <param name="result">The result.</param>
        private void AddMaxLength(IList<KeyValuePair<string, string>> result)
        {
            object value;

            // A missing or null MaxLength entry adds no tooltip line.
            if (this.PortViewModel.Model.Metadata.TryGetValue("MaxLength", out value) && value != null)
            {
                // int.MaxValue means no limit, shown as "---"; Equals only matches a boxed int of
                // that value.
                if (value.Equals(int.MaxValue))
                {
                    result.Add(new KeyValuePair<string, string>(Resources.MaxLength, "---"));
                }
                else
                {
                    result.Add(new KeyValuePair<string, string>(Resources.MaxLength, value.ToString()));
                }
            }
        }
    }
}
