/*
 * Shows end-user documentation details as a tile, carrying the view model's sort index in an
 * attached dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Modules.SyriTro.ViewModels;

namespace Selsatia.Sollemex.Modules.SyriTro.Views
{
    /// <summary>
    /// EndUserDocumentation tile to show EndUserDocumentation Informations on Project Settings - Info Tab.
    /// </summary>
    public partial class EndUserDocumentationTile
    {
        /// <summary>
        /// SortIndex Tile Property
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(EndUserDocumentationTile));

        /// <summary>
        /// SortIndex from viewmodel
        /// </summary>
        public int SortIndexTile
        {
            // Registered without metadata, so the value is 0 (the int default) until it is set,
            // and the cast never meets null.
            get { return (int)this.GetValue(SortIndexTileProperty); }
            set { this.SetValue(SortIndexTileProperty, value); }
        }

        /// <summary>
        /// Leaves DataContext unset and SortIndexTile at 0.
        /// </summary>
        public EndUserDocumentationTile()
        {
            this.InitializeComponent();
        }

        public EndUserDocumentationTile(IEndUserDocumentationTileViewModel tileViewModel)
        {
            // Set before InitializeComponent so bindings created from the XAML resolve against the
            // view model from the start.
            this.DataContext = tileViewModel;
            // Copied once rather than bound, so later changes to the view model's SortIndex do not
            // reach this property.
            this.SortIndexTile = tileViewModel.SortIndex;
            this.InitializeComponent();
        }
    }
}
