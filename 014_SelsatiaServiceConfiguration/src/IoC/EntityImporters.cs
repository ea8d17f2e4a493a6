/*
 * Keys entity importers in the IoC setup; Download is the only member, with the value zero.
 */
namespace Selsatia.Service.Configuration.IoC
{
    public enum EntityImporters
    {
        Download
    }
}
