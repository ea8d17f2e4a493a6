/*
 * Process entry point that passes a single service instance to the Windows service dispatcher.
 */
using System.ServiceProcess;

namespace Selsatia.Service.WindowsService
{
    public static class Program
    {
        public static void Main()
        {
            var servicesToRun = new ServiceBase[] 
            { 
                new SelsatiaWindowsService() 
            };
            ServiceBase.Run(servicesToRun);
        }
    }
}
