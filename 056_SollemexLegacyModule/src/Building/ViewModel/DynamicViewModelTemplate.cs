/*
 * Wraps a dynamic template so that dynamic member reads and writes on this view model go straight
 * to it, and serializes that template under one key.
 */
using System;
using System.Dynamic;
using System.Runtime.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Sollemex.LegacyModule.Building.ViewModel
{
	[Serializable]
	public class DynamicViewModelTemplate : DynamicObject, IDynamicViewModelTemplate, IDragSource, ISerializable
	{
		private readonly IDynamicTemplate modelTemplate;

		protected DynamicViewModelTemplate(IDynamicTemplate modelTemplate)
		{
			this.modelTemplate = modelTemplate;
		}

		protected DynamicViewModelTemplate(SerializationInfo info, StreamingContext context)
		{
			// The key must match the one written in GetObjectData, or deserialization cannot find
			// the template.
			modelTemplate = (IDynamicTemplate) info.GetValue("ModelTemplate", typeof (Selsatia.Sollemex.Models.DynamicTemplate));
		}

		public dynamic ModelTemplate
		{
			get { return modelTemplate; }
		}

		/// <summary>
		/// The wrapped template's true or false decides whether the dynamic member access succeeds.
		/// </summary>
		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			return modelTemplate.TryGetMember(binder, out result);
		}

		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			return modelTemplate.TrySetMember(binder, value);
		}

		/// <summary>
		/// Overrides must still add the template under this key, because the serialization
		/// constructor reads it back.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ModelTemplate", ModelTemplate);
		}

		/// <summary>
		/// Returns the ViewModelTemplate of a transfer object built around this instance, not the
		/// transfer object itself.
		/// </summary>
		public ISerializable CreateTransferObject()
		{
			return new TemplateTransferObject((IDynamicViewModelTemplate) this).ViewModelTemplate;
		}
	}
}
