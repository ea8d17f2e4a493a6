namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;

    /// <summary>
    /// Class for additional validation with regards to logical names.
    /// </summary>
    /// <remarks>
    /// Ensures additionally, that all GdsObjects (that are not Projects) have a logicalName.
    /// </remarks>
    /// <seealso cref="Selsatia.Sollemex.Core.ProjectIntegrity.ProjectIntegrityRuleBase&lt;Selsatia.Sollemex.Core.Contracts.IGdsObject&gt;" />
    public class LogicalNameRule : ProjectIntegrityRuleBase<IGdsObject>
    {
        /// <inheritdoc />
        public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            return this.Check(objectsToBeChecked, repository);
        }

        private IEnumerable<string> Check(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            // Project models are excluded before the check, so a project never produces a
            // missing-name message even though it is an IGdsObject.
            var gdsObjectsToBeChecked = objectsToBeChecked
                .OfType<IGdsObject>()
                .Where(gdsObjects => !(gdsObjects is Core.Contracts.Projects.IProjectModel))
                .ToArray();
            foreach (var gdsObject in gdsObjectsToBeChecked)
            {
                // One result is yielded per object, including an empty string when the name is
                // present; callers are expected to skip empty messages.
                yield return this.CheckPropertyToBeNotEmpty(gdsObject, model => !string.IsNullOrWhiteSpace(model.LogicalName), "LogicalName", repository);
            }
        }
    }
}
