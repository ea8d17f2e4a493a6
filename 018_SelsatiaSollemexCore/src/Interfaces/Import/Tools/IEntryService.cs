/*
 * Creates an XML entry from a template entity type and a qualified entity type under a parent,
 * given either as an entry or as a URI. Each setValues callback receives the interpreter and the
 * id object so the caller can fill in values.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System;

namespace Selsatia.Sollemex.Core.Interfaces.Import.Tools
{
    public interface IEntryService
    {
        IXmlEntry CreateEntry(EntityType templateType, QualifiedName entityType, IXmlEntry parent,
            params Action<IXmlInterpreter, IIdObject>[] setValues);

        IXmlEntry CreateEntry(EntityType templateType, QualifiedName entityType, string parentUri,
            params Action<IXmlInterpreter, IIdObject>[] setValues);
    }
}
