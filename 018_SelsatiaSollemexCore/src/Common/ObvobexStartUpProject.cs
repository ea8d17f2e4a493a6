/*
 * Holds the project a session should start with (id, name, service URL and pending navigation
 * requests) and converts it to and from an XML element. One constructor parses that XML; the other
 * builds the object from live session values. ToXdocument writes the element back, adding
 * breadcrumb and extra navigation only when a mode object is present and no assistant is running.
 * Requests read from either XML section are kept in one list and written back under
 * AdditionalNavigation, so after a round trip they come back with the additional flag set to true.
 */
namespace Selsatia.Sollemex.Core.Common
{
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Core.Contracts.Navigation;
  using Selsatia.Sollemex.Universal.Interfaces.Core;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml.Linq;

  public class ObvobexStartUpProject : IObvobexStartUpProject
  {
    private readonly IList<INavigationRequest> navigationRequests = new List<INavigationRequest>();

    private readonly INavigationHistory navigationHistory;

    private readonly IObvobexMode obvobexMode;

    /// <summary>
    /// The URL falls back to the service URI from the settings when no project base URI is given.
    /// This constructor adds no navigation requests.
    /// </summary>
    public ObvobexStartUpProject(Uri projectBaseUri, IIdObject projectId, string projectName, INavigationHistory navigationHistory, ISettingsModel settings, IObvobexMode obvobexMode)
        : this(projectId, projectName, obvobexMode)
    {
      this.navigationHistory = navigationHistory;
      ServiceUrl = projectBaseUri?.ToString() ?? settings.ServiceUri;
    }

    public ObvobexStartUpProject(
      XElement document,
      Func<Uri, string, bool, INavigationRequest> createNavigationRequest,
      IObvobexMode obvobexMode)
    {
      this.obvobexMode = obvobexMode;

      // Without a ProjectID element the method returns at once, leaving ProjectId, ProjectName and
      // ServiceUrl null and the request list empty. ToXdocument then writes only an empty root
      // element.
      var projectId = document.Element("ProjectID");
      if (projectId == null)
      {
        return;
      }

      this.ProjectId = new IdObject(projectId.Element("Uri")?.Value, projectId.Element("Id")?.Value);
      this.ProjectName = document.Element("ProjectName")?.Value;
      this.ServiceUrl = document.Element("ServiceUrl")?.Value;

      var breadCrumb = document.Element("BreadCrumb");
      if (breadCrumb != null)
      {
        var items = breadCrumb.Elements("Item");
        if (items != null)
        {
          foreach (var item in items)
          {
            var regionName = item.Element("Region")?.Value;
            var navigation = item.Element("Navigation")?.Value;
            // Items without a Navigation value are skipped, while a missing Region passes null to
            // the factory. A Navigation string that is an absolute URI makes the Uri constructor
            // throw, because the kind is fixed to Relative.
            if (navigation != null)
            {
              var uri = new Uri(navigation, UriKind.Relative);
              this.navigationRequests.Add(createNavigationRequest(uri, regionName, false));
            }
          }
        }
      }

      // Same parsing as the breadcrumb section, except the third factory argument is true, which
      // marks these as additional requests.
      var additNavigation = document.Element("AdditionalNavigation");
      if (additNavigation != null)
      {
        var items = additNavigation.Elements("Item");
        if (items != null)
        {
          foreach (var item in items)
          {
            var regionName = item.Element("Region")?.Value;
            var navigation = item.Element("Navigation")?.Value;
            if (navigation != null)
            {
              var uri = new Uri(navigation, UriKind.Relative);
              this.navigationRequests.Add(createNavigationRequest(uri, regionName, true));
            }
          }
        }
      }
    }

    private ObvobexStartUpProject(IIdObject id, string entityName, IObvobexMode obvobexMode)
    {
      this.ProjectId = id;
      this.ProjectName = entityName;
      this.obvobexMode = obvobexMode;
    }

    public IEnumerable<INavigationRequest> NavigationRequests => this.navigationRequests;

    public string ServiceUrl { get; }

    public string ProjectName { get; }

    public IIdObject ProjectId { get; }

    /// <summary>
    /// A null element gives null instead of an object. The mode passed on is null, so an object
    /// built here never writes BreadCrumb or AdditionalNavigation in ToXdocument.
    /// </summary>
    public static ObvobexStartUpProject Create(XElement element, Func<Uri, string, bool, INavigationRequest> createNavigationRequest)
    {
      if (element == null)
      {
        return null;
      }

      return new ObvobexStartUpProject(element, createNavigationRequest, null);
    }

    public XElement ToXdocument()
    {
      // The root is named after the interface, so the element reads as IObvobexStartUpProject.
      var document = new XElement(typeof(IObvobexStartUpProject).Name);

      if (this.ProjectId != null)
      {
        document.Add(new XElement("ServiceUrl", this.ServiceUrl));
        document.Add(new XElement("ProjectName", this.ProjectName));
        document.Add(new XElement("ProjectID", new XElement("Id", this.ProjectId.Id), new XElement("Uri", this.ProjectId.UriString)));

        var breadCrumb = new XElement("BreadCrumb");

        // The null-conditional comparison is true only when a mode exists and AssistantRunning is
        // false; a null mode yields null, which is not equal to false.
        if (this.obvobexMode?.AssistantRunning == false)
        {
          if (this.navigationHistory != null)
          {
            // Breadcrumb items also carry a Name, which the parsing constructor ignores. An empty
            // BreadCrumb element is still written when there is no history.
            foreach (var navigationEntry in this.navigationHistory.GetProjectNavigationHistoryEntries())
            {
              var breadCrumbItemElement = new XElement("Item");
              breadCrumbItemElement.Add(new XElement("Name", navigationEntry.Name));
              breadCrumbItemElement.Add(new XElement("Region", navigationEntry.RegionName));
              breadCrumbItemElement.Add(new XElement("Navigation", navigationEntry.NavigationUri));
              breadCrumb.Add(breadCrumbItemElement);
            }
          }

          document.Add(breadCrumb);

          // Objects built from XML have no navigation history, so their parsed requests reappear
          // here and not under BreadCrumb.
          if (this.navigationRequests.Any())
          {
            var additionalNavigation = new XElement("AdditionalNavigation");
            foreach (var navigationRequest in this.navigationRequests)
            {
              var breadCrumbItemElement = new XElement("Item");
              breadCrumbItemElement.Add(new XElement("Region", navigationRequest.RegionName));
              breadCrumbItemElement.Add(new XElement("Navigation", navigationRequest.RequestUri));
              additionalNavigation.Add(breadCrumbItemElement);
            }

            document.Add(additionalNavigation);
          }
        }
      }

      return document;
    }
  }
}
