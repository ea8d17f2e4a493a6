/*
 * Gives a new object a logical name that the validator derives from the origin object's logical
 * name and the set of names already in use.
 */
namespace Selsatia.Sollemex.Core.Operations
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Core.Contracts.Validation;

    /// <summary>A patch object for a logical name.</summary>
    public class LogicalNamePatcher : ILogicalNamePatcher
    {
        private readonly IPropertyValidator nameValidator;

        public LogicalNamePatcher(IPropertyValidator nameValidator)
        {
            this.nameValidator = nameValidator;
        }

        /// <inheritdoc />
        public void PatchName(IGdsObject newObject, IGdsObject originObject, Func<HashSet<string>> getExistingNames)
        {
            // The existing names are fetched through the callback only here, so they reflect the
            // names present when patching happens.
            newObject.LogicalName = this.nameValidator.CreateLogicalName(getExistingNames(), originObject.LogicalName);
        }
    }
}
