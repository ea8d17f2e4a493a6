/*
 * Holds the parts of a parsed REST resource, each set once through a constructor. The project id
 * is derived from Url on first request and then cached.
 */
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class ResourceInfo
    {
        private string projectId;

        public ResourceInfo(string url, RestUriParser.ResourceType type, string uriPart, string representation,
            string baseUri)
        {
            Url = url;
            Type = type;
            UriPart = uriPart;
            Representation = representation;
            BaseUri = baseUri;
        }

        public ResourceInfo(string url, RestUriParser.ResourceType type, string uriPart, string representation,
            string baseUri, string parentId)
            : this(url, type, uriPart, representation, baseUri)
        {
            ParentId = parentId;
        }

        public string Url { get; private set; }

        public RestUriParser.ResourceType Type { get; private set; }

        public string UriPart { get; private set; }

        public string Representation { get; private set; }

        /// <summary>
        /// Null when the five-argument constructor is used.
        /// </summary>
        public string ParentId { get; private set; }

        public string BaseUri { get; private set; }

        public string ProjectId
        {
            get
            {
                // Null marks the value as not yet computed. An empty result is cached as well, and
                // Url must not be null.
                if (projectId == null)
                {
                    if (!Url.Contains("projects/$"))
                    {
                        projectId = String.Empty;
                    }
                    else
                    {
                        // Takes the text after the first projects/$ up to the next slash, e.g.
                        // api/projects/$ab12/logicpages/$cd34 gives ab12. Contains and the ordinal
                        // IndexOf agree on where the marker is.
                        projectId = Url.Substring(Url.IndexOf("projects/$", StringComparison.Ordinal) + "projects/$".Length);
                        if (projectId.Contains("/"))
                        {
                            projectId = projectId.Substring(0, projectId.IndexOf('/'));
                        }
                    }
                }

                return projectId;
            }
        }
    }
}
