/*
 * Loads a project's data model from the file stored under the project URL, opening a short-lived
 * data context without undo for the query and disposing it afterwards. The file's XML content must
 * hold a RestDataModel element in the configuration namespace, which the data model factory turns
 * into the model. Each call reads from the data context again.
 */
namespace Selsatia.Service.Configuration.Service.DataModel
{
  using System;
  using System.Linq;
  using System.Xml.Linq;

  using Selsatia.BaseSystem.Data.Queryable;
  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.Data.DataContext;
  using Selsatia.Service.Configuration.Data.Query;
  using Selsatia.Service.Configuration.DataModel;

  public class DataModelService : IDataModelService
  {
    private readonly IDataModelFactory dataModelFactory;

    private readonly Func<IDataContextFactory> dataContextFactoryCreator;

    private readonly Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator;

    public DataModelService(IDataModelFactory dataModelFactory, Func<IDataContextFactory> dataContextFactoryCreator, Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator)
    {
      this.dataModelFactory = dataModelFactory;
      this.dataContextFactoryCreator = dataContextFactoryCreator;
      this.queryBuilderCreator = queryBuilderCreator;
    }

    public IDataModel Get(RestUri url)
    {
      IDataModel dataModel = null;

      // URLs without a project id return null without opening a data context.
      if (!string.IsNullOrEmpty(url.ProjectId))
      {
        var dataContextFactory = dataContextFactoryCreator();
        var dataContext = dataContextFactory.CreateWithoutUndo(null);
        try
        {
          var fileRepository = dataContext.CreateQueryableFileRepository();
          var query = this.queryBuilderCreator().Where(ecb => ecb.Url).Equals(url.ProjectUrl.ToString()).Build();
          var fileEntities = fileRepository.Get(query).ToList();
          // Exactly one matching file is required; zero or several matches leave the result null.
          if (fileEntities.Count() == 1)
          {
            var contentStream = fileEntities.Single().Content;
            var xmlModel = XElement.Load(contentStream).Element(Definitions.ConfigurationXmlNamespace + "RestDataModel");
            dataModel = dataModelFactory.Load(xmlModel);
          }
        }
        finally
        {
          // The context is disposed even when the query or the XML loading throws.
          dataContextFactory.DisposeContext(dataContext);
        }
      }

      return dataModel;
    }

    /// <summary>
    /// Nothing is kept between calls here, so there is nothing to remove.
    /// </summary>
    public void Remove(string projectId)
    {
    }
  }
}
