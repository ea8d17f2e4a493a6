#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    /// <summary>
    /// Entity model of a logic page: its name, the device it runs on, whether it is active, and its tags.
    /// </summary>
    public class LogicPageModel : EntityModelBase
    {
        private readonly List<string> tags = new List<string>();

        public LogicPageModel(IIdObject idObject) : base(idObject)
        {
        }

        public string Name { get; set; }

        public string SmartIndex { get; set; }

        public string DeviceId { get; set; }

        public bool IsActive { get; set; }

        public IList<string> Tags => this.tags;

        /// <summary>Set when the page is deleted, so its views stop writing it.</summary>
        public bool IsDeleted { get; set; }

        /// <summary>The node library tab last shown beside the page.</summary>
        public int SelectedTabIndex { get; set; }

        /// <summary>
        /// Copies name, smart index, device, active state and tags into the given page.
        /// </summary>
        public void Copy(LogicPageModel duplicatedPage)
        {
            duplicatedPage.Name = this.Name;
            duplicatedPage.SmartIndex = this.SmartIndex;
            duplicatedPage.DeviceId = this.DeviceId;
            duplicatedPage.IsActive = this.IsActive;
            duplicatedPage.ReplaceTags(this.Tags);
        }

        /// <summary>
        /// Sets the page's tags to the given ones and tells the observers of <see cref="Tags"/>.
        /// </summary>
        public void ReplaceTags(IEnumerable<string> newTags)
        {
            var newTagList = newTags.ToList();
            this.tags.Clear();
            this.tags.AddRange(newTagList);
            this.RaisePropertyChanged(nameof(this.Tags));
        }
    }
}
