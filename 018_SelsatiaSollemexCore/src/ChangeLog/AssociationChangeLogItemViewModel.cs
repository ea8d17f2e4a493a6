/*
 * Builds the change-log message for an association between two entities once, at construction,
 * from the model's action, its two entity names and two type names looked up in the resources.
 */
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.ChangeLog
{
    public class AssociationChangeLogItemViewModel : ChangeLogItemViewModel
    {
        public AssociationChangeLogItemViewModel(IAssociationChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
          : base(model, groupHeaderCreator)
        {
            // Message is set only here, so later changes to the model's properties are not picked
            // up by this view model.
            SetMessageString();
        }

        private void SetMessageString()
        {
            var action = ((IAssociationChangeLogItemModel)Model).Action;
            var variable1String = ((IAssociationChangeLogItemModel)Model).EntityName1;
            var variable2String = ((IAssociationChangeLogItemModel)Model).EntityName2;

            // ResourceName1 and ResourceName2 are resource keys; GetString yields null for an
            // unknown key, which string.Format then renders as an empty string.
            var variable1Type = Resources.Resources.ResourceManager.GetString(((IAssociationChangeLogItemModel)Model).ResourceName1);
            var variable2Type = Resources.Resources.ResourceManager.GetString(((IAssociationChangeLogItemModel)Model).ResourceName2);

            // Only the exact, case-sensitive actions "Create" and "Delete" produce text; any other
            // action leaves Message at the base class's empty string.
            switch (action)
            {
                case "Create":
                    Message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ChangeLogMessageAssociationCreate, variable1Type, variable1String, variable2Type, variable2String);
                    break;
                case "Delete":
                    Message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ChangeLogMessageAssociationDelete, variable1Type, variable1String, variable2Type, variable2String);
                    break;
            }
        }
    }
}
