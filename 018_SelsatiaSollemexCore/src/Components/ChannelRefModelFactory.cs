/*
 * Builds a new ChannelRefModel from a package channel description under a component or
 * sub-component. The display name comes from the localized package model when one exists,
 * otherwise from the package model. It is checked against the names of existing channel refs, and
 * the logical name is checked the same way against their logical names. The model starts disabled
 * and hidden. Its parameters are then expanded, its parameter sets are created, and finally its
 * smart index is computed from the caller's latest smart index.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Components
{
    public class ChannelRefModelFactory : IChannelRefModelFactory
    {
        private readonly ISmartIndexCalculator smartIndexCalculator;
        private readonly IGenericParameterModelFactory genericParameterModelFactory;
        private readonly IParameterSetsModelFactory parameterSetsModelFactory;
        private readonly IPropertyValidator nameValidator;
        private readonly ILocalizationService localizationService;

        public ChannelRefModelFactory( ISmartIndexCalculator smartIndexCalculator, IGenericParameterModelFactory genericParameterModelFactory,
            IParameterSetsModelFactory parameterSetsModelFactory, IPropertyValidator nameValidator, ILocalizationService localizationService )
        {
            this.smartIndexCalculator = smartIndexCalculator;
            this.genericParameterModelFactory = genericParameterModelFactory;
            this.parameterSetsModelFactory = parameterSetsModelFactory;
            this.nameValidator = nameValidator;
            this.localizationService = localizationService;
        }

        public IChannelRefModel Create( IPackageChannelRefModel packageChannelRefModel, IComponentModel componentModel, ISubComponentModel subComponentModel, int channelRefCounter, IEnumerable<IChannelRefModel> existingChannelRefs, string latestSmartIndex )
        {
            // The sub-component's TypeUrn is passed only when a sub-component is given; a null
            // localization result falls back to the package name below.
            var localizationChannelRef = localizationService.GetPackageChannelRefModel(packageChannelRefModel, componentModel.TypeUrn, subComponentModel?.TypeUrn);
            // The sequence is materialised once so both name checks below enumerate the same array
            // and not the source twice.
            var existingChannelRefModels = existingChannelRefs as IChannelRefModel[] ?? existingChannelRefs.ToArray();
            var name = this.nameValidator.CreateValidValue( new HashSet<string>( existingChannelRefModels.Select( c => c.EntityName ) ), ( localizationChannelRef?.Name ?? packageChannelRefModel.Name ) );
            // The template is always formatted with 1 rather than channelRefCounter, so for a
            // template such as "Ch{0}" the candidate is "Ch1", and the existing logical names are
            // passed alongside it.
            var logicalName = this.nameValidator.CreateLogicalName( new HashSet<string>( existingChannelRefModels.Select( c => c.LogicalName ) ), string.Format( packageChannelRefModel.LogicalNameTemplate, 1 ) );

            // The new id is parented to the sub-component when one is given, otherwise to the
            // component; the cast gives both operands of ?? a common type.
            var channelRefModel = new ChannelRefModel( IdObject.CreateNewId( ( IServiceObject ) subComponentModel ?? componentModel, QualifiedName.ChannelRefs ) ) {
                EntityName = name,
                LogicalName = logicalName,
                TypeUrn = packageChannelRefModel.TypeUrn,
                ReferenceUrn = packageChannelRefModel.ReferenceUrn,
                Enabled = false,
                Visible = false,
                IconId = packageChannelRefModel.DefaultIcon.ToString(),
                Dependencies = packageChannelRefModel.Dependencies.Cast<IParameterDependency>(),
                UiSortIndex = channelRefCounter
            };

            GetParameters( packageChannelRefModel, channelRefModel.Parameters, channelRefCounter );
            channelRefModel.ParameterSetsModel = this.parameterSetsModelFactory.Create(packageChannelRefModel);

            // The SmartIndex wrapper's getter returns latestSmartIndex and its setter discards the
            // value, so the calculator can read the caller's latest index but not change it.
            channelRefModel.SmartIndex = this.smartIndexCalculator.Execute( channelRefModel, new SmartIndex( () => latestSmartIndex, newValue => { } ), null );

            return channelRefModel;
        }

        /// <summary>
        /// Each package parameter is created Count times when Count is above 1 and once otherwise,
        /// with the instance number i starting at 1. For example, A with Count 3 and B with Count 0
        /// give calls with i = 1, 2, 3 for A and then i = 1 for B.
        /// </summary>
        private void GetParameters( IPackageParameterHostModel devicePackageComponentModel, IGenericParameterModelBaseList parameterList, int channelRefCounter )
        {
            var parameterCounter = 0;
            foreach (IPackageParameterModelBase packageParameterModel in devicePackageComponentModel.Parameter)
            {
                int loopMax = packageParameterModel.Count > 1 ? packageParameterModel.Count : 1;
                for (int i = 1; i <= loopMax; i++)
                {
                    var newParameter = this.genericParameterModelFactory.CreateParameterModel( devicePackageComponentModel, packageParameterModel, i, channelRefCounter, parameterCounter );
                    // The running counter is taken from the Index the factory assigned rather than
                    // incremented here, so numbering continues from wherever the previous
                    // parameter ended.
                    parameterCounter = newParameter.Index;

                    parameterList.Add( newParameter );
                }
            }
        }
    }
}
