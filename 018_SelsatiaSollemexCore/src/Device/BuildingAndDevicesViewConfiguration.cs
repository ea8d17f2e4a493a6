/*
 * Turns the tags attached to a view context into display switches for a buildings-and-devices
 * view. Configure asks the tag factory for the context's tags, stores them in TagList, and derives
 * the three flags from whether two system tags are present. Each setter goes through Prism's
 * SetProperty, so bound controls hear about changes. Until Configure runs, TagList is null,
 * ShowHardwareId is false and both Visibility values hold the enum default, Visible.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Tags;
using Selsatia.Sollemex.Resources;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Device
{
    public class BuildingAndDevicesViewConfiguration : BindableBase, IBuildingAndDevicesViewConfiguration
    {
        private readonly ITagFactory tagFactory;
        private Visibility showChannelsTab;
        private Visibility showSecurityAreas;
        private bool showHardwareId;
        private IList<string> tagList;

        public BuildingAndDevicesViewConfiguration(ITagFactory tagFactory)
        {
            this.tagFactory = tagFactory;
        }

        public Visibility ShowChannelsTab
        {
            get
            {
                return showChannelsTab;
            }

            private set
            {
                SetProperty(ref showChannelsTab, value);
            }
        }

        public Visibility ShowSecurityAreas
        {
            get
            {
                return showSecurityAreas;
            }

            private set
            {
                SetProperty(ref showSecurityAreas, value);
            }
        }

        public bool ShowHardwareId
        {
            get
            {
                return showHardwareId;
            }

            private set
            {
                SetProperty(ref showHardwareId, value);
            }
        }

        public IList<string> TagList
        {
            get { return tagList; }
            set { SetProperty(ref tagList, value); }
        }

        public void Configure(string context)
        {
            // ToList materialises the factory result once, so the three Contains checks below work
            // on one list instead of enumerating the source again. Assigning through the property
            // notifies bindings of the new list.
            TagList = tagFactory.GetTagObjectsFromViewType(context).ToList();
            // Collapsed rather than Hidden, so the tab takes no layout space when the
            // visualisation tag is absent.
            ShowChannelsTab = TagList.Contains(Resources.Resources.SystemTagVisu) ? Visibility.Visible : Visibility.Collapsed;
            ShowSecurityAreas = TagList.Contains(Resources.Resources.SystemTagAlarm) ? Visibility.Visible : Visibility.Collapsed;
            // This flag is tied to the same alarm tag as ShowSecurityAreas, so the two switch
            // together.
            ShowHardwareId = TagList.Contains(Resources.Resources.SystemTagAlarm);
        }
    }
}
