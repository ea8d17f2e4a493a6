/*
 * Builds the display message for a change-log entry that records an association being created or
 * deleted between two entities. The constructor lets the base class validate and store the model,
 * then formats Message once from the action, the two entity names and two resource keys looked up
 * as localized labels.
 */
using System;
using System.Text;
using System.Globalization;

using Selsatia.Sollemex.Models;
using Selsatia.Sollemex.Models.Interfaces;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;

using Sollemex.LegacyModule.Contracts.ChangeLog;
using Sollemex.LegacyModule.Contracts.Properties;

namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    public class AssociationChangeLogItemViewModel : ChangeLogItemViewModel
    {
        #region Constructors

        public AssociationChangeLogItemViewModel(
            IAssociationChangeLogItemModel model,
            IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        #endregion

        private void SetMessageString()
        {
            // The cast relies on Model being the IAssociationChangeLogItemModel passed to the
            // constructor.
            var associationModel = (IAssociationChangeLogItemModel)Model;
            var action = associationModel.Action;
            var name1 = associationModel.EntityName1;
            var name2 = associationModel.EntityName2;
            // The model's resource names are keys into the resource table; GetString returns null
            // for an unknown key, and string.Format renders a null argument as empty text.
            var resourceName1 = Resources.ResourceManager.GetString(associationModel.ResourceName1);
            var resourceName2 = Resources.ResourceManager.GetString(associationModel.ResourceName2);

            // Any action other than the exact, case-sensitive strings Create or Delete leaves
            // Message at its empty default.
            switch (action)
            {
                case "Create":
                    // Arguments are passed as label1, name1, label2, name2, filling format indices
                    // 0 to 3 in that order.
                    this.Message = string.Format(
                        CultureInfo.CurrentUICulture,
                        Resources.ChangeLogMessageAssociationCreate,
                        resourceName1,
                        name1,
                        resourceName2,
                        name2);
                    break;

                case "Delete":
                    this.Message = string.Format(
                        CultureInfo.CurrentUICulture,
                        Resources.ChangeLogMessageAssociationDelete,
                        resourceName1,
                        name1,
                        resourceName2,
                        name2);
                    break;
            }
        }
    }
}
