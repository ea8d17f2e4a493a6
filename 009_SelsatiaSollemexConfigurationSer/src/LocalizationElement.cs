/*
 * Wraps a string value with a flag telling whether it is a resource. IsResource defaults to true,
 * and ToString returns the stored string unchanged.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public class LocalizationElement
    {
        private readonly string value;
        public LocalizationElement(string value, bool isResource = true)
        {
            this.value = value;
            IsResource = isResource;
        }

        public bool IsResource { get; private set; }

        public override string ToString()
        {
            return value;
        }
    }
}
