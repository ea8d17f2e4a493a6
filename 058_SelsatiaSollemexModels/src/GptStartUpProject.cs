namespace Selsatia.Sollemex.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Models.Interfaces;
    using Selsatia.Sollemex.Core.Project.Managment;

    /// <summary>
    /// The GPT start up project model.
    /// </summary>
    public class GptStartUpProject : IGptStartUpProject
    {
        #region Fields
        private readonly string projectName;

        private readonly IIdObject projectId;

        private readonly INavigationHistory navigationHistory;

        private readonly IList<INavigationRequest> navigationRequests = new List<INavigationRequest>();
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GptStartUpProject"/> class. 
        /// </summary>
        /// <param name="projectBaseUri">
        /// The project Base Uri.
        /// </param>
        /// <param name="projectId">
        /// The project id.
        /// </param>
        /// <param name="projectName">
        /// The project name.
        /// </param>
        /// <param name="navigationHistory">The navigation hsitory.</param>
        public GptStartUpProject(Uri projectBaseUri, IIdObject projectId, string projectName, INavigationHistory navigationHistory)
            : this(projectId, projectName)
        {
            // Only this constructor sets the history, and ToXdocument needs it to write
            // breadcrumbs.
            this.navigationHistory = navigationHistory;
            this.ServiceUrl = projectBaseUri;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GptStartUpProject"/> class.
        /// </summary>
        /// <param name="projectId">
        /// The project id.
        /// </param>
        /// <param name="projectName">
        /// The project name.
        /// </param>
        private GptStartUpProject(IIdObject projectId, string projectName)
        {
            this.projectId = projectId;
            this.projectName = projectName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GptStartUpProject"/> class.
        /// </summary>
        /// <param name="document">
        /// The document.
        /// </param>
        /// <param name="createNavigationRequest">Builder to create navigation requests.</param>
        private GptStartUpProject(XElement document, Func<Uri, string, INavigationRequest> createNavigationRequest)
        {
            // ProjectID, Uri, Id, ProjectName and ServiceUrl are required, and a missing one
            // throws NullReferenceException.
            var projectIdElement = document.Element("ProjectID");
            this.projectId = new IdObject(new Uri(projectIdElement.Element("Uri").Value, UriKind.Relative), projectIdElement.Element("Id").Value);
            this.projectName = document.Element("ProjectName").Value;
            // ServiceUrl has to be absolute, unlike the project and navigation URIs.
            this.ServiceUrl = new Uri(document.Element("ServiceUrl").Value, UriKind.Absolute);

            // BreadCrumb is optional, so a missing element leaves the request list empty.
            var breadCrumbItemElements = document.Element("BreadCrumb");
            if (breadCrumbItemElements != null)
            {
                foreach (var breadCrumb in breadCrumbItemElements.Elements("Item"))
                {
                    var regionName = breadCrumb.Element("Region").Value;
                    // The Name element written by ToXdocument is not read back; only the region
                    // and the navigation URI are used.
                    var uri = new Uri(breadCrumb.Element("Navigation").Value, UriKind.Relative);

                    // Requests are created in document order, so the breadcrumb sequence is
                    // preserved.
                    this.navigationRequests.Add(createNavigationRequest(uri, regionName));                   
                }
            }
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public IEnumerable<INavigationRequest> NavigationRequests
        {
            get
            {
                return this.navigationRequests;
            }
        }

        /// <inheritdoc />
        public Uri ServiceUrl { get; private set; }

        /// <inheritdoc />
        public string ProjectName
        {
            get
            {
                return this.projectName;
            }
        }

        /// <inheritdoc />
        public IIdObject ProjectId
        {
            get
            {
                return this.projectId;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="GptStartUpProject"/> and fills the object from a xml source.
        /// </summary>
        /// <param name="element">
        /// Source document.
        /// </param>
        /// <param name="createNavigationRequest">Builder to create navigation requests.</param>
        /// <returns>
        /// Created instance or null if object cannot be created from passed document.
        /// </returns>
        public static GptStartUpProject Create(XElement element, Func<Uri, string, INavigationRequest> createNavigationRequest)
        {
            return element != null ? new GptStartUpProject(element, createNavigationRequest) : null;
        }

        /// <summary>
        /// Performs an O/X mapping and exports the object as xml
        /// </summary>
        /// <returns>
        /// The <see cref="XElement"/>.
        ///  The xml serialized object.
        /// </returns>
        public XElement ToXdocument()
        {
            var gptStartUpElement = new XElement(typeof(GptStartUpProject).Name);
            // With no project id, the element is written empty, and reading it back would fail.
            if (this.projectId != null)
            {
                gptStartUpElement.Add(new XElement("ServiceUrl", this.ServiceUrl));
                gptStartUpElement.Add(new XElement("ProjectName", this.ProjectName));
                gptStartUpElement.Add(new XElement("ProjectID", new XElement("Id", this.ProjectId.Id), new XElement("Uri", this.ProjectId.Uri)));
                
                var breadCrumbsElement = new XElement("BreadCrumb");
                
                // Skip first entry cause its the root element
                if (this.navigationHistory != null)
                foreach (var breadCrumb in this.navigationHistory.BreadcrumbItems.Skip(1).Select(breadCrumbItem => breadCrumbItem.Entry))
                {
                    var breadcrumbItemElement = new XElement("Item");
                    breadcrumbItemElement.Add(new XElement("Name", breadCrumb.Name));
                    breadcrumbItemElement.Add(new XElement("Region", breadCrumb.RegionName));
                    breadcrumbItemElement.Add(new XElement("Navigation", breadCrumb.NavigationUri));

                    breadCrumbsElement.Add(breadcrumbItemElement);
                }
            
                gptStartUpElement.Add(breadCrumbsElement);
            }

            return gptStartUpElement;
        }

        #endregion
    }
}
