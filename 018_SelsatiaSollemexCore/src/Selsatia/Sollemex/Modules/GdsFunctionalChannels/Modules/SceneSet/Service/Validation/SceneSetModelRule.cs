/*
 * Checks each scene set in the project for data point references that are empty or that resolve to
 * no object in the repository cache. Input, output and scene data point lists are each scanned by
 * the same static Validate helper, and each failing reference is turned into a message by
 * GetErrorMessage. The messages are appended to one list, which is returned after every scene set
 * is processed.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Modules.SceneSet.Service.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.ProjectIntegrity;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Universal.Extensions;

    /// <inheritdoc />
    public class SceneSetModelRule : ProjectIntegrityRuleBase<ISceneSetModel>
    {
        /// <inheritdoc />
        public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            // The list is filled eagerly, so every scene set is checked before the messages are
            // returned.
            IList<string> validationErrors = new List<string>();
            foreach (var sceneSetModel in this.GetObjectsToCheck(objectsToBeChecked))
            {
                this.ValidateConfiguration(sceneSetModel, validationErrors, repository);
            }

            return validationErrors;
        }

        /// <summary>
        /// Chooses among three messages. An empty or blank id is reported first; a function scene
        /// gets a data point view wording; any other scene set gets the generic data point wording.
        /// For example, a blank output reference gives "Empty output data point EntityId found in
        /// scene set ...".
        /// </summary>
        private static string GetErrorMessage(string referenceTypeName, ISceneSetModel model, Lazy<string> getDeviceName, string entityReferenceId)
        {
            if (string.IsNullOrWhiteSpace(entityReferenceId))
            {
                return $"Empty {referenceTypeName} data point EntityId found in scene set '{model.EntityName}'. You may need to remove the reference or the device {getDeviceName.Value} and create it anew.";
            }

            if (model is IFunctionSceneModel functionSceneModel)
            {
                return $"DatapointView instance for data point view [{entityReferenceId }] FunctionSceneModel [{functionSceneModel .EntityName }] could not be found. You may need to remove the reference or the device {getDeviceName.Value } and create it anew.";
            }

            return
                $"DataPoint instance for {referenceTypeName} data point [{entityReferenceId}] SceneSetModel [{model.EntityName}] could not be found. You may need to remove the reference or the device {getDeviceName.Value} and create it anew.";
        }

        /// <summary>
        /// Yields a message for each reference whose EntityId is not found as a cached object. A
        /// null reference list is treated as empty, and a blank id also fails the lookup.
        /// </summary>
        private static IEnumerable<string> Validate(IEnumerable<IDataPointReferenceWithValue> references, Func<string, string> getErrorMessage, IRepository repository)
        {
            foreach (var reference in references ?? new IDataPointReferenceWithValue[0])
            {
                if (repository.GetCachedModelById<IGdsObject>(reference.EntityId) == null)
                {
                    yield return getErrorMessage.Invoke(reference.EntityId);
                }
            }
        }

        private void ValidateConfiguration(ISceneSetModel sceneSetModel, ICollection<string> validationErrors, IRepository repository)
        {
            // The parent device name is looked up only when the first message is built. It is then
            // reused for all three reference lists of this scene set, and it may be null when
            // there is no physical device parent.
            Lazy<string> getDeviceName = new Lazy<string>(() => repository.GetParent<IPhysicalDeviceModel>(sceneSetModel)?.EntityName);
            Validate(sceneSetModel.InputDataPoints, entityReferenceId => GetErrorMessage("input", sceneSetModel, getDeviceName, entityReferenceId), repository)
                .Where(error => !string.IsNullOrEmpty(error))
                .ForEach(validationErrors.Add);

            Validate(sceneSetModel.OutputDataPoints, entityReferenceId => GetErrorMessage("output", sceneSetModel, getDeviceName, entityReferenceId), repository)
                .Where(error => !string.IsNullOrEmpty(error))
                .ForEach(validationErrors.Add);

            Validate(sceneSetModel.SceneDataPoints, entityReferenceId => GetErrorMessage("scene", sceneSetModel, getDeviceName, entityReferenceId), repository)
                .Where(error => !string.IsNullOrEmpty(error))
                .ForEach(validationErrors.Add);
        }
    }
}
