/*
 * Exposes a component target for binding: its name, kept in step with the model, and a tooltip
 * listing the full qualified names of its linked targets. Direct channels become targets
 * themselves, while channel references contribute their parent component, looked up through a
 * short-lived repository. Each target gets a name observer whose updates go to UpdateToolTip,
 * which rebuilds the tooltip from every stored name.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    public class ComponentTargetViewModel : NotifyBindableBase, IComponentTargetViewModel
    {
        /// <summary>
        /// Holds the latest full qualified name for each target; an entry stays empty until its
        /// observer first reports.
        /// </summary>
        private readonly IDictionary<IServiceObject, string> linkedTargets;

        public ComponentTargetViewModel(IComponentModelBase targetModel, IEnumerable<IChannelSimpleModel> targetChannels, IFullQualifiedNameFactory fullQualifiedNameFactory, IRepositoryFactory repositoryFactory)
        {
            linkedTargets = new Dictionary<IServiceObject, string>();

            Name = targetModel.EntityName;
            PropertyObserverFactory.CreateStatic(targetModel, () => targetModel.EntityName, updatedModel => Name = updatedModel.EntityName).Register(this);

            // Materialised once because the sequence is filtered twice, once for each loop.
            var channels = targetChannels.ToArray();

            foreach (var targetChannel in channels.OfType<IChannelModel>())
            {
                // Dictionary.Add throws if the same channel appears twice in the input.
                linkedTargets.Add(targetChannel, string.Empty);

                fullQualifiedNameFactory
                    .StartOn(targetChannel)
                    .Skip(entity => entity is ISubDeviceModel)
                    .OnUpdateSetProperty(fullQualifiedName => UpdateToolTip(targetChannel, fullQualifiedName))
                    .Register(this)
                    .Create();
            }

            using (var repository = repositoryFactory.CreateRepository())
            {
                // Distinct collapses references that share one parent into a single entry, and the
                // lazy query runs inside the using block, before the repository is disposed.
                foreach (var referenceHost in channels.OfType<IChannelRefModel>().Select(channelRef => repository.GetParent<IComponentModel>(channelRef)).Distinct())
                {
                    linkedTargets.Add(referenceHost, string.Empty);

                    fullQualifiedNameFactory
                    .StartOn(referenceHost)
                    .Skip(entity => entity is ISubDeviceModel)
                    .OnUpdateSetProperty(fullQualifiedName => UpdateToolTip(referenceHost, fullQualifiedName))
                    .Register(this)
                    .Create();
                }
            }
        }

        public string Name
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public string ToolTip
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        private void UpdateToolTip(IServiceObject target, string fullQualifiedName)
        {
            linkedTargets[target] = fullQualifiedName;
            // Joins every name with newlines, empty ones included, so names "A", "" and "B" give
            // "A\n\nB"; the dictionary already holds this target, so Aggregate has a first
            // element.
            ToolTip = linkedTargets.Values.Aggregate((result, name) => result + "\n" + name);
        }
    }
}
