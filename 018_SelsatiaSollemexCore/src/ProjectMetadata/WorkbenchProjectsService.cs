namespace Selsatia.Sollemex.Core.ProjectMetadata
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Windows;
   using System.Xml.Linq;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
   using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Universal.Collections;
   using Selsatia.Sollemex.Universal.Extensions;
   using Selsatia.Sollemex.Universal.Infrastructure;
   using Prism.Events;

   /// <summary>
   /// The the workbench projects service.
   /// </summary>
   internal class WorkbenchProjectsService : IWorkbenchProjectsService
   {
      /// <summary>
      /// Projects that are opended in this workbench.
      /// </summary>
      private readonly Lazy<ConcurrentSelsatiaObservableCollection<string, IProjectModel>> projects;

      /// <summary>
      /// The metadata service.
      /// </summary>
      private readonly IMetadataConfigurationServiceManager serviceManager;

      /// <summary>
      /// The parser for projects.
      /// </summary>
      private readonly Lazy<IEntityParser> projectParser;

      /// <summary>
      /// Eventaggregator.
      /// </summary>
      private readonly IEventAggregator eventAggregator;

      /// <summary>
      /// Initializes a new instance of the <see cref="WorkbenchProjectsService"/> class.
      /// </summary>
      /// <param name="serviceManager">The metadata service.</param>
      /// <param name="parsers">the serialist parsers</param>
      /// <param name="metadataService">The metadata service.</param>
      /// <param name="eventAggregator">The event aggregator.</param>
      public WorkbenchProjectsService(IMetadataConfigurationServiceManager serviceManager, IParserRegistration parsers, IProjectRegistration metadataService, IEventAggregator eventAggregator)
      {
         this.serviceManager = serviceManager;
         this.eventAggregator = eventAggregator;

         // Projects load from the service on first access, not in the constructor, so building
         // this service makes no service calls.
         this.projects = new Lazy<ConcurrentSelsatiaObservableCollection<string, IProjectModel>>(this.CreateAndLoadProjects);
         // The modules' project part parsers (KNX) share the project category and are left aside.
         // Resolved on first use, not during construction.
         this.projectParser = new Lazy<IEntityParser>(() => parsers?.GetParsersByCategory(Selsatia.Sollemex.Universal.Types.EntityType.Project)?.Single(parser => !(parser is Contracts.ProjectPartModelParser)));

         // The handlers touch projects.Value, so the first event raised also triggers the initial
         // load.
         metadataService.NewProjectEvent += this.OnNewProject;
         metadataService.UpdateProjectEvent += this.OnUpdateProject;
         metadataService.DeleteProjectEvent += this.OnDeleteProject;
      }

      /// <inheritdoc />
      public IObservableCollection<IProjectModel> GetProjects()
      {
          return this.projects.Value;
      }

      /// <inheritdoc />
      public IProjectModel Get(string id)
      {
          // GetValue is keyed by the project id string, the same key the collection is built with.
          return this.projects.Value.GetValue(id);
      }

      /// <inheritdoc />
      public void DeleteProject(string projectId)
      {
         this.serviceManager.Delete(projectId);
      }

      /// <inheritdoc />
      public void UpdateProject(IProjectModel projectModel)
      {
         this.serviceManager.UpdateProject((XElement)this.projectParser.Value.Serialize(projectModel));
      }

      /// <inheritdoc />
      public void CreateProject(IProjectModel projectModel)
      {
         this.serviceManager.CreateProject((XElement)this.projectParser.Value.Serialize(projectModel));
      }

      /// <summary>
      /// Creates and loads the projects.
      /// </summary>
      /// <returns>Collection with projects.</returns>
      private ConcurrentSelsatiaObservableCollection<string, IProjectModel> CreateAndLoadProjects()
      {
         // Projects are keyed by Id.Id; a project with a null Id gets a null key.
         var projectCollection = new ConcurrentSelsatiaObservableCollection<string, IProjectModel>(p => p?.Id?.Id);
         this.LoadFromService(projectCollection);

         return projectCollection;
      }

      /// <summary>
      /// Loads the opened projects from the service.
      /// </summary>
      private void LoadFromService(ConcurrentSelsatiaObservableCollection<string, IProjectModel> projectCollection)
      {
         // A null feed or null entries leaves the collection empty rather than throwing.
         var result = this.serviceManager
            .GetProjectsSyndicationFeed()?.Entries?
            .Select(item =>
            {
                return this.projectParser.Value.Create(item);
            })
            .OfType<IProjectModel>();
         if (result != null)
         {
            foreach (var item in result)
            {
               projectCollection.Add(item);
            }
         }
      }

      /// <summary>
      /// Called when new project added.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="NewProjectEventArgs"/> instance containing the event data.</param>
      private void OnNewProject(object sender, NewProjectEventArgs e)
      {
         // The existence check keeps a project from being added twice when the service repeats a
         // create notification.
         if (!this.projects.Value.ContainsKey(e.Project.Id.Id))
         {
            this.projects.Value.Add((IProjectModel)this.projectParser.Value.Create(e.Project));
         }
      }

      /// <summary>
      /// Called when delete project.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="DeletedProjectEventArgs"/> instance containing the event data.</param>
      private void OnDeleteProject(object sender, DeletedProjectEventArgs e)
      {
         var project = this.projects.Value.GetValue(e.ProjectId);
         if (project != null)
         {
            // Subscribers are notified before removal, so they can still find the project in the
            // collection.
            this.eventAggregator?.GetEvent<PreDeleteEntityEvent>()?.Publish(new PreDeleteEntityEventArgs(project));
            this.projects.Value.Remove(project);
         }
      }

      /// <summary>
      /// Called when update project.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="UpdatedProjectEventArgs"/> instance containing the event data.</param>
      private void OnUpdateProject(object sender, UpdatedProjectEventArgs e)
      {
         var localProject = this.projects.Value.GetValue(e.ProjectId);
         if (localProject != null)
         {
            // Updates are applied in place without notifications so the local instance stays the
            // same object that bindings hold.
            this.projectParser.Value.UpdateWithoutNotifcation(localProject, e.Project);

            // Raise deferrred changes for project
            ((INotifyChangedEventDeferred)localProject)?.RaiseBufferedDeferredChangeEvents();
         }
      }
   }
}
