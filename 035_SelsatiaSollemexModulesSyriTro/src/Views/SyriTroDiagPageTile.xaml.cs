using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Modules.SyriTro.Views
{
    public class SyriTroDiagPageTile : UserControl
    {
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(SyriTroDiagPageTile), new PropertyMetadata(13));

        private bool _contentLoaded;

        public SyriTroDiagPageTile(ISyriTroDiagPageTileViewModel viewModel)
        {
            DataContext = viewModel;
            SortIndexTile = viewModel.SortIndex;
            InitializeComponent();
        }

        public int SortIndexTile
        {
            set => SetValue(SortIndexTileProperty, value);
            get => (int)GetValue(SortIndexTileProperty);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            var resourceLocater = new Uri("/Sollemex.Modules.SyriTro;component/views/syritrodiagpagetile.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }
    }
}
