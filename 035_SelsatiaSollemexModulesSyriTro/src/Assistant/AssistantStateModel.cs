/*
 * Entity model for the saved assistant position: the active step name, the building level id and
 * the selected item id, all kept as strings in the base class's storage.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;

    /// <summary>
    /// The assistant state model.
    /// </summary>
    internal class AssistantStateModel : EntityModelBase, IAssistantState
    {
        /// <summary>
        /// The entity's identity comes from the given id object, which is handed to the base.
        /// </summary>
        public AssistantStateModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public string ActiveStep
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string CurrentLevelId
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string SelectedItemId
        {
            get => this.Get<string>();
            set => this.Set(value);
        }
    }
}
