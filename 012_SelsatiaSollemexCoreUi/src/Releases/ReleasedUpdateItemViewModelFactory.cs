/*
 * Builds the entries of the released-updates list. Each call takes a new view model from the
 * injected creator delegate and fills it from either a downloadable firmware package or an
 * application release. Only the application path sets IsApplicationRelease, and only the package
 * path sets PackageModel. The updates service relies on these two properties to tell the two kinds
 * of entry apart.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using System;

namespace Selsatia.Sollemex.Core.Ui.Releases
{
    public class ReleasedUpdateItemViewModelFactory : IReleasedUpdateItemViewModelFactory
    {
        private readonly Func<IReleasedUpdateItemViewModel> releasedUpdateItemViewModelCreator;

        #region C'tors
        public ReleasedUpdateItemViewModelFactory(Func<IReleasedUpdateItemViewModel> releasedUpdateItemViewModelCreator)
        {
            this.releasedUpdateItemViewModelCreator = releasedUpdateItemViewModelCreator;
        }
        #endregion

        #region IReleasedUpdateItemViewModelFactory
        
        public IReleasedUpdateItemViewModel Create(IDownloadablePackage downloadablePackage)
        {
            // With a null package, the new view model is returned with none of the package fields
            // set.
            var itemViewModel = this.releasedUpdateItemViewModelCreator();
            if (downloadablePackage != null)
            {
                itemViewModel.Name = downloadablePackage.Name;
                // A variation "B" becomes "(B)". A null or empty variation gives an empty string,
                // so no empty brackets are shown.
                itemViewModel.VariationName = string.IsNullOrEmpty(downloadablePackage.Variation) ? string.Empty 
                    : "(" + downloadablePackage.Variation + ")";
                itemViewModel.Type = downloadablePackage.Type;
                itemViewModel.Version = downloadablePackage.FirmwareVersion;
                itemViewModel.DisplayVersion = downloadablePackage.FirmwareVersion.ToThreeSegmentsVersionString();
                itemViewModel.Url = downloadablePackage.DownloadUrl;
                itemViewModel.PackageModel = downloadablePackage;
            }

            return itemViewModel;
        }

        public IReleasedUpdateItemViewModel Create(IObvobexReleaseModel obvobexReleaseModel)
        {
            var itemViewModel = this.releasedUpdateItemViewModelCreator();
            // The name comes from resources and is set even when the release model is null.
            itemViewModel.Name = Resources.Resources.OBVOBEXReleaseApplicationName;

            if (obvobexReleaseModel != null)
            {
                itemViewModel.Version = obvobexReleaseModel.Version;
                itemViewModel.DisplayVersion = obvobexReleaseModel.Version.ToString();
                itemViewModel.Url = obvobexReleaseModel.Url;
                // PackageModel is left unset here, so callers must check IsApplicationRelease
                // before they read it.
                itemViewModel.IsApplicationRelease = true;
            }

            return itemViewModel;
        }

        #endregion
    }
}
