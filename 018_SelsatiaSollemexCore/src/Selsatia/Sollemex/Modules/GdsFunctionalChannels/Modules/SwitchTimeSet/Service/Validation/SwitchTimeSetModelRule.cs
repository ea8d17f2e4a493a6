/*
 * Checks that each scene data point reference of every switch time set points to a cached data
 * point. It yields one string per reference: an empty string when the reference is fine and a
 * message naming the set and its parent device otherwise. Empty strings are left for the caller to
 * filter out.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Modules.SwitchTimeSet.Service.Validation
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.ProjectIntegrity;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

    /// <inheritdoc />
    public class SwitchTimeSetModelRule : ProjectIntegrityRuleBase<ISwitchTimeSetModel>
    {
        /// <inheritdoc />
        public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            foreach (var switchTimeSetModel in this.GetObjectsToCheck(objectsToBeChecked))
            {
                foreach (var dataPointReference in switchTimeSetModel.SceneDataPoints)
                {
                    yield return this.GetErrorMessage(dataPointReference, switchTimeSetModel, repository);
                }
            }
        }

        private string GetErrorMessage(ISceneDataPoint reference, ISwitchTimeSetModel sceneSetModel, IRepository repository)
        {
            // The parent device is fetched for every reference, including valid ones, and its name
            // appears only in the messages.
            IPhysicalDeviceModel device = repository.GetParent<IPhysicalDeviceModel>(sceneSetModel);

            // A blank id is reported before the cache lookup, so it gets the "Empty data point"
            // wording instead of the "not found" wording.
            if (string.IsNullOrWhiteSpace(reference.EntityId))
            {
                return $"Empty data point EntityId found in scene set '{sceneSetModel.EntityName}'. You may need to remove the reference or the device {device?.EntityName} and create it anew.";
            }

            // The reference must resolve to a data point model specifically, not just to any
            // cached object.
            if (repository.GetCachedModelById<IDataPointModel>(reference.EntityId) == null)
            {
                return
                    $"DataPoint instance for data point '{reference.EntityId}' SceneSetModel [{sceneSetModel.EntityName}] could not be found. You may need to remove the reference or the device {device?.EntityName} and create it anew.";
            }

            // Returning an empty string means the reference passed the check.
            return string.Empty;
        }
    }
}
