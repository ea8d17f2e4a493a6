/*
 * Builds a new project in a repository and returns it as a dynamic model, and removes a project by
 * forwarding to the given collection. Create makes the project entity first, because its URI is
 * the parent for the rest: default users, groups and their links when the "users" toggle is on,
 * five enabled settings entries, a project part, and a logic and a visu application, each
 * application with one child entity. Every entity goes through CreateEntity, which builds a
 * template from the factory, lets a callback fill its XML nodes and registers it with the shared
 * repository. Nothing is saved until the single SaveChanges call at the end of Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.Operations;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts;


namespace Selsatia.Sollemex.Models.Operations
{
    #region Using Directives

    

    #endregion

    /// <summary>
    ///   ProjectOperations
    /// </summary>
    public class ProjectOperations : IProjectOperations
    {
        #region Field Declarations


        private readonly IRepositoryFactory repositoryFactory;

        private readonly IDynamicTemplateFactory dynamicTemplateFactory;

        private readonly IDataModel dataModel;
        
        private readonly IComponentVersions componentVersions;

        /// <summary>
        /// Rows are anonymous objects read back through dynamic, so the property names here must
        /// match the member access in CreateDefaultUsers. Each EntityName must also match a
        /// UserName in DefaultAssociations, which is looked up by exact text.
        /// </summary>
        private static readonly object[] DefaultUsers = new[]
            {
                new {EntityName = "Administrator", Visible = true, Removable = false}, 
                new {EntityName = "Everyone", Visible = false, Removable = false}, 
                new {EntityName = "Guest", Visible = true, Removable = false}, 
                new {EntityName = "Installer", Visible = false, Removable = false}, 
                new {EntityName = "Resident", Visible = true, Removable = true}
            };

        /// <summary>
        /// Names here must match the GroupName values in DefaultAssociations, or the lookup in
        /// CreateDefaultAssociations throws.
        /// </summary>
        private static readonly object[] DefaultUserGroups = new[]
            {
                new {EntityName = "Administrators", Visible = true, Removable = false}, 
                new {EntityName = "Guests", Visible = true, Removable = false}, 
                new {EntityName = "Installers", Visible = false, Removable = false}, 
                new {EntityName = "Residents", Visible = true, Removable = true}
            };

        /// <summary>
        /// Each row links one user to one group. "Resident" appears twice, so that user becomes a
        /// member of both Administrators and Residents.
        /// </summary>
        private static readonly object[] DefaultAssociations = new[]
            {
                new {GroupName = "Administrators", UserName = "Administrator", Removable = false}, 
                new {GroupName = "Administrators", UserName = "Resident", Removable = true}, 
                new {GroupName = "Guests", UserName = "Guest", Removable = false}, 
                new {GroupName = "Installers", UserName = "Installer", Removable = false}, 
                new {GroupName = "Residents", UserName = "Resident", Removable = true}
            };
        #endregion


        #region Constructor

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ProjectOperations" /> class.
        /// </summary>
        /// <param name = "dynamicTemplateFactory">The factory.</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="dataModel">The dataModel</param>
        public ProjectOperations(IDynamicTemplateFactory dynamicTemplateFactory, IRepositoryFactory repositoryFactory, IDataModel dataModel, IComponentVersions componentVersions)
        {
            this.repositoryFactory = repositoryFactory;
            this.dataModel = dataModel;
            this.componentVersions = componentVersions;
            this.dynamicTemplateFactory = dynamicTemplateFactory;
        }

        #endregion

        #region IProjectOperations Members

        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The dynamic project Model</returns>
        public IDynamicModel Create(String name)
        {
            // One repository holds every entity created below; it is disposed when the using block
            // ends, after SaveChanges and the read-back.
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // The project must exist first, since every later entity id is built under
                // project.Uri.
                IIdObject project = CreateProject(name, repository);

                if (FeatureToggle.Instance["users"])
                {
                    // ToList forces the lazy iterators to run once. Without it, each First call in
                    // CreateDefaultAssociations would enumerate again and create duplicate
                    // entities in the repository.
                    IList <IDynamicTemplate> users = CreateDefaultUsers(project.Uri, repository).ToList();
                    IList <IDynamicTemplate> userGroups = CreateDefaultUserGroups(project.Uri, repository).ToList();
                    CreateDefaultAssociations(repository, users, userGroups);
                }

                CreateDefaultProjectSettings(project.Uri, repository);

                CreateDefaultProjectPart(project.Uri, repository);

                CreateLogicApplication(project.Uri, repository);

                CreateVisuApplication(project.Uri, repository);

                // Only this call persists the entities registered by the steps above.
                repository.SaveChanges();   

                // Reads the saved project back by its id so the caller gets the stored model
                // rather than the template.
                return repository.GetById<IDynamicModel>(project);
            }
        }

        /// <summary>
        /// Deletes the specified to delete.
        /// </summary>
        /// <param name="toDelete">To delete.</param>
        /// <param name="projects">The projects.</param>
        public void Delete(IDynamicModel toDelete, IDynamicModelCollection projects)
        {
            projects.Delete(toDelete);
        }

        #endregion

        private IIdObject CreateProject(string name, IRepository repository)
        {
            // The id is derived from an empty relative URI, which places the project at the root
            // rather than under another entity.
            IIdObject project = CreateEntity(
                Repository.CreateNewId(new Uri(string.Empty, UriKind.Relative), QualifiedName.Project),
                EntityType.ProjectRestModel, 
                repository,
                template =>
                    {   
                        template.SetNode("EntityName", name);
                        template.SetNode(XmlConstants.ObvobexVersion, componentVersions.Obvobex.ToString());
                        template.SetNode(XmlConstants.DataModelVersion, componentVersions.DataModel.ToString());
                        // Swaps the template's placeholder node for the root element of the
                        // current data model XML, so the project carries a full copy of that
                        // model.
                        template.GetNode(XmlConstants.RestDataModel).ReplaceWith(dataModel.DataModelXml.Root);
                    }).Id;
            
            return project;
        }

        private IEnumerable<IDynamicTemplate> CreateDefaultUsers(Uri projectUri, IRepository repository)
        {
            // dynamic is needed because the rows are anonymous types stored as object.
            // XmlConvert.ToString writes the flags as lowercase "true" or "false".
            foreach (dynamic user in DefaultUsers)
            {
                IDynamicTemplate userTemplate = CreateEntity(
                    Repository.CreateNewId(projectUri, QualifiedName.IUser),
                    EntityType.UserRestModel,
                    repository,
                    template =>
                        {
                            template.SetNode("EntityName", user.EntityName);
                            template.SetNode("Visible", XmlConvert.ToString(user.Visible));
                            template.SetNode("Removable", XmlConvert.ToString(user.Removable));
                        });

                // Because this is an iterator, each user is created only when the caller advances
                // the enumeration, not when the method is called.
                yield return userTemplate;
            }
        }

        private IEnumerable<IDynamicTemplate> CreateDefaultUserGroups(Uri projectUri, IRepository repository)
        {
            foreach (dynamic group in DefaultUserGroups)
            {
                IDynamicTemplate groupTemplate = CreateEntity(
                    Repository.CreateNewId(projectUri, QualifiedName.IUserGroup),
                    EntityType.UserGroupRestModel,
                    repository,
                    template =>
                        {
                            template.SetNode("EntityName", group.EntityName);
                            template.SetNode("Visible", XmlConvert.ToString(group.Visible));
                            template.SetNode("Removable", XmlConvert.ToString(group.Removable));
                        });

                yield return groupTemplate;
            }
        }

        private void CreateDefaultAssociations(IRepository repository, ICollection<IDynamicTemplate> users, ICollection<IDynamicTemplate> userGroups)
        {
            foreach (dynamic association in DefaultAssociations)
            {
                // First throws InvalidOperationException if no group or user carries the named
                // EntityName, which aborts Create before SaveChanges.
                IDynamicTemplate group = userGroups.First(g => g.XmlInterpreter.GetNodeValue("EntityName") == association.GroupName);
                IDynamicTemplate user = users.First(u => u.XmlInterpreter.GetNodeValue("EntityName") == association.UserName);

                // The user is attached under the group's URI extended by the lowercased name of
                // QualifiedName.IUser, and the row's Removable flag is passed through.
                repository.CreateAssociation( 
                    user, 
                    RestUri.FromUri(group.Id.Uri).Append(QualifiedName.IUser.ToString().ToLower()),
                    association.Removable);
            }
        }
        
        private void CreateDefaultProjectSettings(Uri projectUri, IRepository repository)
        {
            // Every setting is created with the value true; the entity names are fixed strings.
            CreateProjectSetting("KnxSettings", true, projectUri, repository);
            CreateProjectSetting("LogicEditorSettings", true, projectUri, repository);
            CreateProjectSetting("SceneSetSettings", true, projectUri, repository);
            CreateProjectSetting("TimerSettings", true, projectUri, repository);
            CreateProjectSetting("VisuEditorSettings", true, projectUri, repository);
        }

        private void CreateProjectSetting(string settingsName, object defaultValue, Uri projectUri, IRepository repository)
        {
            CreateEntity(
                Repository.CreateNewId(projectUri, QualifiedName.ProjectSettings),
                EntityType.ProjectSettingsXmlAttribute,
                repository,
                template =>
                    {
                        template.SetNode("EntityName", settingsName);
                        // defaultValue.ToString() on a boxed bool gives "True", capitalised,
                        // unlike the XmlConvert form used for the user flags.
                        template.InsertNodeInsideOfParent("Value", "Enabled", defaultValue.ToString());
                    }); 
        }

        private void CreateDefaultProjectPart(Uri projectUri, IRepository repository)
        {
            // No callback is passed, so the project part keeps whatever nodes the factory template
            // provides.
            CreateEntity(
                Repository.CreateNewId(projectUri, QualifiedName.IProjectPart),
                EntityType.ProjectPartLastUsedPartRestModel,
                repository);
        }

        private void CreateDefaultContact(Uri projectUri, IRepository repository, string contactName)
        {
            // Builds a contact whose EntityName is the relation prefixed with "new". For example,
            // contactName "Admin" gives EntityName "newAdmin" and ContactRelation "Admin".
            IDynamicTemplate adminContact = CreateEntity(
                Repository.CreateNewId(projectUri, QualifiedName.IContact), 
                EntityType.VisuAdministratorContactRestModel, 
                repository,
                template =>
                    {
                        template.SetNode("EntityName", "new" + contactName);
                        template.SetNode("ContactRelation", contactName);
                    });

            // The localized tag's id is built under the contact's URI, so the contact has to be
            // created first.
            CreateEntity(
                Repository.CreateNewId(adminContact.Id.Uri, QualifiedName.ILocalizedTag),
                EntityType.VisuAdministratorContactLocalizedTagRestModel, 
                repository);
        }

        private void CreateLogicApplication(Uri projectUri, IRepository repository)
        {
            // Application entities are told apart by EntityName and the ApplicationType node. Here
            // the values are "logic" and "Logic".
            IDynamicTemplate logicApplication = CreateEntity(
                Repository.CreateNewId(projectUri, QualifiedName.IApplication),
                EntityType.ApplicationRestModel,
                repository,
                template =>
                    {
                        template.SetNode("EntityName", "logic");
                        template.SetNode(XmlConstants.ApplicationType, "Logic");
                    });

            // The logic node is nested under the application's URI, which is why the application
            // is created before it.
            CreateEntity(
                Repository.CreateNewId(logicApplication.Id.Uri, QualifiedName.LogicObvobexNode),
                EntityType.LogicObvobexNodeRestModel,
                repository);
        }

        private void CreateVisuApplication(Uri projectUri, IRepository repository)
        {
            // Same shape as the logic application, with "visueditor" and "Visu" as the
            // distinguishing values.
            IDynamicTemplate logicApplication = CreateEntity(
                Repository.CreateNewId(projectUri, QualifiedName.IApplication),
                EntityType.ApplicationRestModel,
                repository,
                template =>
                    {
                        template.SetNode("EntityName", "visueditor");
                        template.SetNode(XmlConstants.ApplicationType, "Visu");
                    });

            // Adds a visu page link under the visu application's URI.
            CreateEntity(
                Repository.CreateNewId(logicApplication.Id.Uri, QualifiedName.IVisuPage),
                EntityType.VisuObvobexPageLinkTpl,
                repository);
        }

        /// <summary>
        /// The optional callback fills the template's XML before repository.Create registers it.
        /// The template is returned so callers can nest child ids under its Id.Uri.
        /// </summary>
        private IDynamicTemplate CreateEntity(IIdObject id, EntityType entityType, IRepository repository, Action<IXmlInterpreter> additionalAction = null)
        {
            IDynamicTemplate template = dynamicTemplateFactory.Create(entityType, id);

            if (additionalAction != null)
            {
                additionalAction(template.XmlInterpreter);
            }

            repository.Create(template);
            
            return template;
        }
    }
}
