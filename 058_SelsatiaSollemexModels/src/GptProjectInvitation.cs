namespace Selsatia.Sollemex.Models
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Models.Exceptions;
    using Selsatia.Sollemex.Models.Interfaces;
    using Selsatia.Sollemex.Core.Project.Managment;

    /// <summary>
    /// The GPT project invitation model.
    /// </summary>
    public class GptProjectInvitation : IGptProjectInvitation
    {
        #region Fields

        /// <summary>
        /// The project invited to
        /// </summary>
        private readonly IGptStartUpProject invitedProject;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GptProjectInvitation"/> class.
        /// </summary>
        /// <param name="invitator">
        /// The name of the inviting user.
        /// </param>
        /// <param name="date">
        /// The date of the invitation.
        /// </param>
        /// <param name="project">
        /// The project to request the access for.
        /// </param>
        public GptProjectInvitation(string invitator, DateTime date, IGptStartUpProject project)
        {
            this.Invitator = invitator;
            this.InvitationDate = date;
            this.invitedProject = project;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GptProjectInvitation"/> class.
        /// </summary>
        /// <param name="document">
        /// The document containing the required information to reconstruct the GPT project.
        /// </param>
        /// <param name="createNavigationRequest">Builder to build navigation requests.</param>
        private GptProjectInvitation(XElement document, Func<Uri, string, INavigationRequest> createNavigationRequest)
        {
            // The nested project element is found by the class name, matching what ToXdocument
            // writes.
            this.invitedProject = GptStartUpProject.Create(document.Element(typeof(GptStartUpProject).Name), createNavigationRequest);

            // Create returns null only when that element is absent, so an invitation with no
            // project is rejected.
            if (this.invitedProject == null)
            {
                throw new GptProjectInvitationException(string.Format(CultureInfo.InvariantCulture, "Unable to get the project information from the invitation"));
            }

            // Descendants also searches inside the nested project element, and the first match
            // wins.
            var invitationElement = document.Descendants("Invitator").FirstOrDefault();
            if (invitationElement != null)
            {
                this.Invitator = invitationElement.Value;
            }

            var invitationDateElement = document.Descendants("InvitationDate").FirstOrDefault();
            if (invitationDateElement != null)
            {
                // The date is parsed with the current UI culture, while ToXdocument writes it with
                // the culture-independent XML format; the two are not guaranteed to agree.
                this.InvitationDate = DateTime.Parse(invitationDateElement.Value, CultureInfo.CurrentUICulture);
            }
        }

        #region Public Properties

        /// <inheritdoc />
        public string Invitator { get; set; }

        /// <inheritdoc />
        public DateTime InvitationDate { get; set; }

        /// <inheritdoc />
        public Uri ServiceUrl
        {
            get
            {
                return this.invitedProject.ServiceUrl;
            }
        }

        /// <inheritdoc />
        public string ProjectName
        {
            get
            {
                return this.invitedProject.ProjectName;
            }
        }

        /// <inheritdoc />
        public IIdObject ProjectId
        {
            get
            {
                return this.invitedProject.ProjectId;
            }
        }

        /// <inheritdoc/>
        public System.Collections.Generic.IEnumerable<Selsatia.Sollemex.Core.Contracts.Navigation.INavigationRequest> NavigationRequests
        {
            get
            {
                return this.invitedProject.NavigationRequests;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="GptProjectInvitation"/>
        /// </summary>
        /// <param name="element">
        /// Source document.
        /// </param>
        /// <param name="createNavigationRequest">Builder to build navigation requests.</param>
        /// <returns>
        /// Created instance or null if object cannot be created from passed document.
        /// </returns>
        public static GptProjectInvitation Create(XElement element, Func<Uri, string, INavigationRequest> createNavigationRequest)
        {
            // A null element gives null, while a malformed one throws from the constructor.
            return element != null ? new GptProjectInvitation(element, createNavigationRequest) : null;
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
            // The outer XElement copies the inner one, so the returned root is the
            // GptProjectInvitation element.
            var invitationElement = new XElement(
                new XElement(typeof(GptProjectInvitation).Name,
                    new XElement("Invitator", this.Invitator),
                    new XElement("InvitationDate", this.InvitationDate),
                    this.invitedProject.ToXdocument()
                    ));

            return invitationElement;
        }

        #endregion
    }
}
