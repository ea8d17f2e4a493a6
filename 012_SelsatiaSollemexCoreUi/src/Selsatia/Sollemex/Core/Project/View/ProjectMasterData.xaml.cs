namespace Selsatia.Sollemex.Core.Project.View
{
   using System.Windows;
   using System.Windows.Controls;

   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Resources;
   using Selsatia.Sollemex.Universal.Interfaces.Core;

   using Microsoft.Practices.ServiceLocation;
   using Selsatia.Sollemex.CustomControls;

   /// <summary>
   /// The project master data.
   /// </summary>
   public partial class ProjectMasterData
   {
      #region Constructors and Destructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ProjectMasterData"/> class.
      /// </summary>
      public ProjectMasterData()
      {
         this.InitializeComponent();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ProjectMasterData"/> class.
      /// </summary>
      /// <param name="viewModelIncarnator">
      /// The view Model Constructor.
      /// </param>
      public ProjectMasterData(IViewModelIncarnator<IProjectViewModel, IProjectModel> viewModelIncarnator) 
         : this()
      {
         // The incarnator object itself becomes the DataContext, so XAML bindings resolve against
         // it rather than against a project view model.
         this.DataContext = viewModelIncarnator;
      }

      #endregion
   }
}
