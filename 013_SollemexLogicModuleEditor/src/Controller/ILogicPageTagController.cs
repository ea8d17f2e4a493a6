using System.Collections.Generic;
using Sollemex.LogicModule.Editor.Models;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Collections;

namespace Sollemex.LogicModule.Editor.Controller
{
    /// <summary>
    /// Keeps a tag cloud that maps each tag to a count, built from the loaded pages.
    /// </summary>
    public interface ILogicPageTagController : INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets the tag cloud for loading page tags into HMI Editor to use in intellisense.
        /// </summary>
        /// <value>
        ///     The tag cloud for loading page tags into HMI Editor to use in intellisense.
        /// </value>
        Dictionary<string, int> TagCloud { get; }

        /// <summary>
        ///     Adds tags to the given logic page models.
        /// </summary>
        /// <param name="models">The models to add tags to.</param>
        /// <param name="tags">The tags to add.</param>
        void AddTags(IEnumerable<LogicPageModel> models, IEnumerable<string> tags);

        /// <summary>
        ///     Loads the tag cloud.
        /// </summary>
        /// <param name="logicPageModels">The loaded logic pages.</param>
        void LoadTagCloud(IObservableCollection<LogicPageModel> logicPageModels);

        /// <summary>
        ///     Removes tags to the given logic page models.
        /// </summary>
        /// <param name="logicPageModels">The models to remove tags from.</param>
        /// <param name="tags">The tags to remove.</param>
        void RemoveTags(LogicPageModel[] logicPageModels, string[] tags);

        /// <summary>
        ///     Unloads the tag cloud.
        /// </summary>
        void UnloadTagCloud();
    }
}
