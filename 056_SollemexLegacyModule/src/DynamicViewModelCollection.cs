#region Using

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

#endregion

namespace Sollemex.LegacyModule
{
	/// <summary>
	/// A collection of <see cref="IDynamicViewModel"/>s, which is bound to a <see cref="IDynamicModelCollection"/>
	/// </summary>
	/// <typeparam name="T">a collection of <see cref="IDynamicViewModel"/></typeparam>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix"), SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
	public class DynamicViewModelCollection<T> : ObservableCollection<T>, IDynamicViewModelCollection<T>, IWeakEventListener where T : IDynamicViewModel
	{
		#region Public Properties

		/// <summary>
		/// A new RelayCommand is returned on each get; the parameter must be an
		/// IDynamicViewModelTemplate or the cast throws.
		/// </summary>
		public ICommand CreateCommand
		{
			get
			{
				return new RelayCommand(param => CreateServiceObject((IDynamicViewModelTemplate) param));
			}
		}

		/// <summary>
		/// Gets the <see cref="IDynamicModelCollection"/>, the collection is bound to
		/// </summary>
		/// <value>The <see cref="IDynamicModelCollection"/>.</value>
		public IDynamicModelCollection Models
		{
			get
			{
				return models;
			}
		}

		/// <summary>
		/// Gets the <see cref="IDynamicModel"/> with its <see cref="IServiceObject"/>
		/// </summary>
		/// <value>the <see cref="IDynamicModel"/> with its <see cref="IServiceObject"/></value>
		/// <see cref="IServiceObject"/>
		/// <see cref="IDynamicModel"/>
		public T this[string id]
		{
			get
			{
				// Looks up by the string id and returns default(T) when no item matches; the first
				// match wins on duplicates.
				return this.FirstOrDefault(i => i.Id.Id == id);
			}
		}

