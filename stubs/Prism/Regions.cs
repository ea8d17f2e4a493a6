// Stand-in for Prism's regions and navigation (Prism 6/7 "Prism.Regions"; compiled with OLD_PRISM as the old
// "Microsoft.Practices.Prism.Regions"). Written from the Sollemex callers: the region manager keeps the views
// registered to each region name and puts them into the region once it exists; navigation finds or creates
// the target view, activates it and tells the views through INavigationAware.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Practices.ServiceLocation;

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Regions
#else
namespace Prism.Regions
#endif
{
	using Behaviors;

	/// <summary>Orders the views of a region by this hint.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ViewSortHintAttribute : Attribute
	{
		public ViewSortHintAttribute(string hint)
		{
			Hint = hint;
		}

		public string Hint { get; }
	}

	/// <summary>A view (or its view model) that says whether it stays in the region once deactivated.</summary>
	public interface IRegionMemberLifetime
	{
		bool KeepAlive { get; }
	}

	/// <summary>A view (or its view model) that takes part in navigation.</summary>
	public interface INavigationAware
	{
		void OnNavigatedTo(NavigationContext navigationContext);

		bool IsNavigationTarget(NavigationContext navigationContext);

		void OnNavigatedFrom(NavigationContext navigationContext);
	}

	/// <summary>A navigation-aware view that may refuse to be navigated away from.</summary>
	public interface IConfirmNavigationRequest : INavigationAware
	{
		void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback);
	}

	/// <summary>The parameters of a navigation, taken from the query of the target and added by the caller.</summary>
	public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
	{
		private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

		public NavigationParameters()
		{
		}

		public NavigationParameters(string query)
		{
			if (string.IsNullOrWhiteSpace(query)) return;
			foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var index = pair.IndexOf('=');
				var key = Uri.UnescapeDataString(index < 0 ? pair : pair.Substring(0, index));
				var value = index < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(index + 1).Replace('+', ' '));
				Add(key, value);
			}
		}

		public object this[string key] => entries.FirstOrDefault(e => string.Equals(e.Key, key, StringComparison.Ordinal)).Value;

		public int Count => entries.Count;

		public IEnumerable<string> Keys => entries.Select(e => e.Key);

		public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

		public bool ContainsKey(string key) => entries.Any(e => e.Key == key);

		public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default(T);

		public bool TryGetValue<T>(string key, out T value)
		{
			foreach (var entry in entries.Where(e => e.Key == key))
			{
				if (entry.Value is T typed)
				{
					value = typed;
					return true;
				}
				if (entry.Value is string text && typeof(IConvertible).IsAssignableFrom(typeof(T)))
				{
					value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.CurrentCulture);
					return true;
				}
			}
			value = default(T);
			return false;
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public override string ToString()
		{
			if (entries.Count == 0) return string.Empty;
			return "?" + string.Join("&", entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value?.ToString() ?? string.Empty)));
		}
	}

	/// <summary>What a navigation is about: the region's navigation service, the target and its parameters.</summary>
	public class NavigationContext
	{
		public NavigationContext(IRegionNavigationService navigationService, Uri uri) : this(navigationService, uri, null)
		{
		}

		public NavigationContext(IRegionNavigationService navigationService, Uri uri, NavigationParameters navigationParameters)
		{
			NavigationService = navigationService;
			Uri = uri;
			Parameters = uri != null ? new NavigationParameters(GetQuery(uri)) : new NavigationParameters();
			if (navigationParameters != null)
			{
				foreach (var parameter in navigationParameters) Parameters.Add(parameter.Key, parameter.Value);
			}
		}

		public IRegionNavigationService NavigationService { get; }

		public Uri Uri { get; }

		public NavigationParameters Parameters { get; }

		internal static string GetQuery(Uri uri)
		{
			var text = uri.IsAbsoluteUri ? uri.Query : uri.OriginalString;
			var index = text.IndexOf('?');
			return index < 0 ? string.Empty : text.Substring(index + 1);
		}

		internal static string GetTargetName(Uri uri)
		{
			var text = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
			var index = text.IndexOf('?');
			if (index >= 0) text = text.Substring(0, index);
			return text.Trim('/');
		}
	}

	/// <summary>The outcome of a navigation: true, false (refused) or an error.</summary>
	public class NavigationResult
	{
		public NavigationResult(NavigationContext context, bool? result)
		{
			Context = context;
			Result = result;
		}

		public NavigationResult(NavigationContext context, Exception error)
		{
			Context = context;
			Error = error;
			Result = false;
		}

		public Exception Error { get; }

		public NavigationContext Context { get; }

		public bool? Result { get; }
	}

	/// <summary>The views of a region, as a notifying read-only list.</summary>
	public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
	{
		bool Contains(object value);
	}

	internal sealed class ViewsCollection : ReadOnlyObservableCollection<object>, IViewsCollection
	{
		public ViewsCollection(ObservableCollection<object> list) : base(list)
		{
		}
	}

	public interface IRegion : INotifyPropertyChanged
	{
		string Name { get; set; }

		IViewsCollection Views { get; }

		IViewsCollection ActiveViews { get; }

		object Context { get; set; }

		IRegionManager RegionManager { get; set; }

		IRegionBehaviorCollection Behaviors { get; }

		IRegionNavigationService NavigationService { get; set; }

		IRegionManager Add(object view);

		IRegionManager Add(object view, string viewName);

		IRegionManager Add(object view, string viewName, bool createRegionManagerScope);

		void Remove(object view);

		void RemoveAll();

		void Activate(object view);

		void Deactivate(object view);

		object GetView(string viewName);

		void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback);

		void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
	}

	/// <summary>A region: holds its views, in view sort hint order, and which of them are active.</summary>
	public class Region : IRegion
	{
		private readonly ObservableCollection<object> views = new ObservableCollection<object>();
		private readonly ObservableCollection<object> activeViews = new ObservableCollection<object>();
		private readonly Dictionary<object, string> viewNames = new Dictionary<object, string>();
		private string name;
		private object context;
		private IRegionNavigationService navigationService;

		public Region()
		{
			Views = new ViewsCollection(views);
			ActiveViews = new ViewsCollection(activeViews);
			Behaviors = new RegionBehaviorCollection(this);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name
		{
			get => name;
			set
			{
				if (name != null && name != value) throw new InvalidOperationException($"The region name cannot be changed once set; it is {name}.");
				name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		public IViewsCollection Views { get; }

		public IViewsCollection ActiveViews { get; }

		public object Context
		{
			get => context;
			set
			{
				context = value;
				OnPropertyChanged(nameof(Context));
			}
		}

		public IRegionManager RegionManager { get; set; }

		public IRegionBehaviorCollection Behaviors { get; }

		public IRegionNavigationService NavigationService
		{
			get
			{
				if (navigationService == null)
				{
					navigationService = ServiceLocator.IsLocationProviderSet
						? ServiceLocator.Current.GetInstance<IRegionNavigationService>()
						: new RegionNavigationService(new RegionNavigationContentLoader());
					navigationService.Region = this;
				}
				return navigationService;
			}
			set => navigationService = value;
		}

		public IRegionManager Add(object view) => Add(view, null, false);

		public IRegionManager Add(object view, string viewName) => Add(view, viewName, false);

		public virtual IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
		{
			if (view == null) throw new ArgumentNullException(nameof(view));
			if (views.Contains(view)) throw new InvalidOperationException("The view already exists in the region.");
			if (viewName != null)
			{
				if (viewNames.ContainsValue(viewName)) throw new InvalidOperationException($"A view with the name {viewName} already exists in the region.");
				viewNames[view] = viewName;
			}
			var manager = createRegionManagerScope ? RegionManager?.CreateRegionManager() : RegionManager;
			if (view is DependencyObject element && manager != null && Regions.RegionManager.GetRegionManager(element) == null)
			{
				Regions.RegionManager.SetRegionManager(element, manager);
			}
			views.Insert(SortedIndex(view), view);
			return manager;
		}

		public virtual void Remove(object view)
		{
			if (!views.Contains(view)) throw new ArgumentException("The region does not contain the specified view.", nameof(view));
			activeViews.Remove(view);
			views.Remove(view);
			viewNames.Remove(view);
		}

		public void RemoveAll()
		{
			foreach (var view in views.ToList()) Remove(view);
		}

		public virtual void Activate(object view)
		{
			if (!views.Contains(view)) throw new ArgumentException("The region does not contain the specified view.", nameof(view));
			if (!activeViews.Contains(view)) activeViews.Add(view);
		}

		public virtual void Deactivate(object view)
		{
			if (!activeViews.Remove(view)) return;
			// A view or view model that does not want to be kept alive leaves the region once deactivated.
			if (KeepAlive(view) == false && views.Contains(view)) Remove(view);
		}

		public object GetView(string viewName) => viewNames.FirstOrDefault(p => p.Value == viewName).Key;

		public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback) => RequestNavigate(target, navigationCallback, null);

		public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
		{
			NavigationService.RequestNavigate(target, navigationCallback, navigationParameters);
		}

		protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		private static bool? KeepAlive(object view)
		{
			if (view is IRegionMemberLifetime lifetime) return lifetime.KeepAlive;
			return ((view as FrameworkElement)?.DataContext as IRegionMemberLifetime)?.KeepAlive;
		}

		private int SortedIndex(object view)
		{
			var hint = SortHint(view);
			if (hint == null) return views.Count;
			for (var i = 0; i < views.Count; i++)
			{
				var other = SortHint(views[i]);
				if (other != null && string.Compare(other, hint, StringComparison.Ordinal) > 0) return i;
			}
			return views.Count;
		}

		private static string SortHint(object view) => view.GetType().GetCustomAttribute<ViewSortHintAttribute>(true)?.Hint;
	}

	/// <summary>A region with at most one active view; activating one deactivates the other.</summary>
	public class SingleActiveRegion : Region
	{
		public override void Activate(object view)
		{
			foreach (var active in ActiveViews.ToList().Where(v => v != view)) Deactivate(active);
			base.Activate(view);
		}
	}

	/// <summary>A region whose views are all active.</summary>
	public class AllActiveRegion : Region
	{
		public override IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
		{
			var manager = base.Add(view, viewName, createRegionManagerScope);
			Activate(view);
			return manager;
		}

		public override void Deactivate(object view)
		{
			throw new InvalidOperationException("Deactivation is not possible in this type of region.");
		}
	}

	public interface IRegionCollection : IEnumerable<IRegion>, INotifyCollectionChanged
	{
		IRegion this[string regionName] { get; }

		void Add(IRegion region);

		bool Remove(string regionName);

		bool ContainsRegionWithName(string regionName);

		void Add(string regionName, IRegion region);
	}

	public interface IRegionManager
	{
		IRegionCollection Regions { get; }

		IRegionManager CreateRegionManager();

		IRegionManager AddToRegion(string regionName, object view);

		IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

		IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);

		void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback);

		void RequestNavigate(string regionName, Uri source);

		void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback);

		void RequestNavigate(string regionName, string source);

		void RequestNavigate(string regionName, Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);

		void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);

		void RequestNavigate(string regionName, Uri target, NavigationParameters navigationParameters);

		void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters);
	}

	/// <summary>The views registered to region names, created when the region appears.</summary>
	public interface IRegionViewRegistry
	{
		event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

		IEnumerable<object> GetContents(string regionName);

		void RegisterViewWithRegion(string regionName, Type viewType);

		void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
	}

	public class ViewRegisteredEventArgs : EventArgs
	{
		public ViewRegisteredEventArgs(string regionName, Func<object> getViewDelegate)
		{
			RegionName = regionName;
			GetView = getViewDelegate;
		}

		public string RegionName { get; }

		public Func<object> GetView { get; }
	}

	public class RegionViewRegistry : IRegionViewRegistry
	{
		private readonly IServiceLocator locator;
		private readonly List<KeyValuePair<string, Func<object>>> registrations = new List<KeyValuePair<string, Func<object>>>();

		public RegionViewRegistry(IServiceLocator locator)
		{
			this.locator = locator;
		}

		public event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

		public IEnumerable<object> GetContents(string regionName)
		{
			return registrations.Where(r => r.Key == regionName).Select(r => r.Value()).ToList();
		}

		public void RegisterViewWithRegion(string regionName, Type viewType)
		{
			RegisterViewWithRegion(regionName, () => locator.GetInstance(viewType));
		}

		public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
		{
			registrations.Add(new KeyValuePair<string, Func<object>>(regionName, getContentDelegate));
			ContentRegistered?.Invoke(this, new ViewRegisteredEventArgs(regionName, getContentDelegate));
		}
	}

	/// <summary>
	/// Keeps the regions of a scope. Regions are created from the RegionName attached property; views
	/// registered with a region name are added when the region is added, or at once when it exists.
	/// </summary>
	public class RegionManager : IRegionManager
	{
		public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
			"RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

		public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
			"RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

		public static readonly DependencyProperty RegionContextProperty = DependencyProperty.RegisterAttached(
			"RegionContext", typeof(object), typeof(RegionManager), new PropertyMetadata(null));

		private readonly IRegionViewRegistry registry;
		private readonly RegionCollection regions;

		public RegionManager() : this(ServiceLocator.IsLocationProviderSet ? ServiceLocator.Current.GetInstance<IRegionViewRegistry>() : null)
		{
		}

		public RegionManager(IRegionViewRegistry regionViewRegistry)
		{
			registry = regionViewRegistry;
			regions = new RegionCollection(this);
			if (registry != null) registry.ContentRegistered += OnContentRegistered;
		}

		public IRegionCollection Regions => regions;

		public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

		public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

		public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

		public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

		public static object GetRegionContext(DependencyObject target) => target.GetValue(RegionContextProperty);

		public static void SetRegionContext(DependencyObject target, object value) => target.SetValue(RegionContextProperty, value);

		/// <summary>Creates the regions of the hosts whose manager could not be found when their name was set.</summary>
		public static void UpdateRegions()
		{
			foreach (var host in PendingHosts.ToList())
			{
				if (TryCreateRegion(host)) PendingHosts.Remove(host);
			}
		}

		private static readonly List<DependencyObject> PendingHosts = new List<DependencyObject>();

		private static void OnRegionNameChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
		{
			if (DesignerProperties.GetIsInDesignMode(host) || e.NewValue == null) return;
			if (!TryCreateRegion(host))
			{
				PendingHosts.Add(host);
				if (host is FrameworkElement element)
				{
					element.Loaded += (s, a) => UpdateRegions();
				}
			}
		}

		/// <summary>Adapts the host to a region and adds it to the nearest region manager (or the program's one).</summary>
		private static bool TryCreateRegion(DependencyObject host)
		{
			var manager = FindRegionManager(host);
			if (manager == null || !ServiceLocator.IsLocationProviderSet) return false;
			var name = GetRegionName(host);
			var adapter = ServiceLocator.Current.GetInstance<RegionAdapterMappings>().GetMapping(host.GetType());
			var region = adapter.Initialize(host, name);
			if (manager.Regions.ContainsRegionWithName(name)) manager.Regions.Remove(name);
			manager.Regions.Add(region);
			return true;
		}

		private static IRegionManager FindRegionManager(DependencyObject host)
		{
			for (var current = host; current != null; current = LogicalTreeHelper.GetParent(current) ?? (current is System.Windows.Media.Visual || current is System.Windows.Media.Media3D.Visual3D ? System.Windows.Media.VisualTreeHelper.GetParent(current) : null))
			{
				var manager = GetRegionManager(current);
				if (manager != null) return manager;
			}
			return ServiceLocator.IsLocationProviderSet ? ServiceLocator.Current.GetInstance<IRegionManager>() : null;
		}

		public IRegionManager CreateRegionManager() => new RegionManager(registry);

		public IRegionManager AddToRegion(string regionName, object view)
		{
			if (!Regions.ContainsRegionWithName(regionName)) throw new ArgumentException($"The region {regionName} was not found.", nameof(regionName));
			return Regions[regionName].Add(view);
		}

		public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
		{
			ViewRegistry.RegisterViewWithRegion(regionName, viewType);
			return this;
		}

		public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
		{
			ViewRegistry.RegisterViewWithRegion(regionName, getContentDelegate);
			return this;
		}

		public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback) => RequestNavigate(regionName, source, navigationCallback, null);

		public void RequestNavigate(string regionName, Uri source) => RequestNavigate(regionName, source, nr => { }, null);

		public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback) => RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute), navigationCallback, null);

		public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute), nr => { }, null);

		public void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters) => RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);

		public void RequestNavigate(string regionName, Uri target, NavigationParameters navigationParameters) => RequestNavigate(regionName, target, nr => { }, navigationParameters);

		public void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters) => RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), nr => { }, navigationParameters);

		public void RequestNavigate(string regionName, Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
		{
			if (navigationCallback == null) throw new ArgumentNullException(nameof(navigationCallback));
			if (Regions.ContainsRegionWithName(regionName))
			{
				Regions[regionName].RequestNavigate(target, navigationCallback, navigationParameters);
			}
			else
			{
				navigationCallback(new NavigationResult(new NavigationContext(null, target, navigationParameters), false));
			}
		}

		private IRegionViewRegistry ViewRegistry => registry ?? throw new InvalidOperationException("The region manager has no view registry.");

		private void OnContentRegistered(object sender, ViewRegisteredEventArgs e)
		{
			if (Regions.ContainsRegionWithName(e.RegionName)) AddView(Regions[e.RegionName], e.GetView());
		}

		internal void OnRegionAdded(IRegion region)
		{
			region.RegionManager = this;
			if (registry == null) return;
			foreach (var view in registry.GetContents(region.Name)) AddView(region, view);
		}

		private static void AddView(IRegion region, object view)
		{
			if (!region.Views.Contains(view)) region.Add(view);
		}

		private sealed class RegionCollection : IRegionCollection
		{
			private readonly RegionManager owner;
			private readonly List<IRegion> items = new List<IRegion>();

			public RegionCollection(RegionManager owner)
			{
				this.owner = owner;
			}

			public event NotifyCollectionChangedEventHandler CollectionChanged;

			public IRegion this[string regionName] => items.FirstOrDefault(r => r.Name == regionName)
				?? throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");

			public void Add(IRegion region)
			{
				if (region.Name == null) throw new InvalidOperationException("The region has no name.");
				if (ContainsRegionWithName(region.Name)) throw new ArgumentException($"Region with the given name is already registered: {region.Name}");
				items.Add(region);
				owner.OnRegionAdded(region);
				CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, region));
			}

			public void Add(string regionName, IRegion region)
			{
				if (region.Name == null) region.Name = regionName;
				Add(region);
			}

			public bool Remove(string regionName)
			{
				var region = items.FirstOrDefault(r => r.Name == regionName);
				if (region == null) return false;
				items.Remove(region);
				region.RegionManager = null;
				CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, region));
				return true;
			}

			public bool ContainsRegionWithName(string regionName) => items.Any(r => r.Name == regionName);

			public IEnumerator<IRegion> GetEnumerator() => items.ToList().GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		}
	}

	/// <summary>Finds the view a navigation goes to, or creates it from the container by its name.</summary>
	public interface IRegionNavigationContentLoader
	{
		object LoadContent(IRegion region, NavigationContext navigationContext);
	}

	public class RegionNavigationContentLoader : IRegionNavigationContentLoader
	{
		// The name each view was created under, for views whose type name differs from it.
		private readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, string> contracts = new System.Runtime.CompilerServices.ConditionalWeakTable<object, string>();

		public object LoadContent(IRegion region, NavigationContext navigationContext)
		{
			var target = NavigationContext.GetTargetName(navigationContext.Uri);
			var view = region.Views.FirstOrDefault(v => IsTarget(v, target, navigationContext));
			if (view != null) return view;
			view = ServiceLocator.Current.GetInstance<object>(target);
			contracts.Add(view, target);
			region.Add(view);
			return view;
		}

		/// <summary>A view made for the target name that, when navigation-aware, accepts the navigation.</summary>
		private bool IsTarget(object view, string target, NavigationContext context)
		{
			var named = view.GetType().Name == target || view.GetType().FullName == target || (contracts.TryGetValue(view, out var contract) && contract == target);
			if (!named) return false;
			var aware = view as INavigationAware ?? (view as FrameworkElement)?.DataContext as INavigationAware;
			return aware == null || aware.IsNavigationTarget(context);
		}
	}

	public interface IRegionNavigationService
	{
		IRegion Region { get; set; }

		event EventHandler<RegionNavigationEventArgs> Navigated;

		void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback);

		void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
	}

	public class RegionNavigationEventArgs : EventArgs
	{
		public RegionNavigationEventArgs(NavigationContext navigationContext)
		{
			NavigationContext = navigationContext;
		}

		public NavigationContext NavigationContext { get; }

		public Uri Uri => NavigationContext.Uri;
	}

	/// <summary>Navigates a region: asks the active views, loads the target, activates it and tells the views.</summary>
	public class RegionNavigationService : IRegionNavigationService
	{
		private readonly IRegionNavigationContentLoader contentLoader;

		public RegionNavigationService(IRegionNavigationContentLoader regionNavigationContentLoader)
		{
			contentLoader = regionNavigationContentLoader;
		}

		public IRegion Region { get; set; }

		public event EventHandler<RegionNavigationEventArgs> Navigated;

		public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback) => RequestNavigate(target, navigationCallback, null);

		public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
		{
			if (navigationCallback == null) throw new ArgumentNullException(nameof(navigationCallback));
			var context = new NavigationContext(this, target, navigationParameters);
			try
			{
				ConfirmActiveViews(Region.ActiveViews.ToList(), context, confirmed =>
				{
					if (!confirmed)
					{
						navigationCallback(new NavigationResult(context, false));
						return;
					}
					try
					{
						var view = contentLoader.LoadContent(Region, context);
						foreach (var active in Region.ActiveViews.ToList()) Notify(active, a => a.OnNavigatedFrom(context));
						Region.Activate(view);
						Notify(view, a => a.OnNavigatedTo(context));
						Navigated?.Invoke(this, new RegionNavigationEventArgs(context));
						navigationCallback(new NavigationResult(context, true));
					}
					catch (Exception ex)
					{
						navigationCallback(new NavigationResult(context, ex));
					}
				});
			}
			catch (Exception ex)
			{
				navigationCallback(new NavigationResult(context, ex));
			}
		}

		private static void ConfirmActiveViews(IList<object> views, NavigationContext context, Action<bool> done, int index = 0)
		{
			if (index >= views.Count)
			{
				done(true);
				return;
			}
			var view = views[index];
			var confirmer = view as IConfirmNavigationRequest ?? (view as FrameworkElement)?.DataContext as IConfirmNavigationRequest;
			if (confirmer == null)
			{
				ConfirmActiveViews(views, context, done, index + 1);
				return;
			}
			confirmer.ConfirmNavigationRequest(context, ok =>
			{
				if (ok) ConfirmActiveViews(views, context, done, index + 1);
				else done(false);
			});
		}

		/// <summary>Calls the view and, when it differs, its data context.</summary>
		private static void Notify(object view, Action<INavigationAware> call)
		{
			if (view is INavigationAware aware) call(aware);
			if ((view as FrameworkElement)?.DataContext is INavigationAware model && !ReferenceEquals(model, view)) call(model);
		}
	}

	/// <summary>Turns a host control into a region.</summary>
	public interface IRegionAdapter
	{
		IRegion Initialize(object regionTarget, string regionName);
	}

	/// <summary>Which adapter turns which control type into a region.</summary>
	public class RegionAdapterMappings
	{
		private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

		public void RegisterMapping(Type controlType, IRegionAdapter adapter)
		{
			if (controlType == null) throw new ArgumentNullException(nameof(controlType));
			if (adapter == null) throw new ArgumentNullException(nameof(adapter));
			if (mappings.ContainsKey(controlType)) throw new InvalidOperationException($"Mapping with the given type is already registered: {controlType}");
			mappings.Add(controlType, adapter);
		}

		public IRegionAdapter GetMapping(Type controlType)
		{
			for (var type = controlType; type != null; type = type.BaseType)
			{
				if (mappings.TryGetValue(type, out var adapter)) return adapter;
			}
			throw new KeyNotFoundException($"No region adapter is registered for type {controlType}.");
		}
	}

	public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
	{
		protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
		{
			RegionBehaviorFactory = regionBehaviorFactory;
		}

		public IRegionBehaviorFactory RegionBehaviorFactory { get; set; }

		public IRegion Initialize(object regionTarget, string regionName)
		{
			var target = regionTarget as T ?? throw new InvalidOperationException($"The adapter for {typeof(T).Name} cannot adapt {regionTarget?.GetType().Name}.");
			var region = CreateRegion();
			region.Name = regionName;
			Adapt(region, target);
			AttachBehaviors(region, target);
			return region;
		}

		/// <summary>Adds the behaviors of the behavior factory; host-aware ones get the host control.</summary>
		protected virtual void AttachBehaviors(IRegion region, T regionTarget)
		{
			if (RegionBehaviorFactory == null) return;
			foreach (var key in RegionBehaviorFactory)
			{
				if (region.Behaviors.ContainsKey(key)) continue;
				var behavior = RegionBehaviorFactory.CreateFromKey(key);
				if (behavior is IHostAwareRegionBehavior hostAware) hostAware.HostControl = regionTarget as DependencyObject;
				region.Behaviors.Add(key, behavior);
			}
		}

		protected abstract void Adapt(IRegion region, T regionTarget);

		protected abstract IRegion CreateRegion();
	}

	/// <summary>A content control shows the single active view of its region.</summary>
	public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
	{
		public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
		{
		}

		protected override void Adapt(IRegion region, ContentControl regionTarget)
		{
			if (regionTarget.Content != null || BindingOperations(regionTarget)) throw new InvalidOperationException("ContentControl's Content property is not empty. This control is being associated with a region, but the control is already bound to something else.");
			region.ActiveViews.CollectionChanged += (s, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
			region.Views.CollectionChanged += (s, e) =>
			{
				if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any()) region.Activate(e.NewItems[0]);
			};
		}

		private static bool BindingOperations(ContentControl control) => System.Windows.Data.BindingOperations.GetBinding(control, ContentControl.ContentProperty) != null;

		protected override IRegion CreateRegion() => new SingleActiveRegion();
	}

	/// <summary>An items control lists all the views of its region.</summary>
	public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
	{
		public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
		{
		}

		protected override void Adapt(IRegion region, ItemsControl regionTarget)
		{
			if (regionTarget.Items.Count > 0) throw new InvalidOperationException("ItemsControl's ItemsSource property is not empty.");
			regionTarget.ItemsSource = region.Views;
		}

		protected override IRegion CreateRegion() => new AllActiveRegion();
	}

	/// <summary>A selector lists the views of its region and keeps the selection and the active view together.</summary>
	public class SelectorRegionAdapter : RegionAdapterBase<Selector>
	{
		public SelectorRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
		{
		}

		protected override void Adapt(IRegion region, Selector regionTarget)
		{
			regionTarget.ItemsSource = region.Views;
			regionTarget.SelectionChanged += (s, e) =>
			{
				foreach (var item in e.RemovedItems) if (region.ActiveViews.Contains(item)) region.Deactivate(item);
				foreach (var item in e.AddedItems) if (region.Views.Contains(item)) region.Activate(item);
			};
			region.ActiveViews.CollectionChanged += (s, e) =>
			{
				if (e.NewItems != null && e.NewItems.Count > 0) regionTarget.SelectedItem = e.NewItems[0];
			};
		}

		protected override IRegion CreateRegion() => new Region();
	}

	/// <summary>A behavior that a region runs once attached.</summary>
	public interface IRegionBehavior
	{
		IRegion Region { get; set; }

		void Attach();
	}

	public abstract class RegionBehavior : IRegionBehavior
	{
		private IRegion region;

		public IRegion Region
		{
			get => region;
			set
			{
				if (IsAttached) throw new InvalidOperationException("The Region property cannot be set after the behavior is attached.");
				region = value;
			}
		}

		public bool IsAttached { get; private set; }

		public void Attach()
		{
			if (region == null) throw new InvalidOperationException("The Region property must be set before Attach can be called.");
			IsAttached = true;
			OnAttach();
		}

		protected abstract void OnAttach();
	}

	public interface IRegionBehaviorCollection : IEnumerable<KeyValuePair<string, IRegionBehavior>>
	{
		IRegionBehavior this[string key] { get; }

		void Add(string key, IRegionBehavior regionBehavior);

		bool ContainsKey(string key);
	}

	/// <summary>The behaviors of one region, attached as they are added.</summary>
	public class RegionBehaviorCollection : IRegionBehaviorCollection
	{
		private readonly IRegion region;
		private readonly Dictionary<string, IRegionBehavior> behaviors = new Dictionary<string, IRegionBehavior>();

		public RegionBehaviorCollection(IRegion region)
		{
			this.region = region;
		}

		public IRegionBehavior this[string key] => behaviors[key];

		public void Add(string key, IRegionBehavior regionBehavior)
		{
			if (key == null) throw new ArgumentNullException(nameof(key));
			if (regionBehavior == null) throw new ArgumentNullException(nameof(regionBehavior));
			if (behaviors.ContainsKey(key)) throw new ArgumentException("Could not add duplicate behavior with same key.", nameof(key));
			behaviors.Add(key, regionBehavior);
			regionBehavior.Region = region;
			regionBehavior.Attach();
		}

		public bool ContainsKey(string key) => behaviors.ContainsKey(key);

		public IEnumerator<KeyValuePair<string, IRegionBehavior>> GetEnumerator() => behaviors.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>The behaviors every new region gets, by key.</summary>
	public interface IRegionBehaviorFactory : IEnumerable<string>
	{
		void AddIfMissing(string behaviorKey, Type behaviorType);

		bool ContainsKey(string behaviorKey);

		IRegionBehavior CreateFromKey(string key);
	}

	public class RegionBehaviorFactory : IRegionBehaviorFactory
	{
		private readonly IServiceLocator serviceLocator;
		private readonly Dictionary<string, Type> registeredBehaviors = new Dictionary<string, Type>();

		public RegionBehaviorFactory(IServiceLocator serviceLocator)
		{
			this.serviceLocator = serviceLocator;
		}

		public void AddIfMissing(string behaviorKey, Type behaviorType)
		{
			if (!typeof(IRegionBehavior).IsAssignableFrom(behaviorType)) throw new ArgumentException($"{behaviorType} does not implement IRegionBehavior.", nameof(behaviorType));
			if (!registeredBehaviors.ContainsKey(behaviorKey)) registeredBehaviors.Add(behaviorKey, behaviorType);
		}

		public bool ContainsKey(string behaviorKey) => registeredBehaviors.ContainsKey(behaviorKey);

		public IRegionBehavior CreateFromKey(string key)
		{
			if (!registeredBehaviors.TryGetValue(key, out var type)) throw new ArgumentException($"No behavior is registered with the key {key}.", nameof(key));
			return (IRegionBehavior)serviceLocator.GetInstance(type);
		}

		public IEnumerator<string> GetEnumerator() => registeredBehaviors.Keys.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Regions.Behaviors
#else
namespace Prism.Regions.Behaviors
#endif
{
	/// <summary>A region behavior that needs the control hosting the region.</summary>
	public interface IHostAwareRegionBehavior : IRegionBehavior
	{
		DependencyObject HostControl { get; set; }
	}
}
