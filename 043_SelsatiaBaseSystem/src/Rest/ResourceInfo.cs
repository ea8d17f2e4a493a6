/*
 * Holds the parts of one addressed REST resource as the caller gives them and derives two URLs
 * from Url on demand: the path without the BaseUri prefix, and the parent address one segment up.
 * Both are computed on first read and cached in fields.
 */
using System;

namespace Selsatia.BaseSystem.Rest
{
	public class ResourceInfo
	{
		private string relativeSourceUrl;
		private string parentResourceUrl;

		public ResourceInfo(string url, RestUriParser.ResourceType type, string uriPart, string representation, string baseUri)
		{
			this.Url = url;
			this.Type = type;
			this.UriPart = uriPart;
			this.Representation = representation;
			this.BaseUri = baseUri;
		}

		public ResourceInfo(string url, RestUriParser.ResourceType type, string uriPart, string representation, string baseUri, string parentId)
			: this(url, type, uriPart, representation, baseUri)
		{
			// The overload with a parent requires a non-empty id; null or "" throws
			// ArgumentException.
			if (string.IsNullOrEmpty(parentId))
			{
				throw new ArgumentException("parentId");
			}
			ParentId = parentId;
		}

		public string Url { get; private set; }
		public RestUriParser.ResourceType Type { get; private set; }
		public string UriPart { get; private set; }
		public string Representation { get; private set; }
		public string ParentId { get; private set; }
		public string BaseUri { get; private set; }

		public string RelativeUrl
		{
			get
			{
				if (this.relativeSourceUrl == null)
				{
					this.relativeSourceUrl = RemoveBaseUri();
				}
				return this.relativeSourceUrl;
			}
		}

		public string ParentResourceUrl
		{
			get
			{
				if (this.parentResourceUrl == null)
				{
					// Trailing slashes are ignored when finding the cut, so "a/b/$1/" gives "a/b";
					// a Url with no slash gives the empty string, which is cached like any other
					// result.
					int lastIndex = this.Url.TrimEnd('/').LastIndexOf('/');
					if (lastIndex != -1)
					{
						this.parentResourceUrl = this.Url.Remove(lastIndex);
					}
					else
					{
						this.parentResourceUrl = string.Empty;
					}
				}
				return this.parentResourceUrl;
			}
		}

		private string RemoveBaseUri()
		{
			var tempUri = new Uri(Url, UriKind.RelativeOrAbsolute);
			
			var trimmedBaseUrl = tempUri.IsAbsoluteUri
				? tempUri.AbsolutePath.Trim('/')
				: tempUri.ToString().Trim('/');

			if (!string.IsNullOrEmpty(BaseUri))
			{
				// Assumes the path begins with BaseUri, which is measured like the path; for
				// "svc/items" with base "svc" the result is "items".
				var baseUri = new Uri(BaseUri, UriKind.RelativeOrAbsolute);
				var trimmedBase = baseUri.IsAbsoluteUri ? baseUri.AbsolutePath.Trim('/') : baseUri.ToString().Trim('/');
				trimmedBaseUrl = trimmedBaseUrl.Substring(trimmedBase.Length).TrimStart('/');
			}

			return trimmedBaseUrl;
		}
	}
}
