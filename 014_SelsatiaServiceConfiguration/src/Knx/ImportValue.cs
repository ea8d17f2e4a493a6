/*
 * Abstract base that holds the read-only name of an imported value, stored exactly as given.
 */
namespace Selsatia.Service.Configuration.Knx
{
    internal abstract class ImportValue
    {
        private readonly string name;

        protected ImportValue(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }
    }
}
