/*
 * Collects the parameters of a move operation as string pairs under three fixed keys: the moved
 * entity, its old parent and its new parent.
 */
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.ChangeLog
{
    public class ChangeLogOperationMoveParameter : Dictionary<string, string>
    {
        private const string ChangeLogParameterEntityName = "MovedEntityName";
        private const string ChangeLogParameterOldParentName = "OldParent";
        private const string ChangeLogParameterNewParentName = "NewParent";

        /// <summary>
        /// Each Add method goes through Dictionary.Add, so calling the same method twice on one
        /// instance throws ArgumentException because that key is already present.
        /// </summary>
        public void AddEntityName(string value)
        {
            Add(ChangeLogParameterEntityName, value);
        }

        public void AddOldParentName(string value)
        {
            Add(ChangeLogParameterOldParentName, value);
        }

        public void AddNewParentName(string value)
        {
            Add(ChangeLogParameterNewParentName, value);
        }
    }
}
