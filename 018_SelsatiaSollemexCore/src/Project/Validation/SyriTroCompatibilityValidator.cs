using System;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;

namespace Selsatia.Sollemex.Core.Project.Validation
{
	/// <summary>
	/// Decides whether a device or package fits the currently opened project's SyriTro type.
	/// </summary>
	public class SyriTroCompatibilityValidator : ISyriTroCompatibilityValidator
	{
		private readonly ICurrentProjectProvider currentProjectProvider;
		private readonly IFeatureService featureService;

		public SyriTroCompatibilityValidator( ICurrentProjectProvider currentProjectProvider, IFeatureService featureService )
		{
			this.currentProjectProvider = currentProjectProvider;
			this.featureService = featureService;
		}

		public bool IsDeviceModelCompatibleToProjectType( IPackageDeviceModel package )
		{
			var deviceSyriTro = featureService.GetFeatureAvailability( package, FeatureEnum.SyriTro );
			var deviceSyriTroOnly = featureService.GetFeatureAvailability( package, FeatureEnum.SyriTroOnly );

			return CheckSyriTroFilter( deviceSyriTro, deviceSyriTroOnly );
		}

		public bool IsDownloadablePackageModelCompatibleToProjectType( IDownloadablePackage package )
		{
			// Comparison is made between consistent cases (when device is not SyriTro and when project is SyriTro) or when both support SyriTro
			return CheckSyriTroFilter( package.SyriTro, package.SyriTroOnly );
		}

		/// <summary>
		/// SyriTro projects accept only devices supporting SyriTro; other projects accept
		/// any device not marked SyriTro-only. With no opened project this always returns
		/// false.
		/// </summary>
		private bool CheckSyriTroFilter( bool syriTro, bool syriTroOnly )
		{
			var project = currentProjectProvider.GetCurrentOpenedProject();

			return project != null && ( ( project.SyriTro && syriTro ) || ( !project.SyriTro && !syriTroOnly ) );
		}
	}
}
