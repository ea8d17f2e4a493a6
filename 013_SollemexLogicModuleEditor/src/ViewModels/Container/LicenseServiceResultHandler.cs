/*
 * Turns a license-add result into a notifier message. The text reports either how many licenses
 * were added or how many failed, followed by the failure messages. The error level is mapped from
 * the result status. CreateResult builds the text through a local function and then wraps it in a
 * Result.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.Container
{
    using System;
    using System.Linq;
    using System.Text;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Core.ViewModels;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Infrastructure;

    /// <inheritdoc />
    internal class LicenseServiceResultHandler : ILicenseServiceResultHandler
    {
        /// <summary>
        /// Placeholder in the resource strings that is replaced by the computed count.
        /// </summary>
        private const string LicenseCountIdentifier = "{count}";

        /// <inheritdoc />
        public IAsyncResultNotifierMessage CreateResult(ILicenseAddResult addContainerResult)
        {
            var result = new StringBuilder();

            void AppendAddLicenseResult(ILicenseAddResult addLicenseResult, StringBuilder stringBuilder)
            {
                // Adds a line break only when text already exists, so a single result starts
                // without a blank line.
                if (stringBuilder.Length > 0)
                {
                    result.AppendLine();
                }

                // Only Success uses the Content count. Partial and Failed both report the Messages
                // count.
                if (LicenseAddResultEnum.Success.Equals(addLicenseResult?.Status))
                {
                    StringBuilderHelper.Append(stringBuilder, Resources.LicensesAddedMessage.Replace(LicenseCountIdentifier, addLicenseResult.Content.Count().ToString()));
                    return;
                }

                StringBuilderHelper.Append(stringBuilder, Resources.LicensesFailedToAdd.Replace(LicenseCountIdentifier, addLicenseResult.Messages.Count().ToString()));
                // Joins the messages with "\n", so ["a","b"] becomes "a\nb". Aggregate needs at
                // least one message.
                var messages = addLicenseResult.Messages.Aggregate((message, line) => message + "\n" + line);
                StringBuilderHelper.Append(stringBuilder, messages);
            }

            AppendAddLicenseResult(addContainerResult, result);

            return new Result(result) { ErrorLevel = LicenseAddResultToMessageLevel(addContainerResult.Status) };
        }

        private InfoMessageEventLevel LicenseAddResultToMessageLevel(LicenseAddResultEnum licenseAddResult)
        {
            switch (licenseAddResult)
            {
                case LicenseAddResultEnum.Partial:
                    return InfoMessageEventLevel.Warning;
                case LicenseAddResultEnum.Failed:
                    return InfoMessageEventLevel.Error;
                case LicenseAddResultEnum.Success:
                    return InfoMessageEventLevel.Information;
                default:
                    // Any status not listed gets the enum's zero value.
                    return default(InfoMessageEventLevel);
            }
        }
    }
}
