using System;
using System.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Base;

namespace Selsatia.Service.Configuration.Event.Args.Builder
{
    /// <summary>
    /// Builder description
    /// </summary>
    public class EntityChangedEventArgsBuilder
    {
        private DateTime changedTime = DateTime.MinValue;
        private ChangeAction changeAction = ChangeAction.Create;
        private RestUri selfUrl;
        private string etagValue;
        private string id;

        /// <summary>
        /// WithAction description
        /// </summary>
        /// <param name="entityId">entityId description</param>
        /// <param name="selfUrl">selfUrl description</param>
        /// <param name="action">action description</param>
        /// <returns>WithAction description</returns>
        public EntityChangedEventArgsBuilder WithAction(EntityKey entityId, RestUri selfUrl, ChangeAction action)
        {
            // EntityKey is read at once, so a null key throws here, not in Build.
            id = entityId.Value;
            changeAction = action;
            this.selfUrl = selfUrl;
            return this;
        }

        /// <summary>
        /// WithChangedTime description
        /// </summary>
        /// <param name="timeOfChange">timeOfChange description</param>
        /// <returns>WithChangedTime description</returns>
        public EntityChangedEventArgsBuilder WithChangedTime(DateTime timeOfChange)
        {
            changedTime = timeOfChange;
            return this;
        }

        /// <summary>
        /// WithEtag description
        /// </summary>
        /// <param name="value">value description</param>
        /// <returns>WithEtag description</returns>
        public EntityChangedEventArgsBuilder WithEtag(string value)
        {
            etagValue = value;
            return this;
        }

        /// <summary>
        /// Build description
        /// </summary>
        /// <returns>Build description</returns>
        public EntityChangedEventArgs Build()
        {
            // The collection is built from the last path segments of the self URL. For
            // "/$a/devices/$42" the split gives ["", "$a", "devices", "$42"], so the collection is
            // ":devices", then "a" is prefixed, giving "a:devices". The URL needs at least two
            // segments, or indexing at Count - 2 throws.
            var separatedUrl = ((Uri)selfUrl).OriginalString.Split('/');
            var collection = ":" + separatedUrl[separatedUrl.Count() - 2];
            if (separatedUrl.Count() > 2 && separatedUrl[separatedUrl.Count() - 3].Length > 0)
            {
                // Substring(1) drops the '$' of the parent id segment, as in RestUri.CollectionUrn
                // ("42:devices" for ".../$42/devices/$7"). An empty segment adds no prefix.
                collection = separatedUrl[separatedUrl.Count() - 3].Substring(1) + collection;
            }

            var changed = new EntityChangedEventArgs(
                selfUrl,
                id,
                changedTime.ToUniversalTime(),
                changeAction,
                collection);

            // The ETag is set only when WithEtag got a non-null value, so the default of the args
            // object is kept otherwise.
            if (etagValue != null)
            {
                changed.ETag = etagValue;
            }

            return changed;
        }
    }
}
