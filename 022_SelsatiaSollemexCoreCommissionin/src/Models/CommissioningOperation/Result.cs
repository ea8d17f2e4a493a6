/*
 * Mutable outcome of a commissioning step, filled in by the steps. ToString reports status and
 * messages on one line.
 */
using System.Text;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation
{
    internal class Result : IResult
    {
        public ResultLevel Status { get; set; }
        public string SystemMessage { get; set; }
        public Task Task { get; set; }
        public string ErrorDetail { get; set; }
        public string ExceptionMessage { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Task and ExceptionMessage are left out; Status Error with SystemMessage x and no
            // ErrorDetail prints "Error: x / " followed by a line break.
            sb.AppendLine($"{Status}: {SystemMessage} / {ErrorDetail}");
            return sb.ToString();
        }
    }
}