		/// <summary>
		/// Gets the <see cref="IDynamicModel"/> with its <see cref="IServiceObject"/>
		/// </summary>
		/// <value>the <see cref="IDynamicModel"/> with its <see cref="IServiceObject"/></value>
		/// <see cref="IServiceObject"/>
		/// <see cref="IDynamicModel"/>
		T IDynamicViewModelCollection<T>.this[IIdObject id]
		{
			get
			{
				return this.FirstOrDefault(model => model.Id.Equals(id));
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicViewModelCollection&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="models">The <see cref="IDynamicModel"/>s this collection is bound to.</param>
		/// <param name="creator">The creator to create new ViewModels</param>
		/// <param name="deleter">The deleter in case a model gets deleted</param>
		/// <param name="filter">A filter. The collection will only contain <see cref="IDynamicModel"/>s which do fulfill it.</param>
		public DynamicViewModelCollection(IDynamicModelCollection models, Func<IDynamicModel, T> creator, Action<IDynamicModel> deleter, Action<IDynamicModel> duplicater, Predicate<IDynamicModel> filter = null) : base()
		{
			this.creator = creator;
			this.deleter = deleter;
			this.duplicater = duplicater;
			this.filter = filter;
			this.models = models;

			// Fills the collection from the models present now; later changes arrive through the
			// weak listener registered below.
			foreach(IDynamicModel model in models)
			{
				if(filter != null)
				{
					if(filter(model))
					{
						CreateInstance(model);
					}
				}
				else
				{
					CreateInstance(model);
				}
			}

			// Listening through the weak event manager lets this collection be collected while the
			// model collection lives on. The models must implement INotifyCollectionChanged or the
			// cast throws.
			CollectionChangedEventManager.AddListener((INotifyCollectionChanged) models, this);
		}

		#endregion

		#region IWeakEventListener Members

		/// <summary>
		/// Receives events from the centralized event manager.
		/// </summary>
		/// <param name="managerType">The type of the <see cref="T:System.Windows.WeakEventManager"/> calling this method.</param>
		/// <param name="sender">Object that originated the event.</param>
		/// <param name="e">Event data.</param>
		/// <returns>
		/// true if the listener handled the event; otherwise, false. If the listener returns false, the event manager delivers the event to any remaining listeners.
		/// </returns>
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Every event is treated as a collection change and reported handled, so other
			// listeners of this manager do not get it.
			DynamicModelsCollectionChanged(sender, e as NotifyCollectionChangedEventArgs);
			return true;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a new <see cref="IServiceObject"/>
		/// </summary>
		/// <param name="templateViewModel"><see cref="IDynamicViewModelTemplate"/> the new <see cref="IServiceObject"/> is based on</param>
		/// <see cref="IServiceObject"/>
		protected void CreateServiceObject(IDynamicViewModelTemplate templateViewModel)
		{
			CreateServiceObject((IDynamicTemplate) templateViewModel.ModelTemplate);
		}

		/// <summary>
		/// Updates the <see cref="IDynamicModelCollection"/>s collection with new <see cref="IServiceObject"/>s or deleted <see cref="IServiceObject"/>s
		/// </summary>
		/// <param name="sender">The <see cref="IDynamicModelCollection"/>updating its collection</param>
		/// <param name="e">Addtional informations about the collection changes</param>
		/// <see cref="IServiceObject"/>
		/// <see cref="IDynamicModelCollection"/>
		protected virtual void DynamicModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Move and Replace are ignored, so a replaced model leaves its old view model in place
			// and no new one is added.
			switch(e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach(IDynamicModel newItem in e.NewItems)
					{
						if(filter != null)
						{
							if(filter(newItem))
							{
								CreateInstance(newItem);
							}
						}
						else
						{
							CreateInstance(newItem);
						}
					}
					break;

				case NotifyCollectionChangedAction.Remove:
					foreach(IDynamicModel item in e.OldItems)
					{
						// The filter is run again on removal; a model whose filter result changed
						// since it was added is not removed here.
						if(filter != null)
						{
							if(filter(item))
							{
								RemoveViewModel(item);
							}
						}
						else
						{
							RemoveViewModel(item);
						}
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					// Reset clears all view models but does not rebuild them from the models that
					// remain.
					Clear();
					break;
			}
		}

		#endregion

		#region Protected

		/// <summary>
		/// Creates the <see cref="IServiceObject"/>
		/// </summary>
		/// <param name="template"><see cref="IDynamicTemplate"/> the new <see cref="IServiceObject"/> is based on</param>
		/// <returns>an <see cref="IServiceObject"/>  based on template</returns>
		/// <see cref="IServiceObject"/>
		protected IServiceObject CreateServiceObject(IDynamicTemplate template)
		{
			// Only asks the model collection to create the object; the view model appears when its
			// Add notification comes back.
			return models.Create(template);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Removes the view model.
		/// </summary>
		/// <param name="item">The item.</param>
		private void RemoveViewModel(IDynamicModel item)
		{
			// Matching is by string id. When nothing matches, Remove receives default(T) and
			// changes nothing.
			var toRemove = this.Items.FirstOrDefault(p => (p).Id.Id== item.Id.Id);
			Remove(toRemove);
		}

		/// <summary>
		/// Creates the instance.
		/// </summary>
		/// <param name="dynamicModel">The dynamic model.</param>
		private void CreateInstance(IDynamicModel dynamicModel)
		{
			// Deleter and Duplicater are set before Add, so listeners to CollectionChanged see a
			// fully wired view model.
			T tmp = creator(dynamicModel);
			tmp.Deleter = deleter;
			tmp.Duplicater = duplicater;
			Add(tmp);
		}

		#endregion

		#region Instance Variables

		private readonly Func<IDynamicModel, T> creator;
		private readonly Action<IDynamicModel> deleter;
		private readonly Action<IDynamicModel> duplicater;
		private readonly Predicate<IDynamicModel> filter;
		private readonly IDynamicModelCollection models;

		#endregion
	}
}
