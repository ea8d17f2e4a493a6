namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Base class to handle validation of certain types.
    /// </summary>
    /// <typeparam name="TModel">Type of the object which is checked.</typeparam>
    /// <seealso cref="IProjectIntegrityRule" />
    public abstract class ProjectIntegrityRuleBase<TModel> : IProjectIntegrityRule
        where TModel : class
    {
        /// <summary>
        /// Placeholders: {0} type name, {1} property name, {2} entity name or id, {3} location
        /// suffix, {4} delete hint. Example: "LogicalName from LightModel 'Lamp1' located in 'Hall'
        /// must not be empty. You may have to remove it and create it anew."
        /// </summary>
        private const string MessageTemplateNotEmptyProperty = "{1} from {0} '{2}'{3} must not be empty.{4}";
        private const string MessageTemplateEmptyProperty = "{1} from {0} '{2}'{3} must be empty.{4}";
        /// <summary>
        /// Both message templates end with this hint in place {4}, so it starts with a space.
        /// </summary>
        private const string DeleteHint = " You may have to remove {0} and create it anew.";

        /// <inheritdoc/>
        public abstract IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository);

        /// <summary>
        /// Gets objects to check.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <returns>all objects matching checked type.</returns>
        protected IEnumerable<TModel> GetObjectsToCheck(IEnumerable<IServiceObject> objects)
        {
            return objects.OfType<TModel>();
        }

        /// <summary>
        /// Gets a single object to check.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>specific object matching checked type.</returns>
        protected TModel GetObjectToCheck(IEnumerable<IServiceObject> objects, Func<TModel, bool> predicate)
        {
            return this.GetObjectsToCheck(objects).FirstOrDefault(predicate);
        }

        /// <summary>
        /// Converts the object to be checked to the correct type.
        /// </summary>
        /// <param name="objectToBeChecked">The object to be checked.</param>
        /// <returns>Checked model.</returns>
        protected TModel ConvertReviewObject(IServiceObject objectToBeChecked)
        {
            // Direct cast; throws InvalidCastException if the object is not a TModel.
            return (TModel)objectToBeChecked;
        }

        /// <summary>
        /// Creates a hint for the user how to fix the error.
        /// </summary>
        /// <remarks>
        /// To provide the hint the parent of this object has to be determined.
        /// It also must be checked whether the parents can be deleted.
        /// Thus the first level of parents, which can be deleted is added.
        /// If the object can not be deleted all parents are added.
        /// </remarks>
        /// <param name="model">Model which shall be deleted.</param>
        /// <param name="repository">Repository which doesn't contain the changes and is not yet committed.</param>
        /// <returns>The hint how to delete the object.</returns>
        protected string GetDeleteHint(TModel model, IRepository repository)
        {
            // Only parents that may be deleted are offered in the hint; system settings,
            // sub-devices, projects, channels, device data points and root locations are filtered
            // out.
            var parents = repository
                .GetParents(model as IServiceObject)
                .OfType<IEntityModel>()
                .Where(IsDeletable)
                .ToList();
            // With no deletable parent the hint names the object itself, whether or not the object
            // is deletable.
            if (!parents.Any())
            {
                return string.Format(DeleteHint, "it");
            }

            // Example with two parents: "AreaModel: 'Floor 1' or RoomModel: 'Kitchen'".
            var parentNames = string.Join(
                " or ",
                parents.Select(parent => string.Format("{0}: '{1}'", parent.GetType().Name, parent.EntityName)));

            // The object itself is offered first only when it may be deleted, giving e.g. "it or
            // its parent RoomModel: 'Kitchen'".
            var deleteHintPart = IsDeletable(model) ? "it or " : string.Empty;

            // Singular and plural wording depend only on the number of deletable parents.
            if (parents.Count == 1)
            {
                deleteHintPart += "its parent " + parentNames;
            }
            else
            {
                deleteHintPart += "one of its parents: " + parentNames;
            }

            return string.Format(DeleteHint, deleteHintPart);
        }

        /// <summary>
        /// Validates the specified condition. If the condition is not met the failMessage is returned,
        /// string.Empty otherwise.
        /// </summary>
        /// <param name="validate">The condition.</param>
        /// <param name="failMessage">The message returned on false condition.</param>
        /// <returns>
        /// text of <paramref name="failMessage" /> if condition is not met, string.Empty otherwise.
        /// </returns>
        protected string Validate(Func<bool> validate, string failMessage)
        {
            // An empty string means success, so callers can treat any non-empty result as a
            // violation.
            if (!validate())
            {
                return failMessage;
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks whether the property if the model is not empty.
        /// String.Empty otherwise.
        /// </summary>
        /// <param name="model">The model to check the property of.</param>
        /// <param name="validate">The validation to be done on the model .</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="repository">The repository.</param>
        /// <returns>text with missing property value if validation condition is not met, string.Empty otherwise.</returns>
        protected string CheckPropertyToBeNotEmpty(TModel model, Func<TModel, bool> validate, string propertyName, IRepository repository)
        {
            // The delegate returns true when the property is filled; a false result produces the
            // message.
            if (!validate(model))
            {
                return this.CreateMessage(model, MessageTemplateNotEmptyProperty, propertyName, repository);
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks whether the property if the model is empty.
        /// String.Empty otherwise.
        /// </summary>
        /// <param name="model">The model to check the property of.</param>
        /// <param name="validate">The validation to be done on the model .</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="repository">The repository.</param>
        /// <returns>text with containing property value if validation condition is not met, string.Empty otherwise.</returns>
        protected string CheckPropertyToBeEmpty(TModel model, Func<TModel, bool> validate, string propertyName, IRepository repository)
        {
            // Here the delegate returns true when the property is empty as required; a false
            // result produces the message.
            if (!validate(model))
            {
                return this.CreateMessage(model, MessageTemplateEmptyProperty, propertyName, repository);
            }

            return string.Empty;
        }

        private static bool IsDeletable(object model)
        {
            // These model types are never proposed for deletion in hints.
            if (model is ISystemSettingsModel || model is ISubDeviceModel || model is IProjectModel || model is IChannelModel || model is IDeviceDataPointModel)
            {
                return false;
            }

            var locationModel = model as ILocationModel;
            // Other locations are deletable; only the root location is kept.
            return !(model is ILocationModel && locationModel.SubType == TypedElementSubTypeEnum.LocationRoot);
        }

        private string CreateMessage(TModel model, string messageTemplate, string propertyName, IRepository repository)
        {
            // The entity name is preferred; the service id is used only when the model is not a
            // named entity or its name is null.
            return string.Format(
                messageTemplate,
                model.GetType().Name,
                propertyName,
                this.ReceiveIdentifier<INamedEntity>(model, entity => entity.EntityName) ?? this.ReceiveIdentifier<IServiceObject>(model, entity => entity.Id.Id),
                this.GetLocationName(model, repository),
                this.GetDeleteHint(model, repository));
        }

        private string GetLocationName(TModel model, IRepository repository)
        {
            if (model is IServiceObject serviceObject)
            {
                // Only the first associated location is named; with none, or a null result, the
                // suffix is empty.
                var locations = repository.GetAssociatedEntities<ILocationModel>(serviceObject, QualifiedName.LocationsAndChannelViewsAssociation);
                var location = locations?.FirstOrDefault();
                if (location != null)
                {
                    return " located in '" + location.EntityName + "'";
                }
            }

            return string.Empty;
        }

        private string ReceiveIdentifier<TObject>(TModel model, Func<TObject, string> getIdentifier)
            where TObject : class
        {
            if (model is TObject entity)
            {
                // Returns null rather than throwing when no delegate is given, so the fallback
                // identifier in CreateMessage is tried.
                return getIdentifier?.Invoke(entity);
            }

            return null;
        }
    }
}
