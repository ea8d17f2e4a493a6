/*
 * Holds an editable Name for a structure item backed by an entity model, with validation and
 * saving handled by a rename handler from the injected factory. The handler gets the
 * ErrorsContainer, the model, the property name "Name" and the AdditionalChangeNameAction hook. An
 * observer copies later EntityName changes on the model into Name.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    public abstract class GenericRenamableStructureItemBase : StructureItemBase
    {
        private readonly IGenericRenameEntityHandler genericRenameEntityHandler;

        protected GenericRenamableStructureItemBase(IEntityModel model, Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator)
        {
            // The handler is created before Name is first assigned, so the initial value already
            // goes through validation; a null creator leaves the handler null and validation is
            // then skipped.
            genericRenameEntityHandler = genericRenameEntityHandlerCreator?.Invoke(ErrorsContainer, model, nameof(Name), AdditionalChangeNameAction);
            Name = model.EntityName;
            SaveNameCommand = new RelayCommand(_ => { genericRenameEntityHandler.SaveName(Name); });
            // Updates from the model go through the Name setter, so they are validated as well.
            PropertyObserverFactory.CreateStatic(model, () => model.EntityName, changedModel => Name = changedModel.EntityName).Register(this);
        }

        public string Name
        {
            get
            {
                return Get<string>();
            }
            set
            {
                ValidateEntityName(value);
                Set(value);
            }
        }

        public ICommand SaveNameCommand { get; }

        /// <summary>
        /// Handed to the handler factory as the rename hook; the base does nothing, and when it
        /// runs is up to the handler.
        /// </summary>
        protected virtual void AdditionalChangeNameAction(IRepository repository)
        {
        }

        private void ValidateEntityName(string newName)
        {
            genericRenameEntityHandler?.ValidateName(newName);
        }
    }
}
