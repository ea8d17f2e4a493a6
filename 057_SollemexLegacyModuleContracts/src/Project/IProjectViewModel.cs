/*
 * Describes a disposable, draggable project view model with a settable name, a colour model,
 * last-used time and version. It also offers relay commands for opening, brush change, rename,
 * export and copy.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Selsatia.Sollemex.Universal.Version;

namespace Sollemex.LegacyModule.Contracts.Project
{
    public interface IProjectViewModel : IDynamicViewModel,
        IViewModel,
        INotifyPropertyChanged,
        IDataErrorInfo,
        IDragSource,
        IDisposable
    {
        string ProjectName { get; set; }

        IDynamicModel Color { get; }

        RelayCommand OpenViewCommand { get; }

        RelayCommand ChangeBrushCommand { get; }

        RelayCommand ProjectRenameCommand { get; }

        RelayCommand ExportCommand { get; }

        /// <summary>
        /// A Prism interaction request of Confirmation, so the implementer can raise a confirmation
        /// that a bound view answers.
        /// </summary>
        InteractionRequest<Confirmation> ProjectConfirmationRequest { get; }

        DateTime LastUsedTime { get; }

        SemVersion Version { get; }

        RelayCommand CopyCommand { get; }

        void ResetValidationErrors();

        /// <summary>
        /// Takes the candidate name as a parameter, so a name can be checked before it is assigned
        /// to ProjectName.
        /// </summary>
        bool ProjectNameIsUnique(string value);

        void CloseProject();
    }
}
