/*
 * Holds one web address of a vCard with its home/work type; both properties read and write their
 * fields directly, unchecked.
 */
namespace Selsatia.BaseSystem.Helper.VCard
{
    public class Url
    {
        public HomeWorkTypes HomeWorkTypes
        {
            get { return homeWorkTypes; }
            set { homeWorkTypes = value; }
        }

        private HomeWorkTypes homeWorkTypes;
        private string address;

        public string Address
        {
            get { return address; }
            set { address = value; }
        }
    }
}
