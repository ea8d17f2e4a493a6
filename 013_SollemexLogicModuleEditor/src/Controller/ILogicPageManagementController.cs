using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.ViewModels;

namespace Sollemex.LogicModule.Editor.Controller
{
    /// <summary>
    /// Bulk operations on logic pages; BulkChange is raised while such an operation runs.
    /// </summary>
    public interface ILogicPageManagementController : INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets a value indicating whether the <see cref="ILogicPageManagementController" /> is doing a bulk change.
        /// </summary>
        bool BulkChange { get; }

        /// <summary>
        ///     Deletes all selected logic pages.
        /// </summary>
        /// <param name="selectedPages">The selected pages to delete.</param>
        void Delete(IEnumerable<LogicPageViewModel> selectedPages);

        /// <summary>
        ///     Duplicates all selected logic pages.
        /// </summary>
        /// <param name="sourcePageIds">The selected pages to duplicate</param>
        /// <param name="preserveDatapoints">if set to <c>true</c> all datapoints will be preserved.</param>
        /// <param name="targetDevice">The target device.</param>
        /// <param name="singlePageHistoryKey">Key for text within history log</param>
        /// <param name="multiplePagesHistoryKey">Key for text about why not all selected pages was duplicated</param>
        void Duplicate(IEnumerable<IIdObject> sourcePageIds, bool preserveDatapoints, string targetDevice, string singlePageHistoryKey, string multiplePagesHistoryKey, string notAllPagesDuplicatedMessage);

        /// <summary>
        ///     Changes the active state of all selected logic pages.
        /// </summary>
        /// <param name="selectedPages">The selected pages to change its active state.</param>
        /// <param name="value">The active state to set. <see langword="true" /> for active and <see langword="false" /> for not.</param>
        void IsActive(Collection<LogicPageViewModel> selectedPages, bool value);

        /// <summary>
        ///     Renames all selected logic pages with the specified source name. this will automatically increment the name and
        ///     append a number when other logic pages have a similar name.
        /// </summary>
        /// <param name="selectedLogicPageModels">The selected logic pages to rename.</param>
        /// <param name="targetName">The source to rename the pages with.</param>
        void Rename(Collection<LogicPageModel> selectedLogicPageModels, string targetName);

        /// <summary>
        /// Reorders the logic pages.
        /// </summary>
        /// <param name="toChange">The page to change.</param>
        /// <param name="predecessor">The predecessor page of the <paramref name="toChange" /></param>
        /// <param name="successor">The successor page of the <paramref name="toChange" /></param>
        void ReorderLogicPage(Collection<LogicPageViewModel> toChange, ILogicPageViewModel predecessor, ILogicPageViewModel successor);

        /// <summary>
        /// Changes the runtime environment of the logic pages.
        /// </summary>
        /// <param name="selectedPages">The selected pages to change the runtime environment for.</param>
        /// <param name="deviceId">The device identifier of the runtime environment.</param>
        void RunsOn(Collection<LogicPageViewModel> selectedPages, string deviceId);

        /// <summary>
        /// Changes the runtime environment of the logic pages.
        /// </summary>
        /// <param name="selectedPages">The selected pages to change the runtime environment for.</param>
        /// <param name="deviceId">The device identifier of the runtime environment.</param>
        /// <param name="reorderAction">The action that reorders the pages.</param>
        void RunsOn(Collection<LogicPageViewModel> selectedPages, string deviceId, System.Action reorderAction);

        /// <summary>
        /// Changes the runtime environment of the logic pages.
        /// </summary>
        /// <param name="selectedModels">The selected pages to change the runtime environment for.</param>
        /// <param name="deviceId">The device identifier of the runtime environment.</param>
        /// <param name="reorderAction">The action that reorders the pages.</param>
        void RunsOn(LogicPageModel[] selectedModels, string deviceId, System.Action reorderAction);

        /// <summary>
        ///     Validates that the page name is unique throughout the Logic model.
        /// </summary>
        /// <param name="name">The page name to check</param>
        /// <returns>The unique page name</returns>
        string ValidateName(string name);
    }
}
