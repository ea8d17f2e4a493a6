/*
 * Turns entity REST URIs into entity keys and turns stored key values back into the id form used
 * in DTOs. FromUrl prefixes the URI part with the project id and a colon when the URI carries a
 * project id that differs from the part itself. CreateDtoId strips such a prefix again.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;
using System;
using UriType = Selsatia.BaseSystem.Rest.RestUriParser.ResourceType;

namespace Selsatia.Service.Configuration.Data.Key
{
    public class EntityKeyFactory : IEntityKeyFactory
    {
        /// <inheritdoc />
        public EntityKey FromUrl(RestUri uri)
        {
            if (uri == null || string.IsNullOrEmpty(uri.ToString()))
            {
                return null;
            }

            if (uri.Type != UriType.Entity)
            {
                throw new Exception("Uri is not a entity url. Id cannot be generated.");
            }

            var projId = uri.ProjectId;

            // A URI whose project id equals its part yields the bare part, just as if it had no
            // project id.
            if (projId.Equals(uri.UriPart))
            {
                return CreateWithoutProjectId(uri);
            }

            if (!string.IsNullOrEmpty(uri.ProjectId))
            {
                return CreateWithProjectId(uri);
            }

            return CreateWithoutProjectId(uri);
        }

        /// <inheritdoc />
        public string CreateDtoId(string id)
        {
            if (id == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(id) || string.IsNullOrWhiteSpace(id))
            {
                return string.Empty;
            }

            // Returns the text between the first and second colon, so "p1:e7" gives "e7"; this
            // reverses what CreateWithProjectId builds.
            if (id.Contains(":"))
            {
                var split = id.Split(':');

                return split[1];
            }

            return id;
        }

        /// <inheritdoc />
        public string CreateDtoId(EntityKey entityKey)
        {
            return CreateDtoId(entityKey.Value);
        }

        private static EntityKey CreateWithProjectId(RestUri uri)
        {
            return new EntityKeyString(string.Format("{0}:{1}", uri.ProjectId, uri.UriPart));
        }

        private static EntityKeyString CreateWithoutProjectId(RestUri uri)
        {
            return new EntityKeyString(uri.UriPart);
        }
    }
}
