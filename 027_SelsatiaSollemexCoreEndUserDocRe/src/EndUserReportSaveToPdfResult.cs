/*
 * Carries the outcome of a PDF save: success with its file path, no save with a cancel flag, or
 * failure holding the thrown exception.
 */
using System;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public class EndUserReportSaveToPdfResult
    {
        public EndUserReportSaveToPdfResult(bool successful, string filePath)
        {
            Successful = successful;
            FilePath = filePath;
        }

        /// <summary>
        /// The service uses (false, true) when no file path was chosen.
        /// </summary>
        public EndUserReportSaveToPdfResult(bool successful, bool userCanceled)
        { 
            Successful = successful;
            UserCanceled = userCanceled;
        }

        public EndUserReportSaveToPdfResult(Exception exception)
        {
            Successful = false;
            Exception = exception;
        }

        public bool Successful { get; }

        public string? FilePath { get; }

        public bool UserCanceled { get; }

        public Exception? Exception { get; }
    }
}
