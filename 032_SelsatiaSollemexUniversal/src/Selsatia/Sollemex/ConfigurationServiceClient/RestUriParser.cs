/*
 * Splits REST-style paths with regular expressions. After optional base segments, a path
 * alternates collection names with $-prefixed hex ids. GetAddressedResourceInfo tries the
 * id-ending pattern, then the collection-ending pattern, then falls back to splitting the last
 * segment. A format template finds the path up to a named collection and its id for PageUri,
 * ProjectUri, ProjectId and ParentUri.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    /// <summary>
    ///     Represents a partsed uri. Contains helper methods for parsing uri strings.
    /// </summary>
    public class RestUriParser
    {
        /// <summary>
        /// Entity: the path ends in an id; Collection: it ends in a collection name; Unformatted:
        /// neither pattern matched.
        /// </summary>
        public enum ResourceType
        {
            Entity,
            Collection,
            Unformatted
        }

        /// <summary>
        ///     Regex for parsing collection names and entity ids of a uri
        /// </summary>
        private static readonly Regex TrailingIdUriRegEx = new Regex(
            @"^/*((?<BaseUrl>\w+)/)*/*(?<CollectionIdPair>(?<CollectionName>\w+)/\$(?<EntityId>[0-9a-fA-F-]+)/*)+(\.(?<Representation>\w+))?$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Ends in one target collection name after zero or more name/$id pairs, each followed by
        /// one slash; no dot suffix is allowed. Example: '/api/x/$1a/y' gives BaseUrl api,
        /// CollectionName x, EntityId 1a and TargetCollectionName y.
        /// </summary>
        private static readonly Regex TrailingCollectionUriRegEx = new Regex(
            @"^/*((?<BaseUrl>\w+)/)*/*(?<CollectionIdPair>(?<CollectionName>\w+)/\$(?<EntityId>[0-9a-fA-F-]+)/)*/*(?<TargetCollectionName>\w+){1}/*$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        ///     Represents a path to a logic page.
        /// </summary>
        private static readonly Regex PageRegex = new Regex(
            string.Format(Pattern, "logicpages", Count),
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace
            );

        /// <summary>
        ///     Represents a path to project entity.
        /// </summary>
        private static readonly Regex ProjectRegex = new Regex(
            string.Format(Pattern, "projects", Count),
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace
            );

        private const string CollectionNameGroupName = "CollectionName";
        private const string RepresentationGroupName = "Representation";
        private const string EntityIdGroupName = "EntityId";
        private const string UriGroupName = "uri";
        /// <summary>
        /// Fills the {1} placeholder in Pattern, so the formatted EntityId group takes 1 to 36 hex
        /// digits or hyphens.
        /// </summary>
        private const string Count = "{1,36}";
        private const string TargetCollectionNameGroupName = "TargetCollectionName";

        /// <summary>
        /// A format template with {0} as the collection name and whitespace ignored. uri runs up to
        /// the last '/name' (case-insensitive) plus an optional $id, and anything after a further
        /// slash is dropped. For projects, '/api/projects/$1a2b/logicpages/$3c' gives uri
        /// '/api/projects/$1a2b' and EntityId '1a2b'.
        /// </summary>
        private const string Pattern = @"^(?<uri>
    (?<base>.*/{0}/?)
      (\$
          (?<EntityId>[0-9a-fA-F-]{1})
      )?
    )
    (/.*)?\s*$";

        /// <summary>
        ///     Parser uri string into a enumerable collection of collection names. "/x/$id/y/$id/z.json" will be parsed into
        ///     {"x","y","z"}
        /// </summary>
        /// <param name="url"> Uri </param>
        /// <exception cref="ArgumentNullException">when 'url' is null</exception>
        /// <returns> enumerable object of collectionNames </returns>
        public static IEnumerable<string> ParseCollectionNames(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url is null.");
            }
            // Absolute URIs are reduced to their path, so scheme, host and query do not take part.
            var uri = new Uri(url, UriKind.RelativeOrAbsolute);
            if (uri.IsAbsoluteUri)
            {
                url = uri.AbsolutePath;
            }

            // The id-ending pattern runs on the space-trimmed string; the collection pattern is
            // the fallback and gets url untrimmed. No match returns an empty list, never null.
            Match match = TrailingIdUriRegEx.Match(url.Trim(' '));
            if (!match.Success)
            {
                match = TrailingCollectionUriRegEx.Match(url);
                if (!match.Success)
                {
                    return new List<string>();
                }
            }
            // All captures of the repeated CollectionName group are taken in path order, and the
            // target collection, if present, is appended: '/api/x/$1a/y' gives x, then y.
            var captures = new Capture[match.Groups[CollectionNameGroupName].Captures.Count];
            match.Groups[CollectionNameGroupName].Captures.CopyTo(captures, 0);
            var list = new List<Capture>(captures);
            CaptureCollection targetCollectionMatch = match.Groups[TargetCollectionNameGroupName].Captures;

            if (targetCollectionMatch.Count == 1)
            {
                list.Add(targetCollectionMatch[0]);
            }
            return list.Select(c => c.Value);
        }

        /// <summary>
        /// Example: '/api/x/$1a/y/$2b.json' is an Entity with id '2b', representation 'json', trunk
        /// '/api' and the preceding id '1a'. The original url, not the reduced path, is the first
        /// argument in every branch.
        /// </summary>
        public static ResourceInfo GetAddressedResourceInfo(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url is null.");
            }
            var uri = new Uri(url, UriKind.RelativeOrAbsolute);
            string subject = uri.IsAbsoluteUri ? uri.AbsolutePath : url;

            Match match = TrailingIdUriRegEx.Match(subject);
            if (match.Success)
            {
                CaptureCollection entityIds = match.Groups[EntityIdGroupName].Captures;
                string representationType = match.Groups[RepresentationGroupName].Value;
                string urlTrunk = string.Empty;
                foreach (Capture capturedUriTrunk in match.Groups["BaseUrl"].Captures)
                {
                    urlTrunk += "/" + capturedUriTrunk.Value;
                }
                // With two or more ids the one before the last is passed too; a single id uses the
                // shorter constructor.
                if (entityIds.Count > 1)
                {
                    return new ResourceInfo(url, ResourceType.Entity, entityIds[entityIds.Count - 1].Value,
                                            representationType, urlTrunk, entityIds[entityIds.Count - 2].Value);
                }
                return new ResourceInfo(url, ResourceType.Entity, entityIds[entityIds.Count - 1].Value,
                                        representationType, urlTrunk);
            }

            match = TrailingCollectionUriRegEx.Match(subject);
            if (match.Success)
            {
                var entityIds = match.Groups[EntityIdGroupName].Captures;
                CaptureCollection targetCollectionMatch = match.Groups[TargetCollectionNameGroupName].Captures;
                string urlTrunk = string.Empty;
                foreach (Capture capturedUriTrunk in match.Groups["BaseUrl"].Captures)
                {
                    urlTrunk += "/" + capturedUriTrunk.Value;
                }

                // The last id in the path, if any, is passed with the target name: '/api/x/$1a/y'
                // gives Collection 'y', trunk '/api' and id '1a'.
                if (entityIds.Count > 0)
                {
                    return new ResourceInfo(url,
                                            ResourceType.Collection,
                                            targetCollectionMatch[targetCollectionMatch.Count - 1].Value, string.Empty,
                                            urlTrunk, entityIds[entityIds.Count - 1].Value);
                }
                return new ResourceInfo(url,
                                        ResourceType.Collection,
                                        targetCollectionMatch[targetCollectionMatch.Count - 1].Value, string.Empty,
                                        urlTrunk);
            }
            // Neither pattern matched: the last segment is split at its last dot into resource and
            // representation, and the whole url is passed as the trunk.
            return new ResourceInfo(url, ResourceType.Unformatted, GetResource(uri), GetRepresentation(uri), url);
        }

        public static string PageUri(string uri)
        {
            Match matches = PageRegex.Match(uri);
            return ExtractMatch(matches, UriGroupName);
        }

        /// <summary>
        /// Works like PageUri for any collection name; parent is placed into the pattern unescaped,
        /// and the regex is built uncompiled on each call.
        /// </summary>
        public static string ParentUri(string parent, string uri)
        {
            var regex = new Regex(string.Format(Pattern, parent, Count),
                                  RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            Match matches = regex.Match(uri);
            return ExtractMatch(matches, UriGroupName);
        }

        public static string ProjectUri(string uri)
        {
            Match matches = ProjectRegex.Match(uri);
            return ExtractMatch(matches, UriGroupName);
        }

        /// <summary>
        /// Returns null when the path has no id after 'projects' or does not match: '/api/projects'
        /// gives null.
        /// </summary>
        public static string ProjectId(string uri)
        {
            Match matches = ProjectRegex.Match(uri);
            return ExtractMatch(matches, EntityIdGroupName);
        }

        /// <summary>
        /// A group that took no part in the match, including every group of a failed match, yields
        /// null rather than an empty string.
        /// </summary>
        private static string ExtractMatch(Match matches, string name)
        {
            // ReSharper disable once PossibleInvalidOperationException
            if (!matches.Groups[name].Success)
            {
                return null;
            }
            return matches.Groups[name].Value;
        }

        /// <summary>
        /// Absolute URIs use Uri.Segments; relative ones are trimmed of slashes and split. Returns
        /// the text after the last dot of the last part, or empty when there is no dot or the dot
        /// ends the part: 'a/b.c.json' gives 'json'.
        /// </summary>
        private static string GetRepresentation(Uri uri)
        {
            string[] parts = uri.IsAbsoluteUri
                                 ? uri.Segments
                                 : uri.ToString().Trim('/').Split(new[] { '/' });

            string last = parts[parts.Length - 1];
            int lastDot = last.LastIndexOf('.');
            return (lastDot == -1) || (lastDot == (last.Length - 1)) ? string.Empty : last.Substring(lastDot + 1);
        }

        /// <summary>
        /// Returns the last part without its final extension, or the whole part if it has no dot:
        /// 'a/b.c.json' gives 'b.c'.
        /// </summary>
        private static string GetResource(Uri uri)
        {
            string[] parts = uri.IsAbsoluteUri
                                 ? uri.Segments
                                 : uri.ToString().Trim('/').Split(new[] { '/' });

            string last = parts[parts.Length - 1];
            int lastDot = last.LastIndexOf('.');
            return (lastDot == -1) ? last : last.Substring(0, lastDot);
        }
    }
}
