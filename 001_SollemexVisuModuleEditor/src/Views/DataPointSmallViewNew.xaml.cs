/*
 * Lets the user pick data points from a grouped grid and pass them on. When the DataContext
 * becomes a DataPointSmallVievModel, the view keeps it in viewModelList, fills GroupedRadGrid from
 * its DataPointList grouped by GroupType, and listens to its PropertyChanged so it can move focus
 * to the grid. The Apply button, wired to OnApply in the generated part, sends the view model's
 * selected data points through the DataPointSelected command. The registered dependency properties
 * expose settings with defaults that markup or hosting code can bind.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.ViewModel;
using Autofac;

namespace Sollemex.VisuModule.Editor.Views
{
	public partial class DataPointSmallViewNew : UserControl
	{
		/// <summary>
		/// Defaults to true, as do IsSelectionPersistent and IsScrollBehaviorEnabled; IsInPopup
		/// defaults to false.
		/// </summary>
		public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.Register("IsDragSource", typeof(bool), typeof(DataPointSmallViewNew), new PropertyMetadata(true));

		public static readonly DependencyProperty IsSelectionPersistentProperty = DependencyProperty.Register("IsSelectionPersistent", typeof(bool), typeof(DataPointSmallViewNew), new PropertyMetadata(true));

		/// <summary>
		/// LifetimeScope, RegionName, CancelCommand and ViewModelName all start as null until
		/// something sets or binds them.
		/// </summary>
		public static readonly DependencyProperty LifetimeScopeProperty = DependencyProperty.Register("LifetimeScope", typeof(ILifetimeScope), typeof(DataPointSmallViewNew), new PropertyMetadata(null));

		public static readonly DependencyProperty RegionNameProperty = DependencyProperty.Register("RegionName", typeof(string), typeof(DataPointSmallViewNew), new PropertyMetadata(null));

		/// <summary>
		/// Starts as Extended, which lets the user select more than one row.
		/// </summary>
		public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(DataPointSmallViewNew), new PropertyMetadata(SelectionMode.Extended));

		public static readonly DependencyProperty IsInPopupProperty = DependencyProperty.Register("IsInPopup", typeof(bool), typeof(DataPointSmallViewNew), new PropertyMetadata(false));

		public static readonly DependencyProperty IsScrollBehaviorEnabledProperty = DependencyProperty.Register("IsScrollBehaviorEnabled", typeof(bool), typeof(DataPointSmallViewNew), new PropertyMetadata(true));

		public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(DataPointSmallViewNew), new PropertyMetadata(null));

		public static readonly DependencyProperty ViewModelNameProperty = DependencyProperty.Register("ViewModelName", typeof(string), typeof(DataPointSmallViewNew), new PropertyMetadata(null));

		/// <summary>
		/// Holds the last view model accepted by the DataContext handler. OnApply reads its
		/// SelectedDatapoints, so it has to be set before Apply is clicked.
		/// </summary>
		private ViewModels.DataPointSmallVievModel viewModelList;

		public DataPointSmallViewNew()
		{
			// The handler is subscribed before InitializeComponent, so a DataContext that arrives
			// while the XAML loads is also handled.
			this.DataContextChanged += this.DataPointSmallViewNewDataContextChanged;
			this.InitializeComponent();
		}

		public ICommand CancelCommand
		{
			get
			{
				return (ICommand)this.GetValue(CancelCommandProperty);
			}

			set
			{
				this.SetValue(CancelCommandProperty, value);
			}
		}

		public bool IsScrollBehaviorEnabled
		{
			get
			{
				return (bool)this.GetValue(IsScrollBehaviorEnabledProperty);
			}

			set
			{
				this.SetValue(IsScrollBehaviorEnabledProperty, value);
			}
		}

		public bool IsDragSource
		{
			get
			{
				return (bool)this.GetValue(IsDragSourceProperty);
			}

			set
			{
				this.SetValue(IsDragSourceProperty, value);
			}
		}

		public bool IsInPopup
		{
			get
			{
				return (bool)this.GetValue(IsInPopupProperty);
			}

			set
			{
				this.SetValue(IsInPopupProperty, value);
			}
		}

		public bool IsSelectionPersistent
		{
			get
			{
				return (bool)this.GetValue(IsSelectionPersistentProperty);
			}

			set
			{
				this.SetValue(IsSelectionPersistentProperty, value);
			}
		}

		public ILifetimeScope LifetimeScope
		{
			get
			{
				return (ILifetimeScope)this.GetValue(LifetimeScopeProperty);
			}

			set
			{
				this.SetValue(LifetimeScopeProperty, value);
			}
		}

		public string RegionName
		{
			get
			{
				return (string)this.GetValue(RegionNameProperty);
			}

			set
			{
				this.SetValue(RegionNameProperty, value);
			}
		}

		public SelectionMode SelectionMode
		{
			get
			{
				return (SelectionMode)this.GetValue(SelectionModeProperty);
			}

			set
			{
				this.SetValue(SelectionModeProperty, value);
			}
		}

		public string ViewModelName
		{
			get
			{
				return (string)this.GetValue(ViewModelNameProperty);
			}

			set
			{
				this.SetValue(ViewModelNameProperty, value);
			}
		}

		/// <summary>
		/// A null DataContext leaves viewModelList unchanged. A non-null DataContext of another
		/// type sets viewModelList to null and skips the subscription and the grid binding.
		/// </summary>
		private void DataPointSmallViewNewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.DataContext != null)
			{
				this.viewModelList = this.DataContext as ViewModels.DataPointSmallVievModel;

				if (this.viewModelList != null)
				{
					this.viewModelList.PropertyChanged += this.DataPointListViewModelOnPropertyChanged;
					this.BindDataGrid();
				}
			}
		}

		/// <summary>
		/// Points the grid at the view model's DataPointList and groups its rows by each item's
		/// GroupType member, so items that share a GroupType value appear under one group header.
		/// </summary>
		private void BindDataGrid()
		{
			this.GroupedRadGrid.ItemsSource = this.viewModelList.DataPointList;

			var groupDescriptor = new Telerik.Windows.Data.GroupDescriptor { Member = "GroupType" };
			this.GroupedRadGrid.GroupDescriptors.Add(groupDescriptor);
		}

		/// <summary>
		/// Reacts only to ItemInView changes raised by a DataPointSmallVievModel. Focus moves to
		/// the grid when the new ItemInView is not null; a null value leaves focus where it is.
		/// </summary>
		private void DataPointListViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
		{
			ViewModels.DataPointSmallVievModel viewModel = sender as ViewModels.DataPointSmallVievModel;
			if (viewModel == null)
			{
				return;
			}

			if (propertyChangedEventArgs.PropertyName == "ItemInView" && viewModel.ItemInView != null)
			{
				this.GroupedRadGrid.Focus();
			}
		}

		/// <summary>
		/// ToArray hands the command a snapshot, so later changes to SelectedDatapoints do not
		/// change what was sent. This view is passed as the second argument of Execute.
		/// </summary>
		private void OnApply(object sender, RoutedEventArgs e)
		{
			Selsatia.Sollemex.Core.DataPoints.Commands.DataPointSelected.Execute(
				this.viewModelList.SelectedDatapoints.ToArray(), this);
		}
	}
}
