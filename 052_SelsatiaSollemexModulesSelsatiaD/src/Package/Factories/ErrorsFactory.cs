using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    /// <summary>
    /// Merges raw error types into one entry per error type, keeping only those the converter
    /// recognises.
    /// </summary>
    public class ErrorsFactory : IErrorsFactory
    {
        private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(SelsatiaDeviceErrorType));

        public IPackageErrorTypesModel Create(string packageId, IEnumerable<RawErrorTypeModel> rawErrorsModels)
        {
            IDictionary<string, IPackageErrorTypeModel> errorTypes = new Dictionary<string, IPackageErrorTypeModel>();
            foreach (var errorType in this.CreateErrorTypes(rawErrorsModels))
            {
                // The key is the converter's string form of the parsed type, so two raw entries
                // that parse to the same enum value share one key and are merged.
                string errorTypeKey = Converter.ConvertToString(errorType.Type);
                // Types whose string form is null or empty are dropped rather than stored under an
                // empty key.
                if (!string.IsNullOrEmpty(errorTypeKey))
                {
                    // If an error type appears twice, errors for this type will be shown for both error type addresses.
                    if (errorTypes.ContainsKey(errorTypeKey))
                    {
                        this.AddErrorsToExistingType(ref errorTypes, errorTypeKey, errorType);
                    }
                    else
                    {
                        errorTypes.Add(errorTypeKey, errorType);
                    }
                }
            }

            // Order follows the dictionary's values, so merged errors end up under the first entry
            // of their type.
            return new PackageErrorTypesModel { PackageId = packageId, ErrorTypes = errorTypes.Values };
        }

        /// <summary>
        /// Adds the errors from the given error type to the given, already existing error.
        /// </summary>
        /// <param name="errorTypes">The error types.</param>
        /// <param name="key">The key.</param>
        /// <param name="errorType">Type of the error.</param>
        private void AddErrorsToExistingType(ref IDictionary<string, IPackageErrorTypeModel> errorTypes, string key, IPackageErrorTypeModel errorType)
        {
            // Only the concrete model has a settable Errors list, so an entry of any other
            // implementation is left as it is and the new errors are dropped.
            if (errorTypes[key] is PackageErrorTypesModel.PackageErrorTypeModel existingErrotType)
            {
                // Copies the existing errors into a list first, since Errors may be a lazy
                // sequence that cannot be appended to.
                var addedErrors = existingErrotType.Errors.ToList();

                foreach (var error in errorType)
                {
                    addedErrors.Add(error);
                }

                // Errors from the duplicate are placed after the existing ones, so duplicates by
                // id are kept, not replaced.
                existingErrotType.Errors = addedErrors;
            }
        }

        /// <summary>
        /// Creates a collection of concrete <see cref="IPackageErrorTypeModel"/>s with retrieved <see cref="RawErrorTypeModel"/>.
        /// </summary>
        /// <param name="rawErrorsModels">A collection of <see cref="RawErrorTypeModel"/>s that will be used for the new <see cref="IPackageErrorTypeModel"/>.</param>
        /// <returns>A collection of concrete <see cref="IPackageErrorTypeModel"/>s from <see cref="RawErrorTypeModel"/>s.</returns>
        private IEnumerable<IPackageErrorTypeModel> CreateErrorTypes(IEnumerable<RawErrorTypeModel> rawErrorsModels)
        {
            foreach (var rawError in rawErrorsModels)
            {
                // Raw entries whose ErrorType does not convert to a SelsatiaDeviceErrorType are
                // skipped silently.
                if (Converter.ConvertFrom(rawError.ErrorType) is SelsatiaDeviceErrorType errorType)
                {
                    yield return new PackageErrorTypesModel.PackageErrorTypeModel
                    {
                        Type = errorType,
                        Errors = this.CreateErrors(rawError.Errors, rawError.Actions)
                    };
                }
            }
        }

        /// <summary>
        /// Creates a collection of errors.
        /// </summary>
        /// <param name="rawErrorModels">A collection of errors used for the new <see cref="IPackageErrorModel"/>.</param>
        /// <param name="rawActionModels">A collection of actions which may be associated with a raw error.</param>
        /// <returns>A collection of concrete <see cref="IPackageErrorModel"/>.</returns>
        private IEnumerable<IPackageErrorModel> CreateErrors(IEnumerable<RawErrorTypeModel.RawErrorModel> rawErrorModels, IEnumerable<RawErrorTypeModel.RawActionModel> rawActionModels)
        {
            // Materialised once so each error's action lookup scans an array rather than
            // re-enumerating the source; a null action list gives errors with no action.
            var actionModels = rawActionModels?.ToArray() ?? System.Array.Empty<RawErrorTypeModel.RawActionModel>();
            // Errors without an id are skipped, as they could not be matched to an action.
            foreach (var errorModel in rawErrorModels.Where(error => !string.IsNullOrEmpty(error.Id)))
            {
                yield return new PackageErrorTypesModel.PackageErrorTypeModel.PackageErrorModel
                {
                    Id = errorModel.Id,
                    Value = errorModel.Value,
                    Action = actionModels
                        .FirstOrDefault(actionModel => errorModel.Id.Equals(actionModel.Id))
                        ?.Value
                };
            }
        }
    }
}
