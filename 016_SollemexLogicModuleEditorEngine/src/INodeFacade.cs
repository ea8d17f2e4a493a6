namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Mvvm;
    using global::LogicModule.Engine.Core;
    using global::LogicModule.ObjectModel;

    using Port = global::LogicModule.Engine.Core.Port;

    /// <summary>
    /// The NodeFacade interface.
    /// </summary>
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "InternalsVisibleTo Tests.")]
    public interface INodeFacade : IDisposable
    {
        /// <summary>
        /// Gets the input ports.
        /// </summary>
        ObservableCollection<IPortModel> Inputs { get; }

        /// <summary>
        /// Gets the output ports.
        /// </summary>
        ObservableCollection<IPortModel> Outputs { get; }

        /// <summary>
        /// Gets the name of the node type.
        /// </summary>
        string NodeFullName { get; }

        /// <summary>
        /// Change the configuration.
        /// </summary>
        /// <param name="configuration">
        /// The configuration.
        /// </param>
        void ApplyConfiguration(IDictionary<string, object> configuration);

        /// <summary>
        /// Validates the node configuration.
        /// </summary>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        /// The validation result.
        /// </returns>
        ValidationResult Validate(string language);

        /// <summary>
        /// Localizes the specified texts.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="names">The names.</param>
        /// <returns>The localized text.</returns>
        [SuppressMessage("Design", "CA1055:URI-like return values should not be strings", Justification = "We want stupid strings")]
        string[] Localize(string language, string[] names);
    }
}
