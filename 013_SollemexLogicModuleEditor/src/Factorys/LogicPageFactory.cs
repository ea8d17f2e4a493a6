/*
 * Creates a new logic page under the logic model. It gives the page a unique name and an ordering
 * index placed after an optional previous page, then saves it at once in a repository of its own.
 */
namespace Sollemex.LogicModule.Editor.Factorys
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Universal.Types;
    using Contracts.Public;

    using Exceptions;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;

    using global::LogicModule.ObjectModel;
    using global::LogicModule.ObjectModel.TypeSystem;

    using Models;
    using Properties;

    public class LogicPageFactory : ILogicPageFactory
    {
        private readonly ILogicEditorRepositoryService repositoryService;
        private readonly IPropertyValidator nameValidator;
        private readonly IRepositoryFactory repositoryFactory;

        public LogicPageFactory(ILogicEditorRepositoryService repositoryService, IPropertyValidator nameValidator, IRepositoryFactory repositoryFactory)
        {
            this.repositoryService = repositoryService;
            this.nameValidator = nameValidator;
            this.repositoryFactory = repositoryFactory;
        }

        public LogicPageModel Create(string selectedDeviceId, IList<string> otherLogicPageNames, IPositionable lastPage = null, string parentName = "")
        {
            // Duplicate entries among the existing names collapse in the set; the validator
            // derives a name from the default page literal that avoids every name in it.
            var validName = this.nameValidator.CreateValidValue(new HashSet<string>(otherLogicPageNames), Resources.NewLogicPageNameLiteral);
            var uriObj = IdObject.CreateNewId(this.repositoryService.RetrieveLogicModel(), QualifiedName.LogicPages);
            var newModel = new LogicPageModel(uriObj) { Name = validName, DeviceId = selectedDeviceId, IsActive = true };

            if (lastPage == null)
            {
                // With no previous page, the new page starts the ordering at index "1".
                newModel.SmartIndex = "1";
            }
            else
            {
                // The getter and setter delegates let the SmartIndex helper write its computed
                // index straight into the new model, placed after lastPage with no following page.
                var smartIndex = new SmartIndex(() => newModel.SmartIndex, newValue => newModel.SmartIndex = newValue);
                smartIndex.SetNewIndex(lastPage, null);
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                repository.Create(newModel);
                // Saves in the same scope as the create, tagged LogicPageCreated, with the page
                // name and parent name as non-localized arguments.
                repository.SaveChanges("LogicPageCreated", new LocalizationElement(newModel.Name, false), new LocalizationElement(parentName, false));
            }

            return newModel;
        }
    }
}
