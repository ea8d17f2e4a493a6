/*
 * Represents one sub-device in a package: its name and logical name template, system type, the
 * alarm components, components, channels and functions it declares, version data, lazily resolved
 * applications, and parameters keyed by id. Lookups by URN or type code scan the matching sequence
 * and return the first hit, or null when nothing matches. Parameter lookup uses the dictionary
 * instead. The assembly must assign ParameterDictionary before Parameter or GetParameter are used,
 * and it can supply the applications through SetAplications.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageSubDeviceModel: IPackageSubDeviceModel
	{
		private IDictionary<string, IPackageParameterModelBase> parameter;

		private Lazy<IPackageApplicationsModel> lazyApplications = new Lazy<IPackageApplicationsModel>();

		#region IPackageSubDeviceModel
		public string LogicalNameTemplate { get; internal set; }

        public string Name { get; internal set; }

		public SystemTypeEnum SystemType { get; internal set; }

		public IEnumerable<IPackageAlarmComponentModel> AlarmComponents { get; internal set; }
		public IEnumerable<IPackageComponentModel> Components { get; internal set; }
		public IEnumerable<IPackageChannelModel> Channels { get; internal set; }
		public IEnumerable<IPackageFunctionModel> Functions { get; internal set; }
		/// <summary>
		/// Each read forces the current Lazy, so applications passed in through SetAplications are
		/// only evaluated on the first read.
		/// </summary>
		public IPackageApplicationsModel Applications { get { return lazyApplications.Value; } }
		public IPackageVersionsModel Versions { get; internal set; }

		public IEnumerable<IPackageParameterModelBase> Parameter { get { return parameter.Values; } }
		#endregion

		#region IPackageParameterHostModel
		public IPackageAlarmComponentModel GetAlarmComponent(string urn)
		{
			// When several entries share a URN, the first one in sequence order is returned.
			return AlarmComponents.FirstOrDefault(cmp => cmp.TypeUrn == urn);
		}

		public IPackageChannelModel GetChannel(string urn)
		{
			return Channels.FirstOrDefault(ch => ch.TypeUrn == urn);
		}

		public IPackageAlarmComponentModel GetAlarmComponentByTypeCode(string typecode)
		{
			return AlarmComponents.FirstOrDefault(cmp => cmp.TypeCode == typecode);
		}

		public IPackageFunctionModel GetFunction(string urn)
		{
			return Functions.FirstOrDefault(fnc => fnc.TypeUrn == urn);
		}

		public IPackageComponentModel GetComponent(string urn)
		{
			return Components.FirstOrDefault(cmp => cmp.TypeUrn == urn);
		}

		public IPackageParameterModelBase GetParameter(string id)
		{
			// ContainsKey is checked first, so a missing id returns null instead of raising the
			// KeyNotFoundException the indexer would throw.
			if(!parameter.ContainsKey(id))
			{
				return null;
			}

			return parameter[id];
		}
		#endregion

		internal IDictionary<string, IPackageParameterModelBase> ParameterDictionary { set { parameter = value; } }

		/// <summary>
		/// The Lazy passed here replaces the existing one, so later reads of Applications use the
		/// new value.
		/// </summary>
		internal void SetAplications(Lazy<IPackageApplicationsModel> appplications)
		{
			lazyApplications = appplications;
		}
	}
}
