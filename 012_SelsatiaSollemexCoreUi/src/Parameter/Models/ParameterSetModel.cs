/*
 * Holds the parameters of one named set in an observable collection and looks them up by Id. The
 * indexer scans the list and returns the first model whose Id matches, and ContainsKey builds on
 * the indexer. UpdateValues uses the same lookup to push new values into models that are already
 * present and never adds new ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
	public class ParameterSetModel : DeferredEventingObservableCollection<IParameterModel>, IParameterSetModel
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterSetModel));
		
		public ParameterSetModel(string key, IEnumerable<IParameterModel> models = null)
		{
			Key = key;

			if (models != null)
			{
				// Models are added one at a time through Add, in the order given.
				models.Foreach(Add);
			}
		}

		public string Key { get; }

		/// <summary>
		/// A null id returns null without any comparison; the lookup is linear, and duplicate Ids
		/// resolve to the earliest item.
		/// </summary>
		public IParameterModel this[string id] => id != null ? this.FirstOrDefault(parameterModel => parameterModel.Id == id) : null;
		
		public bool ContainsKey(string id) => this[id] != null;

		public void UpdateValues(IEnumerable<IParameterModel> itemsWithNewContent)
		{
			foreach (IParameterModel item in itemsWithNewContent)
			{
				IParameterModel existing = this[item.Id];
                
				if (existing != null)
				{
					// The value is passed as text, so the existing model's own SetValue converts
					// it; for example, a ParameterUIntModel turns '42' into 42.
					existing.SetValue<string>(item.ValueString);
				}
				else
				{
					Log.Debug($"Unable to find parameter '{item.Id}' in parameter set '{Key}' for updating.");
				}
			}
		}
	}
}
