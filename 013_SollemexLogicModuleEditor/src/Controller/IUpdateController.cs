/*
 * Declares update operations at three levels: a whole project, a logic page and a single node. It
 * also declares two availability checks, one without arguments and one for a given page.
 */
namespace Sollemex.LogicModule.Editor.Controller
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.LogicModule.Editor.Models;
    using System;
    using System.Collections.Generic;

    public interface IUpdateController
    {
        /// <summary>
        /// closeProject defaults to true, so a call without an argument passes true.
        /// </summary>
        void UpdateProject(bool closeProject = true);

        void UpdateLogicPage(IRepository repository, LogicPageModel page, Dictionary<string, Tuple<string, string>> updatedTypes);

        /// <summary>
        /// Takes the same updatedTypes map as the page overload, which maps a string key to a pair
        /// of strings, plus a deleteNode callback supplied by the caller.
        /// </summary>
        void UpdateLogicNode(IRepository repository, Dictionary<string, Tuple<string, string>> updatedTypes, INodeModel node, Action deleteNode);

        bool IsUpdateAvailable();
        bool IsUpdateAvailable(LogicPageModel page);
    }
}
