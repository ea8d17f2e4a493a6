/*
 * Reports two facts about the currently opened project: whether its building structure has no
 * typed elements, and whether any typed element in its tree has a subtype that can contain
 * devices. IsBuildingStructureEmpty is recomputed on each read. IsFinished changes only when
 * CheckIfFinished runs, which then raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Models.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Models.Project
{
	public class BuildingTileModel : IBuildingTileModel
	{
		private readonly ICurrentProjectProvider projectProvider;

		public BuildingTileModel (ICurrentProjectProvider projectProvider)
		{
			this.projectProvider = projectProvider;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Stays false until CheckIfFinished is first called.
		/// </summary>
		public bool IsFinished { get; private set; }
		public bool IsBuildingStructureEmpty
		{
			get
			{
				var model = (IDynamicModel)this.projectProvider.GetCurrentOpenedProject();
				return BuildingStructureEmpty (model);
			}
		}

		public void CheckIfFinished ()
		{
			var model = (IDynamicModel)this.projectProvider.GetCurrentOpenedProject();
			// A null project yields false through the helper's null check.
			this.IsFinished = IsTypedElementInCollectionThatCanContainDevices(model);
			OnPropertyChanged (nameof(IsFinished));
		}

		private static bool IsTypedElementInCollectionThatCanContainDevices (IServiceObject serviceObject)
		{
			var dynamicModel = serviceObject as IDynamicModel;
			if (dynamicModel == null)
			{
				return false;
			}

			var subtypeIsTypedElementThatCanContainDevices = TypeDescriptor.GetConverter (typeof (TypedElementSubTypeEnum));

			var typedElement = dynamicModel.GetMember ("Subtype");
			if (typedElement != null)
			{
				//Convert to TypedSubtype with the converter
				var typedSubtype = (TypedElementSubTypeEnum?)subtypeIsTypedElementThatCanContainDevices.ConvertFrom (typedElement);
				// A missing subtype, a null conversion, or a subtype that cannot contain devices
				// falls through to the children.
				if (typedSubtype.HasValue && typedSubtype.Value.CanContainDevices ())
				{
					return true;
				}
			}
			// Recurses depth-first through nested typed elements, and Any stops at the first match
			// at any depth.
			return ((IEnumerable<IServiceObject>)((IParent)dynamicModel).GetChildCollection (QualifiedName.TypedElements)).Any(IsTypedElementInCollectionThatCanContainDevices);
		}

		private bool BuildingStructureEmpty (IDynamicModel serviceObject)
		{
			var dynamicModel = serviceObject;
			// With no opened project the structure counts as empty.
			if (dynamicModel == null)
				return true;

			return !((IEnumerable<IServiceObject>)((IParent)dynamicModel).GetChildCollection (QualifiedName.TypedElements)).Any ();
		}

		private void OnPropertyChanged (string propertyName)
		{
			// The local copy means a handler removed after the null check cannot cause a null
			// invocation.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler (this, new PropertyChangedEventArgs (propertyName));
			}
		}
	}
}
