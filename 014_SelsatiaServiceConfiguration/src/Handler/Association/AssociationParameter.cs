namespace Selsatia.Service.Configuration.Handler.Association
{
    using System;

    using Selsatia.BaseSystem.Url;
    using Selsatia.Service.Configuration.Handler.Request.Parser;

    /// <summary>
    ///     Represents an association request parameter.
    /// </summary>
    public class AssociationParameter : RequestParameterBase
    {
        #region Construktion

        /// <summary>Initializes a new instance of the <see cref="AssociationParameter"/> class.</summary>
        /// <param name="url">The url.</param>
        /// <param name="baseUrl">The base url.</param>
        /// <param name="associationUid">The association UID.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="baseUrl"/> is null.</exception>
        public AssociationParameter(RestUri url, string baseUrl, string associationUid)
            : base(url)
        {
            // Null is rejected, but an empty string is accepted and means that no base address
            // filter applies.
            if (baseUrl == null)
            {
                throw new ArgumentNullException("baseUrl");
            }

            this.BaseUrl = baseUrl;
            // AssociationUid may be null or empty; no check is applied to it.
            this.AssociationUid = associationUid;
        }

        #endregion

        #region Public properties

        /// <summary>Gets the base url.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Gets the association UID.</summary>
        public string AssociationUid { get; private set; }

        #endregion
    }
}
