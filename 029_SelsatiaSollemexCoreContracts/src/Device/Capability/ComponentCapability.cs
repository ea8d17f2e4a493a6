/*
 * Holds numeric constraints of a component, keyed by name.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device.Capability
{
    using System.Collections.Generic;
    using System.Xml;

    public class ComponentCapability
    {
        public ComponentCapability()
        {
            Constraints = new Dictionary<string, double>();
        }

        public ComponentCapability(string constraintKey, string constraintValue)
            : this()
        {
            Constraints.Add(constraintKey, XmlConvert.ToDouble(constraintValue));
        }

        public IDictionary<string, double> Constraints { get; private set; }
    }
}
