/*
 * Derives which parts of the user views are shown from the application tags of the project scope
 * configuration. Configure reads the tags into TagList and sets three Visibility properties from
 * them, each through SetProperty so bound views are notified of changes. The context argument is
 * not used here. Until Configure runs, the fields hold default(Visibility), which is Visible.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.Resources;

using Prism.Events;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.Core.Ui.User
{
    public class UserViewConfiguration : ViewConfigurationBase, IUserViewConfiguration
    {
        private readonly ITagFactory tagFactory;
        private IList<string> tagList;
        private Visibility showSecurityAreas;
        private Visibility showAlarmSystemControls;
        private Visibility showVisualizationControls;

        public UserViewConfiguration(ITagFactory tagFactory, IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository, IEventAggregator eventAggregator) : base(settingsRepository, eventAggregator)
        {
            this.tagFactory = tagFactory;
        }

        public Visibility ShowAlarmSystemControls
        {
            get => showAlarmSystemControls;
            private set => SetProperty(ref showAlarmSystemControls, value);
        }

        public Visibility ShowVisualizationControls
        {
            get => showVisualizationControls;
            private set => SetProperty(ref showVisualizationControls, value);
        }

        public Visibility ShowSecurityAreas
        {
            get => showSecurityAreas;
            private set => SetProperty(ref showSecurityAreas, value);
        }

        public IList<string> TagList
        {
            get => tagList;
            set => SetProperty(ref tagList, value);
        }

        public override void Configure(string context="")
        {
            // ToList takes a snapshot, so the visibilities reflect the tags at the time of this
            // call; TagList is replaced, not changed in place.
            TagList = tagFactory.GetApplicationTagsFromProjectScopeConfiguration().ToList();

            // Security areas and alarm system controls both follow the alarm tag; example: tags
            // holding only the visualization tag give Collapsed, Collapsed and Visible.
            ShowSecurityAreas = (TagList.Contains(Resources.Resources.ApplicationTagAlarm)) 
                ? Visibility.Visible : Visibility.Collapsed;

            ShowAlarmSystemControls = (TagList.Contains(Resources.Resources.ApplicationTagAlarm)) 
                ? Visibility.Visible : Visibility.Collapsed;

            ShowVisualizationControls = (TagList.Contains(Resources.Resources.ApplicationTagVisu))
                ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
