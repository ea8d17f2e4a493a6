/*
 * Collects the parts of an association change event through chained calls and turns them into an
 * AssociationChangedEventArgs. One of the two WithAction overloads must run before Build, because
 * Build reads the association's Uid and passes the association itself on, and the field stays null
 * until then. Each setter returns the same instance, so a later call overwrites an earlier one,
 * and Build can be called again for more events.
 */
using System;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Base;

namespace Selsatia.Service.Configuration.Event.Args.Builder
{
    /// <summary>
    /// Builder description
    /// </summary>
    public class AssociationChangedEventArgsBuilder
    {
        /// <summary>
        /// Kept at DateTime.MinValue when WithChangedTime is never called, and Build still converts
        /// that value to UTC.
        /// </summary>
        private DateTime changedTime = DateTime.MinValue;
        private ChangeAction changeAction = ChangeAction.Create;
        /// <summary>
        /// Used only while no WithAction call has run, because both overloads overwrite it.
        /// </summary>
        private RestUri selfUrl = new RestUri("AssociationChangedEventArgsBuilder_url", UriKind.RelativeOrAbsolute);

        private ILink association;

        /// <summary>
        /// WithAction description
        /// </summary>
        /// <param name="selfurl">selfurl description</param>
        /// <param name="association">association description</param>
        /// <param name="action">action description</param>
        /// <returns>WithAction description</returns>
        public AssociationChangedEventArgsBuilder WithAction(RestUri selfurl, ILink association, ChangeAction action)
        {
            selfUrl = selfurl;
            this.association = association;
            changeAction = action;
            return this;
        }

        /// <summary>
        /// WithAction description
        /// </summary>
        /// <param name="association">association description</param>
        /// <param name="action">action description</param>
        /// <returns>WithAction description</returns>
        public AssociationChangedEventArgsBuilder WithAction(ILink association, ChangeAction action)
        {
            // The self URL comes from the association, so a null association throws here rather
            // than in Build.
            selfUrl = association.SelfUrl;
            this.association = association;
            changeAction = action;
            return this;
        }

        /// <summary>
        /// WithChangedTime description
        /// </summary>
        /// <param name="timeOfChange">timeOfChange description</param>
        /// <returns>WithChangedTime description</returns>
        public AssociationChangedEventArgsBuilder WithChangedTime(DateTime timeOfChange)
        {
            changedTime = timeOfChange;
            return this;
        }

        /// <summary>
        /// Build description
        /// </summary>
        /// <returns>Build description</returns>
        public AssociationChangedEventArgs Build()
        {
            // ToUniversalTime shifts a Local or Unspecified time by the machine's offset and keeps
            // a Utc time as it is, so the event always carries UTC.
            var changed = new AssociationChangedEventArgs(
                selfUrl,
                association.Uid,
                changedTime.ToUniversalTime(),
                changeAction,
                association);

            return changed;
        }
    }
}
