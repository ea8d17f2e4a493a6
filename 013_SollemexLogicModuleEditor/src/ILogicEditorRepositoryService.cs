/*
 * Declares read access to the editor's data in a repository: application and logic models, device
 * tiles, logic pages with their nodes and connections, and file containers. It also creates new
 * ids for device tiles and logic pages.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor
{
    public interface ILogicEditorRepositoryService
    {
        IServiceObject RetrieveApplicationModel(ApplicationType applicationType);

        LogicModel RetrieveLogicModel();

        IObservableCollection<DeviceTileModel> RetrieveDeviceTileModels();

        DeviceTileModel RetrieveDeviceTileModel(string deviceId);

        IObservableCollection<LogicPageModel> RetrieveLogicPageModels();

        IEnumerable<LogicPageModel> RetrieveLogicPagesByDeviceId(string deviceId);

        IEnumerable<INodeModel> RetrieveLogicNodeModels(LogicPageModel logicPageModel);

        /// <summary>
        /// The nodes of a page are offered both as a plain sequence and as an observable
        /// collection.
        /// </summary>
        IObservableCollection<INodeModel> RetrieveObservableLogicNodeModels(LogicPageModel logicPageModel);

        IObservableCollection<ConnectionModel> RetrieveLogicConnectionModels(LogicPageModel logicPageModel);

        /// <summary>
        /// Looks up any reference-type object by id, with the caller naming the expected type.
        /// </summary>
        T RetrieveById<T>(IIdObject id) where T : class;

        FileContainerModel RetrieveFileContainer(string fileContainerId);

        IObservableCollection<FileContainerModel> RetrieveFileContainerModels();

        IIdObject CreateDeviceTileModelId();

        IIdObject CreateNewLogicPageModelId();
    }
}
