namespace Sollemex.GdsChannels.Scenes.Models
{
  using System.Collections.Generic;
  using Sollemex.GdsChannels.Common.Model;
  using Resources = Sollemex.GdsChannels.Properties.Resources;

  /// <summary>
  /// Represents a single scene which stores values that can be set using a dedicated scene call telegram.
  /// </summary>
  public class SceneModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SceneModel"/> class.
    /// </summary>
    public SceneModel()
    {
      // The list is created here and has no public setter, so it is never null and entries are
      // added to this instance.
      this.SceneEntries = new List<SceneEntryModel>();
    }
  
    /// <summary>
    /// Gets or sets the number of the scene. (This is not the actual scene number stored in a telegram. The actual number may vary
    /// between different manufacturers of KNX devices.)
    /// </summary>
    public int Number { get; set; }

    /// <summary>
    /// Gets or sets the name of the scene. This is merely cosmetic.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets the actual scene entries that define the scene.
    /// </summary>
    public IList<SceneEntryModel> SceneEntries { get; private set; }
  }
}
