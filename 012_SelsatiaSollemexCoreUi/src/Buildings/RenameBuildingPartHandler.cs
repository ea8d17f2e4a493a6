/*
 * Validates and applies a new name for one or more building parts, recording errors in the given
 * ErrorsContainer under one property key. ValidateName clears that key's errors and adds the
 * empty-name message only when every part has the same current name. SaveName writes nothing while
 * any error is recorded under the key, so the last ValidateName result decides whether saving
 * happens. Saving trims the name, skips null parts and parts that already have it, and stores the
 * rest in one repository save.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System.Globalization;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Mvvm;

    public class RenameBuildingPartHandler : IRenameBuildingPartHandler
    {
        private readonly IPropertyValidator nameValidator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ErrorsContainer<string> errorsContainer;
        private readonly string nameProperty;

        public RenameBuildingPartHandler(IPropertyValidator nameValidator, IRepositoryFactory repositoryFactory, ErrorsContainer<string> errorsContainer, string nameProperty = "Name")
        {
            this.nameValidator = nameValidator;
            this.repositoryFactory = repositoryFactory;
            this.errorsContainer = errorsContainer;
            this.nameProperty = nameProperty;
        }

        /// <inheritdoc />
        public void ValidateName(string name, params ILocationModel[] buildingParts)
        {
            // Earlier errors for this key are dropped first, so a name that now passes leaves no
            // stale error.
            this.errorsContainer.ClearErrors(this.nameProperty);

            // All on an empty array returns true without running the predicate, so First is never
            // reached there. Parts named "A" and "A" are validated; "A" and "B" skip validation
            // and get no error.
            var isSelectionHomogenos = buildingParts.All(buildingPart => buildingPart.EntityName.Equals(buildingParts.First().EntityName));

            // The validator receives an empty string array together with the name; only a failed
            // check records the error.
            if (isSelectionHomogenos && !this.nameValidator.Validate(new string[0], name))
            {
                this.errorsContainer.SetErrors(this.nameProperty, new[] { Resources.NameEmpty });
            }
        }

        /// <inheritdoc />
        public void SaveName(string name, params ILocationModel[] buildingParts)
        {
            // The name is trimmed before comparing and storing, so " Hall " is saved as "Hall".
            var updateName = name.Trim();
            if (this.errorsContainer.GetErrors(this.nameProperty).Any())
            {
                return;
            }

            // With "Hall" and parts named "Hall" and "Lobby", only "Lobby" is renamed.
            var items = buildingParts.
                Where(buildingPart => buildingPart != null && !updateName.Equals(buildingPart.EntityName))
                .ToArray();

            // When every part already has the name, or none remain, no repository is created.
            if (items == null || !items.Any())
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var item in items)
                {
                    item.EntityName = updateName;
                    repository.Update(item);
                }

                // One save covers all renamed parts; the change-log entry takes the count as an
                // invariant-culture string, so two parts give "2".
                repository.SaveChanges("ChangeLogUpdateBuildingPartSelection", new LocalizationElement(items.Length.ToString(CultureInfo.InvariantCulture)));
            }
        }
    }
}
