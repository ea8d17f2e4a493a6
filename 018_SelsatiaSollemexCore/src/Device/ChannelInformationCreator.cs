/*
 * Builds the channel information record for one package channel: its display text, a unique
 * logical name, its object id and any parameter dependencies.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System.Collections.Generic;
    using System.Linq;

    using Contracts;
    using Contracts.Channel;
    using Contracts.Device;
    using Contracts.Package;
    using Contracts.Parameter;
    using Contracts.Validation;

    public class ChannelInformationCreator : IChannelInformationCreator
    {
        private readonly IPackageVariableResolver packageVariableResolver;
        private readonly IPropertyValidator nameValidator;
        private readonly IParameterDependenciesFactory parameterDependenciesFactory;

        public ChannelInformationCreator(IPackageVariableResolver packageVariableResolver, IPropertyValidator nameValidator, IParameterDependenciesFactory parameterDependenciesFactory)
        {
            this.packageVariableResolver = packageVariableResolver;
            this.nameValidator = nameValidator;
            this.parameterDependenciesFactory = parameterDependenciesFactory;
        }

        /// <inheritdoc/>
        public IChannelInformation Create(IPackageChannelModel channel, HashSet<string> existingNames, int calculatedObjectId = 0, int calcualatedIndex = 0, string smartIndex = null)
        {
            var displayName = this.packageVariableResolver.GetTextValue(channel.Name, calcualatedIndex);
            // The name template, or if there is none the last dot-separated segment of TypeUrn, is
            // formatted with the index and then made unique against existingNames. For example,
            // the template "Output{0}" with index 3 gives "Output3" before the uniqueness step.
            // TypeUrn "a.b.Relay" without a template stays "Relay", because it has no placeholder.
            var logicalName = this.nameValidator.CreateLogicalName(existingNames, string.Format(channel.LogicalNameTemplate ?? channel.TypeUrn.Split('.').Last(), calcualatedIndex));
            // A positive ObjectId wins, then a positive Index, then calculatedObjectId; with
            // ObjectId 0 and Index 5 the result is 5.
            var objectId = channel.ObjectId > 0 ? channel.ObjectId : channel.Index > 0 ? channel.Index : calculatedObjectId;

            // Only component channels carry dependencies; for any other channel the factory
            // receives two nulls.
            var componentChannel = channel as IPackageComponentChannel;
            return new ChannelInformation(
                displayName,
                channel.TypeUrn,
                logicalName,
                channel.FieldType,
                channel.FieldHandlerName,
                channel.Enabled,
                channel.Visible,
                objectId,
                channel.ObjectId,
                channel.Index,
                channel.DefaultIcon,
                smartIndex,
                this.parameterDependenciesFactory.Create(componentChannel?.DependencyParameter, componentChannel?.DependencyCondition));
        }
    }
}
