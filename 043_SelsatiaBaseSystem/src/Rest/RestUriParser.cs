#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

#endregion

namespace Selsatia.BaseSystem.Rest
{
	/// <summary>
	/// The RestUriParser class provides static methods to match URIs with
	/// predefined patterns, which are centralized in this class.
	/// </summary>
	public class RestUriParser
	{
		#region private constants

		private const string CollectionNameGroupName = "CollectionName";
		private const string RepresentationGroupName = "Representation";
		private const string EntityIdGroupName = "EntityId";
		private const string UriGroupName = "uri";
		private const string Count = "{1,36}";
		/// <summary>
		/// The format fills {0} with a collection name and {1} with Count, so the entity id matched
		/// after "$" is 1 to 36 hex digits or hyphens, enough for a hyphenated GUID.
		/// </summary>
		private const string Pattern = @"^(?<uri>(?<base>.*/{0}/?)(\$(?<EntityId>[0-9a-fA-F-]{1}))?)(/.*)?\s*$";
		private const string TargetCollectionNameGroupName = "TargetCollectionName";

		#endregion

		#region private fields

		/// <summary>
		/// PageRegex and ProjectRegex are built once from Pattern; IgnoreCase lets "LogicPages" or
		/// "Projects" match too.
		/// </summary>
		private static readonly Regex PageRegex = new Regex(string.Format(Pattern, "logicpages", Count), RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		private static readonly Regex ProjectRegex = new Regex(string.Format(Pattern, "projects", Count), RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// Matches a path ending in a collection name, e.g. "a/test/$0A/folders/": BaseUrl captures
		/// "a", CollectionName "test", EntityId "0A", TargetCollectionName "folders".
		/// </summary>
		private static readonly Regex TrailingCollectionUriRegEx =
			new Regex(@"^/*((?<BaseUrl>\w+)/)*/*(?<CollectionIdPair>(?<CollectionName>\w+)/\$(?<EntityId>[0-9a-fA-F-]+)/)*/*(?<TargetCollectionName>\w+){1}/*$",
				RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// Matches a path ending in an id with an optional ".ext", e.g. "test/$0A/folders/$0B.xml"
		/// gives CollectionName "test","folders", EntityId "0A","0B" and Representation "xml".
		/// </summary>
		private static readonly Regex TrailingIdUriRegEx =
			new Regex(@"^/*((?<BaseUrl>\w+)/)*/*(?<CollectionIdPair>(?<CollectionName>\w+)/\$(?<EntityId>[0-9a-fA-F-]+)/*)+(\.(?<Representation>\w+))?$",
				RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// Matches a bare "$id" or "$id.ext" with no collection name in front of it.
		/// </summary>
		private static readonly Regex IdOnlyUriRegEx = new Regex(@"^/*\$(?<EntityId>[0-9a-fA-F-]+)/*(\.(?<Representation>\w+))?$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

		#endregion

		#region enums

		/// <summary>
		/// The type of resource represented by the URI.
		/// </summary>
		public enum ResourceType
		{
			/// <summary>
			/// URI represents an entity in the system. 
			/// </summary>
			Entity = 0,

			/// <summary>
			/// URI represents a collection in the system. 
			/// </summary>
			Collection = 1,

			/// <summary>
			/// URI is not formatted properly. 
			/// </summary>
			Unformatted = 2,

			/// <summary>
			/// Other names the callers use: an entity (element) or a project entity, an entity
			/// collection.
			/// </summary>
			Element = Entity,

			EntityUri = Entity,

			Project = Entity,

			CollectionUri = Collection,
		}

		#endregion

		#region public methods

		/// <summary>
		/// Parses the collection names in the URL. A correctly formed URL will
		/// have a collection for every id in the URL. If the URL identifies
		/// a collection, that collection will be in the returned list. For example:
		/// test/$01234567-0123-0123-0123-0123456789AB/folders/$01234567-0123-0123-0123-0123456789AC/ 
		/// would return test, folders
		/// test/$01234567-0123-0123-0123-0123456789AB/folders/
		/// would return test, folders
		/// Relative URLs are supported.
		/// </summary>
		/// <param name="url">URL to parse.</param>
		/// <returns>List of collection names in the order they appear in the URL.</returns>
		public static IEnumerable<string> ParseCollectionNames(string url)
		{
			if (url == null)
			{
				throw new ArgumentNullException("url is null.");
			}

			//if the URL is absolute, we need to parse only the relative part of it
			Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
			// Only the path of an absolute URI is parsed, so scheme, host and query never reach
			// the expressions.
			if (uri.IsAbsoluteUri)
			{
				url = uri.AbsolutePath;
			}
			//parse the URI Into a grouped structure
			Match path = TrailingIdUriRegEx.Match(url.Trim(' '));

			if (!path.Success)
			{
				// This retry uses the untrimmed url, unlike the first match.
				path = TrailingCollectionUriRegEx.Match(url);
				if (!path.Success)
				{
					// A URL matching neither form yields an empty list, not an exception.
					return new List<string>();
				}
			}

			Capture[] captures = new Capture[path.Groups[CollectionNameGroupName].Captures.Count];
			path.Groups[CollectionNameGroupName].Captures.CopyTo(captures, 0);
			List<Capture> returnValue = new List<Capture>(captures);

			CaptureCollection targetCollections = path.Groups[TargetCollectionNameGroupName].Captures;
			// TargetCollectionName only takes part in the collection form, so it adds at most one
			// name after the preceding ones.
			if (targetCollections.Count == 1)
			{
				returnValue.Add(targetCollections[0]);
			}

			return returnValue.Select(c => c.Value);
		}

		/// <summary>
		/// The GetAddressedResourceInfo method parses a relative URI and describes the
		/// resource to which it points.
		/// </summary>
		/// <param name="url">URI to parse.</param>
		/// <returns>Information about the resource to which the URI points.</returns>
		public static ResourceInfo GetAddressedResourceInfo(string url)
		{
			if (url == null)
			{
				throw new ArgumentNullException("url is null.");
			}

			// Only the empty string can reach here; null was already rejected above.
			if (string.IsNullOrEmpty(url))
			{
				return new ResourceInfo(string.Empty, ResourceType.Unformatted, string.Empty, string.Empty, string.Empty);
			}

			//Let uri be the parsed URI
			Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);

			//if the URL is absolute, we need to parse only the relative part of it
			string relativeUrl;
			if (uri.IsAbsoluteUri)
			{
				relativeUrl = uri.AbsolutePath;
			}
			else
			{
				relativeUrl = url;
			}

			//parse the URI Into a grouped structure
			Match path = TrailingIdUriRegEx.Match(relativeUrl);

			//if it has a trailing id after a collection, it refers to the
			//entity identified by the id, in that collection
			//or
			//if it is made of alternating collection names and ids separated by urls, 
			//it refers to  the entity identified by the last id
			if (path.Success)
			{
				// Ids come in URL order, so the last one names the entity and the one before it
				// names its parent.
				CaptureCollection ids = path.Groups[EntityIdGroupName].Captures;
				string representation = path.Groups[RepresentationGroupName].Value;

				string baseUrl = string.Empty;
				// BaseUrl captures are joined with a leading "/" each, e.g. "api/v1/test/$0A"
				// gives "/api/v1".
				foreach (Capture cap in path.Groups["BaseUrl"].Captures)
				{
					baseUrl += "/" + cap.Value;
				}

				//if we have more than one id, the first is the parent id
				if (ids.Count > 1)
				{
					return new ResourceInfo(
						url,
						ResourceType.Entity,
						ids[ids.Count - 1].Value,
						representation,
						baseUrl,
						ids[ids.Count - 2].Value);
				}
				//Resource found. No parent id. 
				else
				{
					return new ResourceInfo(
						url, ResourceType.Entity, ids[ids.Count - 1].Value, representation, baseUrl);
				}
			}

			//if it is made up of alternating collection names and
			//ids, the last collection is the one specified
			path = TrailingCollectionUriRegEx.Match(relativeUrl);
			if (path.Success)
			{
				CaptureCollection ids = path.Groups[EntityIdGroupName].Captures;
				CaptureCollection collections = path.Groups[TargetCollectionNameGroupName].Captures;

				string baseUrl = string.Empty;
				foreach (Capture cap in path.Groups["BaseUrl"].Captures)
				{
					baseUrl += "/" + cap.Value;
				}

				//Resource is a collection
				//if we have more than 0 ids, the last id is the parent id
				if (ids.Count > 0)
				{
					return new ResourceInfo(
						url, ResourceType.Collection, collections[collections.Count - 1].Value, string.Empty, baseUrl, ids[ids.Count - 1].Value);
				}

				//if we have 0 ids, there is no parent id
				return new ResourceInfo(
					url, ResourceType.Collection, collections[collections.Count - 1].Value, string.Empty, baseUrl);
			}

			//otherwise it is either of the form $uuid.ext or $uuid
			path = IdOnlyUriRegEx.Match(relativeUrl);
			// IdOnlyUriRegEx can capture at most one id, so this path returns with no parent id in
			// practice.
			if (path.Success)
			{
				CaptureCollection ids = path.Groups[EntityIdGroupName].Captures;
				string representation = path.Groups[RepresentationGroupName].Value;

				//Resource is an entity
				//if we have more than 1 id, the first is the parent id
				if (ids.Count > 1)
				{
					return new ResourceInfo(
						url, ResourceType.Entity, ids[ids.Count - 1].Value, representation, string.Empty, ids[ids.Count - 2].Value);
				}

				//Resource found. No parent id. 
				return new ResourceInfo(
					url, ResourceType.Entity, ids[ids.Count - 1].Value, representation, string.Empty);
			}

			//otherwise it is an invalid uri
			return new ResourceInfo(
				url, ResourceType.Unformatted, GetResource(uri), GetRepresentation(uri), url);
		}

		/// <summary>
		/// Get the page URI from an object's URI.
		/// </summary>
		/// <param name="uri">Object's URI.</param>
		/// <returns>Page URI.</returns>
		public static string PageUri(string uri)
		{
			// Returns null when the URI holds no "logicpages" segment.
			return ExtractMatch(PageRegex.Match(uri), UriGroupName);
		}

		/// <summary>
		/// Get the parent URI.
		/// </summary>
		/// <param name="parent">The parent entity name.</param>
		/// <param name="uri">URI from which the parent is extracted.</param>
		/// <returns>Parent URI.</returns>
		public static string ParentUri(string parent, string uri)
		{
			// This expression is built on every call with the caller's name dropped straight into
			// the pattern, so regex metacharacters in parent change what it matches.
			Regex regEx = new Regex(
				string.Format(Pattern, parent, Count), RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

			return ExtractMatch(regEx.Match(uri), UriGroupName);
		}

		/// <summary>
		/// Get the project URI from an object's URI.
		/// </summary>
		/// <param name="uri">Object's URI.</param>
		/// <returns>Project URI.</returns>
		public static string ProjectUri(string uri)
		{
			return ExtractMatch(ProjectRegex.Match(uri), UriGroupName);
		}

		/// <summary>
		/// Get the project ID from an object's URI.
		/// </summary>
		/// <param name="uri">Object's URI.</param>
		/// <returns>Project ID.</returns>
		public static string ProjectId(string uri)
		{
			return ExtractMatch(ProjectRegex.Match(uri), EntityIdGroupName);
		}

		#endregion

		#region private methods

		/// <summary>
		/// Extract a named token from a match. Returns null if the token is not found.
		/// </summary>
		/// <param name="matches">Matches from a regular expression.</param>
		/// <param name="name">Name of match to be extracted.</param>
		/// <returns>Token or null.</returns>
		private static string ExtractMatch(Match matches, string name)
		{
			// A group that took no part in the match gives null, which keeps "absent" apart from
			// an empty value.
			if (!matches.Groups[name].Success)
			{
				return null;
			}

			return matches.Groups[name].Value;
		}

		/// <summary>
		/// Gets the representation (file extension) from the URI.
		/// </summary>
		/// <param name="uri">Uri to parse.</param>
		/// <returns>Representation or string.Empty if no representation.</returns>
		private static string GetRepresentation(Uri uri)
		{
			string resource = LastSegment(uri);
			int index = resource.LastIndexOf('.');

			//if we didn't find a '.' in the string, or the id ends with '.'
			//then the user didn't specify a representation
			if (index == -1 || index == resource.Length - 1)
			{
				return string.Empty;
			}

			return resource.Substring(index + 1);
		}

		/// <summary>
		/// Gets the resource from a URI.
		/// </summary>
		/// <param name="uri">URI where the resource is extracted.</param>
		/// <returns>Resource.</returns>
		private static string GetResource(Uri uri)
		{
			string resource = LastSegment(uri);
			int index = resource.LastIndexOf('.');
			if (index == -1)
			{
				//if the resource doesn't contain a '.', the resource equals to itself   
				return resource;
			}

			// Only the last "." splits, e.g. "a.b.xml" gives resource "a.b".
			return resource.Substring(0, index);
		}

		/// <summary>
		/// Gets the last segment of a URI, for relative URIs as well.
		/// </summary>
		/// <param name="uri">URI to read.</param>
		/// <returns>Last segment.</returns>
		private static string LastSegment(Uri uri)
		{
			if (uri.IsAbsoluteUri)
			{
				return uri.Segments[uri.Segments.Length - 1];
			}

			string path = uri.OriginalString;
			int index = path.Length > 1 ? path.LastIndexOf('/', path.Length - 2) : -1;
			return path.Substring(index + 1);
		}

		#endregion
	}
}
