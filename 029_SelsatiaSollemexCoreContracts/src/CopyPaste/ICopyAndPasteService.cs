/*
 * Declares a single paste operation: serialized service objects go into a target after a given
 * predecessor index, and the outcome comes back as a result object.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Contracts.CopyPaste
{
   public interface ICopyAndPasteService
   {
      ICopyPasteResult Execute(IList<ISerializedServiceObject> sources, IServiceObject target, ISmartIndex predecessor);
   }
}
