using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Tests
{
    public class TestProject : EntityModelBase
    {
        public TestProject(IIdObject id) : base(id)
        {
        }
    }

    public class TestPart : EntityModelBase
    {
        public TestPart(IIdObject id) : base(id)
        {
        }
    }

    /// <summary>
    /// The parser a module registers for its entities: reads and writes EntityId and EntityName.
    /// </summary>
    public class TestParser<TModel> : IEntityParser where TModel : EntityModelBase
    {
        private readonly Func<IIdObject, TModel> create;

        private readonly ITemplateFetcher templateFetcher;

        public TestParser(EntityType category, Func<IIdObject, TModel> create, ITemplateFetcher templateFetcher)
        {
            this.Category = category;
            this.create = create;
            this.templateFetcher = templateFetcher;
        }

        public EntityType Category { get; }

        public bool CanExecute(XElement content) => true;

        public IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = this.create(syndicationItem.Id);
            this.UpdateWithoutNotifcation(model, syndicationItem);
            return model;
        }

        public XNode Serialize(IServiceObject model)
        {
            var xml = this.GetXmlTemplate();
            xml.Element(XmlNamespace.Configuration + "EntityId").Value = model.Id.Id;
            xml.Element(XmlNamespace.Configuration + "EntityName").Value = ((TModel)model).EntityName ?? string.Empty;

            // A project carries the data model of its collections, as Core writes it.
            xml.Element(XmlNamespace.Configuration + "RestDataModel")?.ReplaceWith(XElement.Parse(NotTranslatedResources.Resources.Selsatia_Service_RestDataModel));
            return xml;
        }

        public void UpdateWithoutNotifcation(IServiceObject serviceObject, SimpleSyndicationItem syndicationItem)
        {
            ((TModel)serviceObject).EntityName = (string)syndicationItem.Content?.Descendants(XmlNamespace.Configuration + "EntityName").FirstOrDefault();
        }

        public void NotifyProperties(IServiceObject serviceObject) => ((TModel)serviceObject).RaisePropertyChanged(nameof(EntityModelBase.EntityName));

        public XElement GetXmlTemplate() => this.templateFetcher.GetTemplate(this.Category);

        public XElement SerializeToAtom(IServiceObject model) => new XElement(XmlNamespace.Atom + "entry", this.Serialize(model));
    }

    /// <summary>
    /// The repository factory comes from Core, which is not part of these tests; nothing here asks
    /// it for a repository.
    /// </summary>
    public class UnusedRepositoryFactory : IRepositoryFactory
    {
        public IRepository CreateRepository() => throw new NotSupportedException();
        public IRepository CreateRepository(IRepository repo) => throw new NotSupportedException();
        public IRepository CreateRepositoryWithProjectIdPatching(string projectId) => throw new NotSupportedException();
        public IRepository CreateRepositoryWithNewItems(IRepository repository, bool disposeOrigin = false) => throw new NotSupportedException();
        public void RegisterCreateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action) => throw new NotSupportedException();
        public void RegisterCreateAction<T>(Action<T, IRepository> action) where T : IServiceObject => throw new NotSupportedException();
        public void RegisterCreateAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action) => throw new NotSupportedException();
        public void RegisterCreateAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject => throw new NotSupportedException();
        public void RegisterCreateFixedAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action) => throw new NotSupportedException();
        public void RegisterCreateFixedAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject => throw new NotSupportedException();
        public void RegisterDeleteAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action) => throw new NotSupportedException();
        public void RegisterDeleteAction<T>(Action<T, IRepository> action) where T : IServiceObject => throw new NotSupportedException();
        public void RegisterDeleteAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action) => throw new NotSupportedException();
        public void RegisterDeleteAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject => throw new NotSupportedException();
        public void RegisterUpdateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action) => throw new NotSupportedException();
        public void RegisterUpdateAction<T>(Action<T, IRepository> action) where T : IServiceObject => throw new NotSupportedException();
    }
}
