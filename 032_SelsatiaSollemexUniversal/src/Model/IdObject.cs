/*
 * Identifies a service object by an Id string plus a relative Uri, with value equality based only
 * on the Id. Absolute Uris are trimmed through RestUri before being stored as relative. The hash
 * is computed once from the Id and rebuilt the same way after deserialization. A nested regex
 * parser cuts the project or logic-page prefix out of the stored Uri.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;

namespace Selsatia.Sollemex.Universal.Model
{
    [Serializable]
    public class IdObject : IIdObject
    {
        private static class RestUriParser
        {
            private const string UriGroupName = "uri";
            private const string Count = @"{1,36}";

            /// <summary>
            /// String.Format turns {0} into the segment name and {1} into Count, giving
            /// [0-9a-fA-F-]{1,36} for the id after $. For api/projects/$ab12/logicpages/$cd34/x,
            /// the uri group is api/projects/$ab12 with projects, and
            /// api/projects/$ab12/logicpages/$cd34 with logicpages.
            /// </summary>
            private const string Pattern = @"^(?<uri>
    (?<base>.*/{0}/?)
      (\$
          (?<EntityId>[0-9a-fA-F-]{1})
      )?
    )
    (/.*)?\s*$";

            /// <summary>
            /// IgnorePatternWhitespace lets the pattern span several lines, and its spaces and line
            /// breaks are not matched.
            /// </summary>
            private static readonly Regex ProjectRegex = new Regex(string.Format(Pattern, "projects", Count),
                                                                   RegexOptions.Compiled | RegexOptions.IgnoreCase |
                                                                   RegexOptions.IgnorePatternWhitespace);

            private static readonly Regex PageRegex = new Regex(string.Format(Pattern, "logicpages", Count),
                                                                RegexOptions.Compiled | RegexOptions.IgnoreCase |
                                                                RegexOptions.IgnorePatternWhitespace);

            public static string PageUri(string uri)
            {
                Match matches = PageRegex.Match(uri);
                return ExtractMatch(matches, UriGroupName);
            }

            public static string ProjectUri(string uri)
            {
                Match matches = ProjectRegex.Match(uri);
                return ExtractMatch(matches, UriGroupName);
            }

            private static string ExtractMatch(Match matches, string name)
            {
                // No match, e.g. a Uri with no slash before the segment name, yields null rather
                // than an empty string.
                if (!matches.Groups[name].Success)
                {
                    return null;
                }

                return matches.Groups[name].Value;
            }
        }

        public IdObject(Uri uri, string id)
        {
            if (uri != null && uri.IsAbsoluteUri)
            {
                RestUri parsedUri = RestUri.FromUri(uri);
                RestUri trimmed = parsedUri.TrimBase();
                this.uri = trimmed;
            }
            else
            {
                this.uri = uri;
            }

            // Runs for both branches, so uri must not be null here. When this succeeds, the stored
            // Uri is always of kind Relative.
            this.uri = new Uri(this.uri.ToString(), UriKind.Relative);
            this.id = id;

            CreateHashCode();
        }

        /// <summary>
        /// The string is parsed into RestUri twice: once for the Uri and once for its UriPart,
        /// which becomes the Id.
        /// </summary>
        public IdObject(string uri)
            : this(new RestUri(uri, UriKind.RelativeOrAbsolute), new RestUri(uri, UriKind.RelativeOrAbsolute).UriPart)
        { }

        // Needed for deserialization
        protected IdObject(SerializationInfo info, StreamingContext context)
        {
            // Keys match those written by GetObjectData. The hash is recomputed rather than
            // stored, so it always follows the current Id.
            uri = info.GetValue("Uri", typeof(Uri)) as Uri;
            id = info.GetString("Id");

            CreateHashCode();
        }

        public int HashCode
        {
            get { return hashCode; }
        }

        public string Id
        {
            get { return id; }
        }

        public Uri Uri
        {
            get { return uri; }
        }

        public bool Equals(IIdObject other)
        {
            if (other == null)
            {
                return false;
            }

            // Unequal hashes reject early. Equal hashes still compare the Id strings, so null and
            // empty Ids, which both hash to 0, stay unequal. Uri never takes part in the
            // comparison.
            if (other.HashCode != HashCode)
            {
                return false;
            }
            else if (other.Id == null)
            {
                return Id == null;
            }
            else
            {
                return other.Id.Equals(Id, StringComparison.InvariantCulture);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Id", Id);
            info.AddValue("Uri", Uri);
        }

        public string GetProjectId()
        {
            // A null Uri gives an empty string here, while ProjectUri and PageUri require a
            // non-null Uri.
            if (Uri == null) return String.Empty;

            return RestUri.FromUri(Uri).ProjectId;
        }

        public string GetParentId()
        {
            if (Uri == null) return String.Empty;

            return RestUri.FromUri(Uri).ParentId;
        }

        public string ProjectUri()
        {
            return RestUriParser.ProjectUri(Uri.ToString());
        }

        public string PageUri()
        {
            return RestUriParser.PageUri(Uri.ToString());
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id: {0}, uri: {1}", Id, Uri);
        }

        public override bool Equals(object right)
        {
            return Equals(right as IIdObject);
        }

        public override int GetHashCode()
        {
            return HashCode;
        }

        private void CreateHashCode()
        {
            hashCode = !string.IsNullOrEmpty(id) ? id.GetHashCode() : 0;
        }

        private readonly string id;

        private Uri uri;

        private int hashCode;
    }
}
