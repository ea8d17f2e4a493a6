namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.ViewModels;
    using Selsatia.Sollemex.Core.Contracts.ValueEditors;
    using global::LogicModule.ObjectModel.TypeSystem;

    /// <summary>Value holder for structs.</summary>
    public class StructValueHolder : ValueEditorBase, IDisposable, IValueHolder
    {
        private readonly StructPortType type;

        /// <summary>Initializes a new instance of the <see cref="StructValueHolder"/> class.</summary>
        /// <param name="type">The type.</param>
        /// <param name="portViewModel">The port view model.</param>
        /// <param name="dotNetType">Type of the .Net.</param>
        public StructValueHolder(IPortType type, LogicPortViewModel portViewModel, Type dotNetType)
            : base(dotNetType, () => portViewModel.Model.Value, portViewModel.SetValue)
        {
            this.PortViewModel = portViewModel;
            // The cast throws InvalidCastException if the given port type is not a StructPortType.
            this.type = (StructPortType)type;
            // The member view models are created once and kept in a list; a null
            // Members list leaves this null, which Dispose checks for.
            this.StructMemberViewModels = this.PortViewModel.Model.Members != null ? this.PortViewModel.Model.Members.Select(x => new LogicPortViewModel(x, portViewModel.Edge, portViewModel.Node)).ToList() : null;

            // Text fields start empty rather than null.
            this.ValueAsLongText = string.Empty;
            this.ValueAsShortText = string.Empty;

            this.SetValueFromModel(portViewModel.Model.Value);
        }

        /// <summary>
        /// Gets the inner struct members.
        /// </summary>
        /// <value>
        /// The struct member view models.
        /// </value>
        public IEnumerable<LogicPortViewModel> StructMemberViewModels { get; private set; }

        /// <summary>
        /// Gets the tooltip detail lines.
        /// </summary>
        public IList<KeyValuePair<string, string>> TooltipLines
        {
            get
            {
                var result = this.PortViewModel.GetStandardTooltipLines();

                foreach (var member in this.type.Members)
                {
                    // Falls back to the raw member key when no localization exists for the current
                    // UI language, e.g. "de" for German.
                    result.Add(new KeyValuePair<string, string>(this.PortViewModel.Model.Localize(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, member.Key) ?? member.Key, member.Value.Name));
                }

                return result;
            }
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
        public ILogicPortViewModel PortViewModel { get; private set; }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sets the value from the underlying model.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public void SetValueFromModel(object newValue)
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Member view models are disposed only on an explicit Dispose call, never from a
            // finalizer.
            if (disposing && this.StructMemberViewModels != null)
            {
                // The list is materialized, so this loop disposes the same instances handed out
                // earlier.
                foreach (var logicPortViewModel in this.StructMemberViewModels)
                {
                    logicPortViewModel.Dispose();
                }
            }
        }
    }
}
