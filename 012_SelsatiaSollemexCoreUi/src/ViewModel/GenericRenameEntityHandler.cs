/*
 * Validates and saves a new name for an entity model, with both steps sharing one errors
 * container. ValidateName clears, then sets, the single error for the name property. SaveName
 * reads that same container back, so a name is written only when the last validation left no error
 * for that property. Saving trims the input and skips unchanged names. It then assigns the name to
 * the model and runs an optional extra action and the update on one repository, which is disposed
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    public class GenericRenameEntityHandler : IGenericRenameEntityHandler
    {
        private readonly IPropertyValidator nameValidator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEntityModel model;
        private readonly ErrorsContainer<string> errorsContainer;
        private readonly string nameProperty;
        private readonly Action<IRepository> additionalChangeNameAction;

        public GenericRenameEntityHandler(IPropertyValidator nameValidator, IRepositoryFactory repositoryFactory, IEntityModel model, ErrorsContainer<string> errorsContainer,
            string nameProperty = "Name", Action<IRepository> additionalChangeNameAction = null)
        {
            this.nameValidator = nameValidator;
            this.repositoryFactory = repositoryFactory;
            this.model = model;
            this.errorsContainer = errorsContainer;
            this.nameProperty = nameProperty;
            this.additionalChangeNameAction = additionalChangeNameAction;
        }

        public void ValidateName(string name)
        {
            errorsContainer.ClearErrors(nameProperty);

            // The validator gets an empty array as its first argument, and any failure is reported
            // with the empty-name message, whatever the validator rejected.
            if (!nameValidator.Validate(new string[] { }, name))
                errorsContainer.SetErrors(nameProperty, new List<string> { Resources.NameEmpty });
        }

        public void SaveName(string name)
        {
            string trimmedName = name.Trim();
            if (model == null)
                return;

            // The comparison uses the trimmed text, so " Pump " against an existing "Pump" counts
            // as unchanged and nothing is saved.
            if (errorsContainer.GetErrors(nameProperty).Any() ||
                trimmedName.Equals(model.EntityName))
                return;

            model.EntityName = trimmedName;

            using (IRepository repo = repositoryFactory.CreateRepository())
            {
                // The extra action gets the same repository instance and runs before
                // UpdateAndSave, after the model already holds the new name.
                additionalChangeNameAction?.Invoke(repo);

                repo.UpdateAndSave(model);
            }
        }
    }
}
