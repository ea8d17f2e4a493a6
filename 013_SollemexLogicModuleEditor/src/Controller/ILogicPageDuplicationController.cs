/*
 * Declares copying a logic page to a target device, and copying a page's nodes and connections
 * under a duplicated page URI, optionally keeping datapoints.
 */
using System.Collections.Generic;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor.Controller
{
    public interface ILogicPageDuplicationController
    {
        LogicPageModel DuplicatePage(LogicPageModel model, string targetDevice);

        IEnumerable<INodeModel> DuplicateNodes(LogicPageModel model, string duplicatedUri, bool preserveDatapoints);

        IEnumerable<ConnectionModel> DuplicateConnections(LogicPageModel model, string duplicatedUri);
    }
}
