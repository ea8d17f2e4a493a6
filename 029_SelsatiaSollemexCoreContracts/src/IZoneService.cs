using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
	/// <summary>
	/// Queries zones and manages how zones are associated with locations and users.
	/// </summary>
	public interface IZoneService
	{
		/// <summary>
		/// Retrieves all the <typeparamref name="TZoneModel"/> which is defined from buildings, locations and devices as an observable collection.
		/// </summary>
		/// <typeparam name="TZoneModel"></typeparam>
		/// <returns></returns>
		IObservableCollection<TZoneModel> GetAllZones<TZoneModel>() where TZoneModel : class, IZoneModel;
		/// <summary>
		/// Returns one zone that matches the predicate. The class constraint allows a null result.
		/// </summary>
		TZoneModel GetZoneBy<TZoneModel>(
			System.Predicate<TZoneModel> predicate) where TZoneModel : class, IZoneModel;
		/// <summary>
		/// Returns every zone that matches the predicate, not only the first.
		/// </summary>
		System.Collections.Generic.IEnumerable<TZoneModel> GetZonesBy<TZoneModel>(System.Predicate<TZoneModel> predicate) where TZoneModel : class, IZoneModel;
		/// <summary>
		/// Changes the zone of the given locations. The history key groups the change in the
		/// history. The params array may be empty.
		/// </summary>
		void ChangeAssociatedZone(string historyKey, IZoneModel zone, params ILocationModel[] locations);
		/// <summary>
		/// Same change, but written to the given repository instead of a history key.
		/// </summary>
		void ChangeAssociatedZone(IRepository repository, IZoneModel zone, params ILocationModel[] locations);
		/// <summary>
		/// Recursive variant of the history key overload.
		/// </summary>
		void ChangeAssociatedZoneRecursive(string historyKey, IZoneModel zone, params ILocationModel[] locations);
		/// <summary>
		/// Determines the associated <typeparamref name="T"/> of the <paramref name="serviceObject"/>.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="serviceObject"></param>
		/// <param name="repo"></param>
		/// <returns></returns>
		IObservableCollection<T> GetAssociatedZones<T>(IServiceObject serviceObject, IRepository repo = null) where T : class, IEntityModel;

		/// <summary>
		/// Determines the associated <typeparamref name="T"/> location of the <paramref name="model"/>.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="model"></param>
		/// <returns></returns>
		IObservableCollection<T> GetAssociatedZonesByItsLocation<T>(IServiceObject model) where T : class, IEntityModel;

		/// <summary>
		/// Determines the associated <see cref="IZoneModel"/> of the <paramref name="model"/>.
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		IObservableCollection<IZoneModel> GetAssociatedZones(IUserModel model);

		/// <summary>
		/// Collection overload. The predicate overload below returns a single item or null.
		/// </summary>
		IObservableCollection<T> GetAssociatedZonesByName<T>(IServiceObject serviceObject, QualifiedName associationName, IRepository repo = null) where T : class, IEntityModel;
		/// <summary>
		/// Determines the first associated <typeparamref name="T"/>'s of the <paramref name="serviceObject"/> that meets the <paramref name="predicate"/>.
		/// <remarks>If nothing matches <see langword="null"/> is returned</remarks>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="serviceObject"></param>
		/// <param name="associationName"></param>
		/// <param name="predicate"></param>
		/// <returns></returns>
		T GetAssociatedZonesByName<T>(IServiceObject serviceObject, QualifiedName associationName, System.Predicate<T> predicate) where T : class, IEntityModel;
		/// <summary>
		/// Variant of ChangeAssociatedZone that takes sub types into account, with an explicit
		/// repository.
		/// </summary>
		void ChangeAssociatedZoneBySubType(IRepository repository, IZoneModel zone, params ILocationModel[] locations);

		/// <summary>
		/// Create the association between the specified information in the specified repository
		/// </summary>
		/// <param name="repository"></param>
		/// <param name="userModel"></param>
		/// <param name="zone"></param>
		void CreateAssociation(IRepository repository, IUserModel userModel, IZoneModel zone);

		/// <summary>
		/// Create the association between the specified information in the specified repository
		/// </summary>
		/// <param name="repository"></param>
		/// <param name="location"></param>
		/// <param name="zone"></param>
		void CreateAssociation(IRepository repository, ILocationModel location, IZoneModel zone);

		/// <summary>
		/// Writes changes of the given zone.
		/// </summary>
		void UpdateZone(IZoneModel zone);
		/// <summary>
		/// Counterpart of the user overload of CreateAssociation.
		/// </summary>
		void DeleteAssociation(IRepository repository, IUserModel userModel, IZoneModel zoneModel);
	}

	/// <summary>
	/// Optional extension of the zone service, called when locations are added.
	/// </summary>
	public interface IZoneServiceAddOn
	{
		/// <summary>
		/// Creates a default association for added locations.
		/// </summary>
		/// <param name="repository"></param>
		/// <param name="modelTemplate"></param>
		/// <param name="parent"></param>
		void CreateDefaultAssociation(IRepository repository, ILocationModel modelTemplate, ILocationModel parent);
	}
}
