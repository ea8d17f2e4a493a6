/*
 * Holds the URN and raw progress text of the component the device reports as current. JSON
 * deserialization fills the settable properties. Progress stays a string, and the state tracker
 * parses it.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using Interfaces;
    using System;
    using System.Text;
    internal class GdsCurrentComponent : IGdsCurrentComponent
    {
        public string Urn
        {
            get; 
            set;
        }

        public string Progress
        {
            get;
            set;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // A null URN appends nothing, so the result is an empty string.
            stringBuilder.Append(Urn);
            return stringBuilder.ToString();
        }
    }
}
