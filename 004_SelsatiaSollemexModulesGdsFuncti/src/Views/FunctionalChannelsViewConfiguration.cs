/*
 * Derives the visibility of the timer and scene-set sections from the application tags of a view
 * context. Configure fetches the tags for the given context and stores them. It then sets
 * ShowTimer and ShowSceneSets from whether the timer and scene tags are present. Values are held
 * through the base class Get/Set, and the setters are private, so Configure is the only place in
 * this class that changes them.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Prism.Events;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
    public class FunctionalChannelsViewConfiguration : ViewConfigurationBase, IFunctionalChannelsViewConfiguration
    {
        private readonly ITagFactory tagFactory;


        public FunctionalChannelsViewConfiguration(ITagFactory tagFactory, IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository,
            IEventAggregator eventAggregator) : base(settingsRepository, eventAggregator)
        {
            this.tagFactory = tagFactory;
        }

        #region Implementation of IViewConfiguration

        public Visibility ShowTimer
        {
            get { return Get<Visibility>(); }
            // The setter is private, so only Configure in this class assigns it.
            private set { Set(value); }
        }

        public Visibility ShowSceneSets
        {
            get { return Get<Visibility>(); }
            private set { Set(value); }
        }

        public IList<string> TagList
        {
            get { return Get<IList<string>>(); }
            private set { Set(value); }
        }
        #endregion

        public override void Configure(string context = "")
        {
            // TagList must be assigned first because both visibility checks below read it.
            TagList = tagFactory.GetApplicationTagsFromViewType(context).ToList();

            // A missing tag collapses the section rather than hiding it, so it takes no layout
            // space. For example, a tag list with only the scene tag gives ShowTimer Collapsed and
            // ShowSceneSets Visible.
            ShowTimer = TagList.Contains(Resources.Resources.ApplicationTagTimer) ? Visibility.Visible : Visibility.Collapsed;
            ShowSceneSets = TagList.Contains(Resources.Resources.ApplicationTagScenes) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
