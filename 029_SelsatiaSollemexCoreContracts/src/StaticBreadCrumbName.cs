/*
 * Breadcrumb name built from a fixed string given at construction. Is returns false for every
 * item, so this breadcrumb never claims to match a model.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Contracts
{
	public class StaticBreadCrumbName : BindableBase, IBreadCrumbName
	{
		private readonly string staticName;

		public StaticBreadCrumbName(string staticName)
		{
			this.staticName = staticName;
		}

		public string Name => staticName;

		public bool Is(INotifyPropertyChanged item)
		{
			return false;
		}
	}
}
