/*
 * Walks the repository tree of the currently opened project: project, then its logic application,
 * then the logic model, under which sit device tiles and logic pages, with nodes and connections
 * under each page and file containers under the application. Each lookup starts again from the
 * current project, so nothing is cached between calls. The service creates its own repository in
 * the constructor and disposes it in Dispose.
 */
using System;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor
{
    internal class LogicEditorRepositoryService : ILogicEditorRepositoryService, IDisposable
    {
        #region Constructors

        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Created by the factory in the constructor and owned by this service until Dispose.
        /// </summary>
        private readonly IRepository repository;

        public LogicEditorRepositoryService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repository = repositoryFactory.CreateRepository();
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns null when no project is open, while First throws when the open project has no
        /// application of the requested type.
        /// </summary>
        public IServiceObject RetrieveApplicationModel(ApplicationType applicationType)
        {
            if (this.currentProjectProvider.GetCurrentProjectId() != null)
            {
                var projectModel = this.currentProjectProvider.GetCurrentOpenedProject();

                var applicationModel = this.repository
                    .GetChildren<IApplicationModel>(projectModel, QualifiedName.Applications)
                    .First(x => x.Type == applicationType);
                return applicationModel;
            }
            return null;
        }

        /// <summary>
        /// First throws when the logic application has no logic model.
        /// </summary>
        public LogicModel RetrieveLogicModel()
        {
            return this.repository.GetChildren<LogicModel>(this.RetrieveApplicationModel(ApplicationType.Logic), QualifiedName.Logic).First();
        }

        public IObservableCollection<DeviceTileModel> RetrieveDeviceTileModels()
        {
            return this.repository.GetChildCollection<DeviceTileModel>(this.RetrieveLogicModel(), QualifiedName.DeviceTiles);
        }

        /// <summary>
        /// Returns null when no tile has that device id.
        /// </summary>
        public DeviceTileModel RetrieveDeviceTileModel(string deviceId)
        {
            return this.RetrieveDeviceTileModels().FirstOrDefault(x => x.DeviceId == deviceId);
        }

        /// <summary>
        /// Creates an id in the DeviceTiles collection under the logic model, without creating the
        /// tile itself.
        /// </summary>
        public IIdObject CreateDeviceTileModelId()
        {
            return IdObject.CreateNewId(this.RetrieveLogicModel(), QualifiedName.DeviceTiles);
        }

        public IObservableCollection<LogicPageModel> RetrieveLogicPageModels()
        {
            return this.repository.GetChildCollection<LogicPageModel>(this.RetrieveLogicModel(), QualifiedName.LogicPages);
        }

        public IIdObject CreateNewLogicPageModelId()
        {
            return IdObject.CreateNewId(this.RetrieveLogicModel(), QualifiedName.LogicPages);
        }

        public IEnumerable<LogicPageModel> RetrieveLogicPagesByDeviceId(string deviceId)
        {
            // The filter is lazy, so the page collection is read and filtered each time the result
            // is enumerated.
            var y = this.RetrieveLogicPageModels().Where(x => x.DeviceId == deviceId);
            return y;
        }

        public IEnumerable<INodeModel> RetrieveLogicNodeModels(LogicPageModel logicPageModel)
        {
            // Returns a plain enumeration of the page's nodes, while the next method returns the
            // observable child collection.
            return this.repository.GetChildren<INodeModel>(logicPageModel, QualifiedName.LogicNodes);
        }

        public IObservableCollection<INodeModel> RetrieveObservableLogicNodeModels(LogicPageModel logicPageModel)
        {
            return this.repository.GetChildCollection<INodeModel>(logicPageModel, QualifiedName.LogicNodes);
        }

        public IObservableCollection<ConnectionModel> RetrieveLogicConnectionModels(LogicPageModel logicPageModel)
        {
            return this.repository.GetChildCollection<ConnectionModel>(logicPageModel, QualifiedName.LogicConnections);
        }

        public T RetrieveById<T>(IIdObject id) where T : class
        {
            return this.repository.GetById<T>(id);
        }

        public FileContainerModel RetrieveFileContainer(string fileContainerId)
        {
            // Matches on the short id part of each container's id and returns null when none
            // matches.
            var fileContainer = this.RetrieveFileContainerModels().FirstOrDefault(fc => fc.Id.Id == fileContainerId);
            return fileContainer;
        }

        public IObservableCollection<FileContainerModel> RetrieveFileContainerModels()
        {
            var applicationModel = this.RetrieveApplicationModel(ApplicationType.Logic);
            return this.repository.GetChildCollection<FileContainerModel>(applicationModel, QualifiedName.FileContainers);
        }

        #endregion Methods

        #region IDisposable Support


        public void Dispose()
        {
            this.Dispose(true);  
            GC.SuppressFinalize(this);  
        }
        /// <summary>
        /// Does nothing when disposing is false; otherwise the repository is cast to IDisposable,
        /// which throws InvalidCastException if the repository does not implement it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (this.repository != null)
            {
                ((IDisposable)this.repository).Dispose();
            }
        }
        #endregion IDisposable Support
    }
}
