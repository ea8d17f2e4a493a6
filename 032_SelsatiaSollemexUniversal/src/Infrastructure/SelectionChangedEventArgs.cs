/*
 * Selection payload built either from a bare id or from a service object; the second constructor
 * also copies the object's Id, and a null object leaves both properties null.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class SelectionChangedEventArgs : SelsatiaEventArgs
    {
        /// <summary>
        /// ServiceObject stays null when this constructor is used.
        /// </summary>
        public SelectionChangedEventArgs(IIdObject serviceObject)
        {
            ServiceObjectId = serviceObject;
        }

        public SelectionChangedEventArgs(IServiceObject serviceObject)
        {
            ServiceObject = serviceObject;
            ServiceObjectId = serviceObject == null ? null : serviceObject.Id;
        }

        public IIdObject ServiceObjectId { get; private set; }
        public IServiceObject ServiceObject { get; private set; }
    }
}
