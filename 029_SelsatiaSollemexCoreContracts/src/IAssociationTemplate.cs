using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IAssociationTemplate : ISerializableTemplate
    {
        /// <summary>
        /// Parts used to match this template against template uris.
        /// </summary>
        Uri AssociationUriPart { get; }
        Uri EntityUrlOne { get; }
        Uri EntityUrlTwo { get; }

        // the uri may contain parameters or begin with AddressingScheme.Separator(otherwise it is not validated correctly).
        bool IsAssociatedWith(Uri templateUri);
    }
}
