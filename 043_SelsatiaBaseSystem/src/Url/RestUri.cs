/*
 * Uri subtype with string-level helpers for REST addresses, in which a segment starting with "$"
 * names an entity and other segments name collections. Type, UriPart, Representation and ParentId
 * come from RestUriParser.GetAddressedResourceInfo on OriginalString, parsed once and cached;
 * ProjectId, the parent URL and the trimmed base are cached the same way. Navigation helpers cut
 * OriginalString at '/', and builders such as Append and AppendParameter return new instances,
 * leaving this one unchanged.
 */
using Selsatia.BaseSystem.Rest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.BaseSystem.Url
{
	public class RestUri : Uri
	{
		private readonly static RestUri EmptyUri = new RestUri(string.Empty, UriKind.RelativeOrAbsolute);
		private string trimmedBase;
		private RestUri trimmedBaseUri = null;

		private RestUri parentResourceUrl = null;
		private ResourceInfo resourceInfo;
		private string projectId;

		public RestUri(string uriString, UriKind uriKind)
			: base(uriString, uriKind)
		{ }

		public RestUri(Uri baseUri, string relativeUri)
			: base(baseUri, relativeUri)
		{ }

		public RestUriParser.ResourceType Type
		{
			get { return GetResourceInfo().Type; }
		}

		public string UriPart
		{
			get { return GetResourceInfo().UriPart; }
		}

		public string CollectionPart
		{
			get { return Collections().LastOrDefault(); }
		}

		public string Representation
		{
			get { return GetResourceInfo().Representation; }
		}

		public string ParentId
		{
			get { return GetResourceInfo().ParentId; }
		}

		public string ProjectId
		{
			get
			{
				if (this.projectId == null)
				{
					// Takes the text after the first "projects/$" up to the next '/', so
					// "x/projects/$p1/items" gives "p1"; without the marker the empty string is
					// cached.
					if (!this.OriginalString.Contains("projects/$"))
					{
						this.projectId = string.Empty;
					}
					else
					{
						this.projectId = this.OriginalString.Substring(this.OriginalString.IndexOf("projects/$", System.StringComparison.Ordinal) + "projects/$".Length);
						if (this.projectId.Contains("/"))
						{
							this.projectId = this.projectId.Substring(0, this.projectId.IndexOf('/'));
						}
					}
				}
				return this.projectId;
			}
		}

		public RestUri ProjectUrl
		{
			get
			{
				string id = this.ProjectId;
				if (!string.IsNullOrEmpty(id))
				{
					return new RestUri("projects", UriKind.RelativeOrAbsolute).AppendId(id);
				}
				return EmptyUri;
			}
		}

		public bool EndsWithEntity
		{
			// True when the last segment, after trailing slashes are trimmed, starts with '$':
			// "items/$7/" is true and "items" is false.
			get { return this.OriginalString.TrimEnd(new[] { '/' }).Split(new[] { '/' }).Last().StartsWith("$"); }
		}

		public RestUri ParentResourceUrl
		{
			get
			{
				if (this.parentResourceUrl == null)
				{
					// "a/b/$1/" gives "a/b". With no '/' the result is null, which is not cached
					// and is recomputed on each read.
					int lastIndex = this.OriginalString.TrimEnd('/').LastIndexOf('/');
					if (lastIndex != -1)
					{
						this.parentResourceUrl = new RestUri(this.OriginalString.Remove(lastIndex), UriKind.RelativeOrAbsolute);
					}
					else
					{
						this.parentResourceUrl = null;
					}
				}
				return this.parentResourceUrl;
			}
		}

		public RestUri RootUrl
		{
			get
			{
				var regEx = new Regex(@"(?<protocol>\w+):\/\/(?<domain>[\w@][\w.:@-]+)(?<service>/service/configuration)\/?[\w\.?=%&=\-@/$,]*");
				var match = regEx.Match(this.OriginalString);
				if (match.Success)
				{
					return new RestUri(string.Format("{0}://{1}{2}/", match.Groups["protocol"], match.Groups["domain"], match.Groups["service"]),
						UriKind.RelativeOrAbsolute);
				}
				return this;
			}
		}

		public string CollectionUrn
		{
			get
			{
				RestUri collectionUrl = this;
				// An entity uses its parent collection's parsed info; the result is
				// "ParentId:UriPart", with null parts written as empty.
				if (this.Type == RestUriParser.ResourceType.Entity)
				{
					collectionUrl = this.ParentResourceUrl;
				}
                
                return string.Format("{0}:{1}", collectionUrl.ParentId ?? string.Empty, collectionUrl.UriPart ?? string.Empty);
            }
		}

	    public RestUri ParentEntityUrl
	    {
	        get
	        {
                RestUri parentEntityUrl = this.ParentResourceUrl;
                // Walks up one segment at a time and stops at the first entity, or when the chain
                // ends, has no path left or prints as empty; EmptyUri means no entity ancestor was
                // found.
                while (parentEntityUrl != null && parentEntityUrl.HasUriParts() && !String.IsNullOrEmpty(parentEntityUrl.ToString()) && parentEntityUrl.Type != RestUriParser.ResourceType.Entity)
                {
                    parentEntityUrl = parentEntityUrl.ParentResourceUrl;
                }
                if (parentEntityUrl != null && parentEntityUrl.Type == RestUriParser.ResourceType.Entity)
                {
                    return parentEntityUrl;
                }
                return EmptyUri;
            }
	    }

		public static RestUri FromUri(Uri uri)
		{
			return new RestUri(uri.ToString(), UriKind.RelativeOrAbsolute);
		}

		public bool HasUriParts()
		{
			string urlString;
			if (this.IsAbsoluteUri)
			{
				urlString = this.LocalPath;
			}
			else
			{
				urlString = this.OriginalString;
			}
			return urlString.TrimEnd('/').Length > 0;
		}

        public string TrimBase()
        {
            if (this.trimmedBase == null)
            {
                // Keeps the path from the collection segment before the first '$' segment, so
                // "svc/projects/$p1/items" gives "projects/$p1/items". Without '$' only the last
                // segment remains, so "svc/a/b" gives "b".
                var uriString = (this.IsAbsoluteUri ? this.AbsolutePath : this.OriginalString).TrimEnd('/');
                
                var trimIndex = 0;
                var secondLastIndex = 0;
                for (var i = 0; i < uriString.Length; i++)
                {
                    if (uriString[i] == '/')
                    {
                        secondLastIndex = trimIndex;
                        trimIndex = i;
                    }

                    if (uriString[i] == '$')
                    {
                        trimIndex = secondLastIndex;
                        break;
                    }
                }
                this.trimmedBase = uriString.Substring(trimIndex).Trim('/');
            }
            return this.trimmedBase;
        }


	    public RestUri TrimmedBaseUri()
		{
			if (this.trimmedBaseUri == null)
			{
				this.trimmedBaseUri = new RestUri(this.TrimBase(), UriKind.Relative);
			}
			return this.trimmedBaseUri;
		}

		public RestUri Append(params string[] paths)
		{
			// Joins each part with exactly one slash and keeps any trailing slash of the last
			// part: "a/" with "/b" and "c" gives "a/b/c".
			return new RestUri(paths.Aggregate(ToString(), (current, path) =>
				string.Format("{0}/{1}", current.TrimEnd('/'), path.TrimStart('/'))), UriKind.RelativeOrAbsolute);
		}

		public RestUri AppendId(string entityId)
		{
			// The '$' prefix marks the id as an entity segment: "items" with "7" gives "items/$7".
			return this.Append(string.Format("${0}", entityId));
		}

		public RestUri GetAbsoluteBase()
		{
			var lowerPath = this.ToString();
			if (!lowerPath.Contains("configuration"))
			{
				throw new InvalidOperationException(string.Format("Cannot extract absolute base uri: {0} does not contain {1}", this, "configuration"));
			}

			var absoluteIndex = "configuration".Length + lowerPath.LastIndexOf("configuration", StringComparison.Ordinal);
			return new RestUri(this.ToString().Substring(0, absoluteIndex), UriKind.Absolute);
		}

		public IEnumerable<string> Collections()
		{
			return RestUriParser.ParseCollectionNames(OriginalString);
		}

		public string GetResource()
		{
			// Returns the last segment without its final extension: "items/$7.xml" gives "$7".
			string segment = this.IsAbsoluteUri ? Segments[Segments.Length - 1] : this.OriginalString.Substring(this.OriginalString.TrimEnd('/').LastIndexOf('/') + 1);
			int lastPartsIndex = segment.LastIndexOf('.');
			if (lastPartsIndex == -1)
			{
				return segment;
			}
			return segment.Substring(0, lastPartsIndex);
		}

		public RestUri AppendParameter(string name, string value)
		{
			// Starts the query with '?' or extends it with '&', inserting name and value as given:
			// "a?x=1" with y=2 gives "a?x=1&y=2".
			string connector = "&";
			if (!this.OriginalString.Contains("?"))
			{
				connector = "?";
			}
			return new RestUri(string.Format("{0}{3}{1}={2}", this.OriginalString, name, value, connector), UriKind.RelativeOrAbsolute);
		}

		public string GetParameterValue(string parameter)
		{
			// Looks for "?name=" first, then "&name=", and reads up to the next '&': "a?x=1&y=2"
			// gives "2" for y, and an absent name gives the empty string.
			string parameterPart = "?" + parameter + "=";
			if (!this.OriginalString.Contains(parameterPart))
			{
				parameterPart = "&" + parameter + "=";
				if (!this.OriginalString.Contains(parameterPart))
				{
					return string.Empty;
				}
			}
			int parameterSearchValue = this.OriginalString.IndexOf(parameterPart, StringComparison.Ordinal) + parameterPart.Length;
			string parameterValue = this.OriginalString.Substring(parameterSearchValue);
			if (parameterValue.Contains('&'))
			{
				var index = parameterValue.IndexOf('&');
				parameterValue = parameterValue.Substring(0, index);
			}
			return parameterValue;
		}

		public RestUri AncestorUrlOfType(string ancestorResourceName)
		{
			// Returns the address one level below the named ancestor, not the ancestor itself:
			// "p/projects/$1/items" with "projects" gives "p/projects/$1". The result is null when
			// the name is not followed by '/', or when the parent chain runs out first.
			if (!this.OriginalString.Contains(ancestorResourceName + "/"))
			{
				return null;
			}

			var currentUrl = this;
			while (currentUrl.ParentResourceUrl != null && !currentUrl.ParentResourceUrl.OriginalString.EndsWith(ancestorResourceName))
			{
				currentUrl = currentUrl.ParentResourceUrl;
			}

			return currentUrl.ParentResourceUrl != null ? currentUrl : null;
		}

		private ResourceInfo GetResourceInfo()
		{
			if (this.resourceInfo == null)
			{
				this.resourceInfo = RestUriParser.GetAddressedResourceInfo(OriginalString);
			}
			return this.resourceInfo;
		}
	}
}
