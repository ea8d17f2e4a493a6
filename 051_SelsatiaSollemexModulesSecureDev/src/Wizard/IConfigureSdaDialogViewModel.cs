using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;

using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wizard
{
    /// <summary>
    /// Secure Device Access configuration dialog view model.
    /// </summary>
    public interface IConfigureSdaDialogViewModel : IDialogViewModel<string>
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="IConfigureSdaDialogViewModel"/> should show the current status of Secure Device Access.
        /// </summary>
        bool ConnectedVisible { get; }

        /// <summary>
        /// Gets the connect visible.
        /// </summary>
        /// <value><c>true</c> if this should display the section for input of SDA new activation key data.</value>
        bool ConnectVisible { get; }

        /// <summary>
        /// Gets the already connected visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this should display a already connected message.
        /// </value>
        bool AlreadyConnectedVisible { get; }

        /// <summary>
        /// Gets the cancel visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this should display a cancel button.
        /// </value>
        bool CancelVisible { get; }

        /// <summary>
        /// Gets the connecting visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this should display a connecting message.
        /// </value>
        bool ConnectingVisible { get; }

        /// <summary>
        /// Gets a value indicating whether a connection attempt failed.
        /// </summary>
        bool ConnectingFailed { get; }

        /// <summary>
        /// Gets the header text.
        /// </summary>
        string HeaderText { get; }

        /// <summary>
        /// Gets or sets the connector identifier.
        /// </summary>
        /// <value>
        /// The connector identifier.
        /// </value>
        string ConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the activation code.
        /// </summary>
        /// <value>
        /// The activation code.
        /// </value>
        string ActivationCode { get; set; }

        /// <summary>
        /// Gets or sets the authentication key.
        /// </summary>
        /// <value>
        /// The authentication key.
        /// </value>
        string AuthenticationKey { get; set; }

        /// <summary>
        /// Gets or sets the SDA authorization key name.
        /// </summary>
        /// <value>
        /// The SDA authorization key name.
        /// </value>
        string SdaAuthorizationKeyName { get; set; }

        /// <summary>
        /// Gets the connect command.
        /// </summary>
        ICommand ConnectCommand { get; }

        /// <summary>
        /// Gets the continue command.
        /// </summary>
        ICommand ContinueCommand { get; }

        /// <summary>
        /// Gets the show portal command.
        /// </summary>
        ICommand ShowPortal { get; }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        ICommand CloseCommand { get; }

        /// <summary>
        /// Gets a value indicating whether the input has validation errors.
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Gets the validation error of the activation code.
        /// </summary>
        string ActivationCodeError { get; }

        /// <summary>
        /// Gets the function returning the validation error for an activation code.
        /// </summary>
        Func<string, string> GetActivationCodeError { get; }

        /// <summary>
        /// Gets the validation errors of a property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The validation errors.</returns>
        IEnumerable GetErrors(string propertyName);

        /// <summary>
        /// Gets the validation errors of a property.
        /// </summary>
        /// <typeparam name="TProperty">The property type.</typeparam>
        /// <param name="propertyExpression">The expression selecting the property.</param>
        /// <returns>The validation errors.</returns>
        IEnumerable<string> GetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression);
    }
}
