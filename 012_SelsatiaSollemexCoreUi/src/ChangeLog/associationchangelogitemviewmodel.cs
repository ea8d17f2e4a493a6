/*
 * Builds the message for an association between two entities. Both entity type names are looked up
 * as resource strings by their resource names, and the Action value picks the create or the delete
 * template.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System.Globalization;

    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    public class AssociationChangeLogItemViewModel : ChangeLogItemViewModel
    {
        public AssociationChangeLogItemViewModel(IAssociationChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            string changeActionType = ((IAssociationChangeLogItemModel)Model).Action;
            string entitieName1 = ((IAssociationChangeLogItemModel)Model).EntityName1;
            string entitieName2 = ((IAssociationChangeLogItemModel)Model).EntityName2;
            // When a resource key is missing, GetString returns null, which string.Format renders
            // as an empty string.
            string entityType1 = Resources.ResourceManager.GetString(((IAssociationChangeLogItemModel)Model).ResourceName1);
            string entityType2 = Resources.ResourceManager.GetString(((IAssociationChangeLogItemModel)Model).ResourceName2);

            // Matching on "Create" and "Delete" is exact and case-sensitive; any other action
            // leaves Message at the empty string set by the base class.
            switch (changeActionType)
            {
                case "Create":
                    this.Message = string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageAssociationCreate, entityType1, entitieName1, entityType2, entitieName2);  
                    break;

                case "Delete":
                    this.Message = string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageAssociationDelete, entityType1, entitieName1, entityType2, entitieName2);
                    break;

                default:
                    break;
            }
        }
    }
}
