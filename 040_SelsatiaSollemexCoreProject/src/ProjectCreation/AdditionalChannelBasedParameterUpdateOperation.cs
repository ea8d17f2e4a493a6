/*
 * Checks whether a source parameter refers to a created channel object that can be written into a
 * channel-typed target parameter, and if so writes it. CanUpdate and Update run the same four-step
 * check. Update then stores the URN that the addressing scheme builds for the referenced channel
 * in the target and saves the parameter host through the repository. Subclasses supply only the
 * last domain check, SourceContainsValidTarget, for the parameter and channel types they close
 * over.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System.Collections.Generic;
using System.Globalization;
using IParameter = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IParameter;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    public abstract class AdditionalChannelBasedParameterUpdateOperation<TParameterBase, TChannelBase> : IAdditionalParameterUpdateOperation where TParameterBase : class, IGenericParameterChannelBase where TChannelBase : class, IChannelSimpleModel
    {
        /// <summary>
        /// Turns the resolved channel into the URN string that is stored as the parameter value.
        /// </summary>
        private readonly IEntityAddressingScheme addressingScheme;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AdditionalChannelBasedParameterUpdateOperation<TParameterBase, TChannelBase>));

        protected AdditionalChannelBasedParameterUpdateOperation(IEntityAddressingScheme addressingScheme)
        {
            this.addressingScheme = addressingScheme;
        }

        /// <summary>
        /// Called only after the target has been cast to TParameterBase and the source has resolved
        /// to a TChannelBase, so both arguments are non-null here.
        /// </summary>
        protected abstract bool SourceContainsValidTarget(
            TParameterBase channelBaseParameter,
            TChannelBase linkedChannelBase,
            IRepository repository);

        public bool CanUpdate(
            IGenericParameterHostModel parameterHost,
            IGenericParameterModel target,
            IParameter source,
            IDictionary<int, IServiceObject> createdObjects,
            IRepository repository)
        {
            // The short-circuit order matters: each later check relies on the out values of the
            // earlier ones, and Enabled is read only once channelBase is known to be non-null.
            return TargetIsChannelBaseParameter(target, out TParameterBase channelBaseParameter)
                   && SourceContainsValidChannelBaseId(source, createdObjects, out TChannelBase channelBase)
                   && SourceContainsValidTarget(channelBaseParameter, channelBase, repository) 
                   && channelBase.Enabled;
        }

        public void Update(
            IGenericParameterHostModel parameterHost,
            IGenericParameterModel target,
            IParameter source,
            IDictionary<int, IServiceObject> createdObjects,
            IRepository repository)
        {
            // Repeats the CanUpdate chain, so calling Update when CanUpdate would return false
            // changes nothing.
            if (TargetIsChannelBaseParameter(target, out TParameterBase channelBaseParameter)
                && SourceContainsValidChannelBaseId(source, createdObjects, out TChannelBase channelBase)
                && SourceContainsValidTarget(channelBaseParameter, channelBase, repository) 
                && channelBase.Enabled)
            {
                channelBaseParameter.Value = addressingScheme.GetUrn(channelBase, repository);
                // Value is assigned first because this line copies it into the host's own
                // parameter entry, looked up by the parameter's Id, before the host is saved.
                parameterHost.Parameters[channelBaseParameter.Id].SetValue(channelBaseParameter.Value);
                repository.Update(parameterHost);
            }
        }

        private bool SourceContainsValidChannelBaseId(IParameter source, IDictionary<int, IServiceObject> createdObjects, out TChannelBase linkedChannelRef)
        {
            // The source value must be an invariant-culture integer that is a key in
            // createdObjects. For example, "42" resolves createdObjects[42], while "abc" or a
            // missing key gives null without logging.
            if (int.TryParse(source.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int linkedChannelId) &&  createdObjects.ContainsKey(linkedChannelId))
            {
                linkedChannelRef = createdObjects[linkedChannelId] as TChannelBase;
                // Only a found object of the wrong type is logged, because the as-cast then
                // returned null.
                if (linkedChannelRef == null)
                {
                    Log.Debug($"The object with the id {linkedChannelId} is not a valid {typeof(TChannelBase).Name}.");
                }
            }
            else
            {
                linkedChannelRef = null;
            }

            return linkedChannelRef != null;
        }

        private bool TargetIsChannelBaseParameter(IGenericParameterModel target, out TParameterBase channelBaseParameter)
        {
            channelBaseParameter = target as TParameterBase;
            return channelBaseParameter != null;
        }
    }
}
