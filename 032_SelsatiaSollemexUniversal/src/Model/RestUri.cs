using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Universal.Extensions;
namespace Selsatia.Sollemex.Universal.Model
{
	/// <summary>
	/// Uri that treats a last segment starting with "$" as an entity id, as in ".../devices/$42".
	/// </summary>
	public class RestUri : Uri
	{
		private string parentResourceUrl;

		public RestUri(string uriString, UriKind uriKind) : base(uriString, uriKind)
		{
		}

		public bool EndsWithEntity
		{
			// Trailing slashes are ignored, so ".../devices/$42/" also ends with an entity.
			get { return this.OriginalString.TrimEnd('/').Split('/').Last().StartsWith("$"); }
		}

		public string ParentResourceUrl
		{
			get
			{
				// The result is computed once and cached, which is valid because OriginalString
				// never changes.
				if (parentResourceUrl == null)
				{
					if (EndsWithEntity == false)
					{
						parentResourceUrl = this.OriginalString;
					}
					else
					{
						// For ".../devices/$42" this gives ".../devices"; a trailing slash is
						// trimmed only to find the cut point.
						int lastSlash = this.OriginalString.TrimEnd('/').LastIndexOf('/');
						if (lastSlash != -1)
						{
							parentResourceUrl = this.OriginalString.Remove(lastSlash);
						}
						else
						{
							// A bare "$42" has no parent.
							parentResourceUrl = string.Empty;
						}
					}
				}
				return parentResourceUrl;
			}
		}

		public string TargetEntityId
		{
			get
			{
				if (!EndsWithEntity) return String.Empty;

				// For ".../devices/$42/" this returns "42".
				return OriginalString.TrimEnd('/').Split('/').Last().Trim('$');
			}
		}

		/// <summary>
		/// The id of the addressed entity, or the name of the addressed collection.
		/// </summary>
		public string UriPart => RestUriParser.GetAddressedResourceInfo(OriginalString).UriPart;

		/// <summary>
		/// The id of the entity that owns the addressed resource, when the address names one.
		/// </summary>
		public string ParentId => RestUriParser.GetAddressedResourceInfo(OriginalString).ParentId;

		/// <summary>
		/// For ".../projects/$42/devices" this gives "42"; null when no project is addressed.
		/// </summary>
		public string ProjectId => RestUriParser.ProjectId(OriginalString);

		/// <summary>
		/// The relative address from the segment before the first entity id on, so that the same
		/// resource on another host gives the same result: "http://h/svc/projects/$1/x" gives
		/// "projects/$1/x". Without an entity id only the last segment is kept.
		/// </summary>
		public RestUri TrimBase()
		{
			var uriString = (IsAbsoluteUri ? AbsolutePath : OriginalString).TrimEnd('/');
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

			return new RestUri(uriString.Substring(trimIndex).Trim('/'), UriKind.Relative);
		}

		public static RestUri FromUri(Uri uri)
		{
			return new RestUri(uri.ToString(), UriKind.RelativeOrAbsolute);
		}

		public RestUri Append(params string[] paths)
		{
			// Joins each part with exactly one slash: "a/" plus "/b" gives "a/b".
			return new RestUri(paths.Aggregate(this.ToString(), (current, path) => current.TrimEnd('/') + "/" + path.TrimStart('/')), UriKind.RelativeOrAbsolute);
		}
		/// <summary>
		/// Adds an entity segment, so EndsWithEntity and TargetEntityId see it.
		/// </summary>
		public RestUri AppendId(string entityId)
		{
			return Append("$" + entityId);
		}

		public RestUri AppendParameter(string name, string value)
		{
			string seperator = "&";
			// The first parameter starts the query with "?" and later ones use "&". Name and value
			// are inserted as given, without escaping.
			if (!OriginalString.Contains("?"))
			{
				seperator = "?";
			}
			return new RestUri(string.Format("{0}{3}{1}={2}", OriginalString, name, value, seperator), UriKind.RelativeOrAbsolute);
		}

		public string GetParameterValue(string parameter)
		{
			// Matches the whole name after "?" or "&", so "id" does not match "userid=".
			string valueIndicator = "?" + parameter + "=";
			if (!OriginalString.Contains(valueIndicator))
			{
				valueIndicator = "&" + parameter + "=";

				if (!OriginalString.Contains(valueIndicator))
				{
					return string.Empty;
				}
			}

			int startIndexOfValue = OriginalString.IndexOf(valueIndicator, StringComparison.Ordinal) + valueIndicator.Length;
			string result = OriginalString.Substring(startIndexOfValue);
			// The value runs up to the next "&" or to the end of the string.
			if (result.Contains('&'))
			{
				int delimiterIndex = result.IndexOf('&');
				result = result.Substring(0, delimiterIndex);
			}
			return result;
		}

		/// <summary>
		/// Returns the address up to and including the segment after the first match. For
		/// "a/devices/$7/x" and "devices" this gives "a/devices/$7".
		/// </summary>
		public string AncestorUrlOfType(string ancestorResourceName)
		{
			string[] uriParts = OriginalString.Split('/');
			int ancestorIndex = uriParts.IndexOf(ancestorResourceName);
			// Returns null, not an empty string, when no segment matches.
			if (ancestorIndex < 0) return null;
			string[] ancestorParts = uriParts.Take(ancestorIndex + 2).ToArray();
			return string.Join("/", ancestorParts);
		}
	}
}
