/*
 * Describes the view model wrapped around an IDynamicModel. It exposes the model, its URIs and
 * creation date, commands to duplicate, delete, and create or delete associations, validation
 * errors keyed by string, and drag-source support.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IDynamicViewModel : IViewModel, INotifyPropertyChanged, IDataErrorInfo, Selsatia.Sollemex.Universal.Interfaces.DragDrop.IDragSource
    { 
        IDynamicModel Model { get; }
        Uri Uri { get; }
        Uri BaseUri { get; }
        /// <summary>
        /// These are settable callbacks that take the model, so the caller decides how deletion and
        /// duplication are carried out.
        /// </summary>
        Action<IDynamicModel> Deleter { get; set; }
        Action<IDynamicModel> Duplicater { get; set; }
        DateTime CreationDate { get; }

        RelayCommand DuplicateCommand { get; }
        ICommand CreateAssociationCommand { get; }
        ICommand DeleteAssociationCommand { get; }
        ICommand DeleteCommand { get; }

        Dictionary<string, IValidationError> ErrorsOnValidation { get; set; }
    }
}
