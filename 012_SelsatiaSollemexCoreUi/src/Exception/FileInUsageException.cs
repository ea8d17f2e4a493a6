/*
 * Subclass of ExpectedException that adds nothing beyond passing its message to the base
 * constructor.
 */
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Ui.Exception
{
    public class FileInUsageException : ExpectedException
    {
        public FileInUsageException(string message) : base(message)
        {
            
        }
    }
}
