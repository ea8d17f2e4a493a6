using Selsatia.Sollemex.Universal.Interfaces;
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.VisuAccess
{
    /// <summary>
    /// Disposable because items in the tree may hold subscriptions that must be released.
    /// </summary>
    public interface IVisuUserAccessItemViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the Item and the parent nodes be shown/selected based on the text.
        /// Do not show invisible item: VisuUserAccessItemViewModel, DataPointGroupViewModel, UserAccessAreaViewModel
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Gets reference to smart index
        /// </summary>
        ISmartIndex SmartIndex { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the tree level
        /// </summary>
        int TreeLevel { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        bool IsTreeItemSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the expander of this instance is expanded.
        /// </summary>
        /// <value><c>true</c> if the expander of this instance is expanded; otherwise, <c>false</c>.</value>
        bool IsTreeItemExpanderExpanded { get; set; }
    }
}
