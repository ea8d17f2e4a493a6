/*
 * An ExpectedException that carries, besides its message, the hosting service, identifier and name
 * of a project, exposed through read-only properties. Only the four-argument constructor sets
 * these fields; after any other constructor, Service, Id and ProjectName return null.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Core.Contracts;

namespace Sollemex.LegacyModule.User.Exceptions
{
    public class UserProjectCollectionProjectNotAvailableException : ExpectedException
    {
        private readonly IServiceViewModel service;

        private readonly IIdObject id;

        private readonly string projectName;

        #region Constructors and Destructors

        public UserProjectCollectionProjectNotAvailableException()
        {
        }

        public UserProjectCollectionProjectNotAvailableException(string message)
            : base(message)
        {
        }

        public UserProjectCollectionProjectNotAvailableException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Chains to the message-only constructor so the base message is set first, then stores the
        /// three arguments exactly as given, with no null checks.
        /// </summary>
        public UserProjectCollectionProjectNotAvailableException(
            string message, IServiceViewModel hostingService, IIdObject id, string projectName)
            : this(message)
        {
            service = hostingService;
            this.id = id;
            this.projectName = projectName;
        }

        /// <summary>
        /// Restores only the base exception state, so Service, Id and ProjectName are null on a
        /// deserialized instance.
        /// </summary>
        protected UserProjectCollectionProjectNotAvailableException(
            SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        #endregion

        #region Public Properties

        public IServiceViewModel Service
        {
            get { return service; }
        }

        public IIdObject Id
        {
            get { return id; }
        }

        public string ProjectName
        {
            get { return projectName; }
        }

        #endregion
    }
}
